-- likedb base schema, final shape (page_sync.updateDB finds every column, table and index in place).
-- Applied by caldeLixDao.CreateDB when tbl_GoodsInfo is missing.
BEGIN;

CREATE TABLE IF NOT EXISTS tbl_CashierSyncStatus (
  shopId varchar(6) NOT NULL,
  tabletSerialnNumber varchar(255) NOT NULL,
  initTime datetime,
  lastUploadSynTime datetime,
  lastDownloadSynTime datetime,
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (shopId, tabletSerialnNumber)
);

CREATE TABLE IF NOT EXISTS tbl_ClassInfo (
  classId varchar(255) NOT NULL,
  className varchar(255),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (classId)
);

CREATE TABLE IF NOT EXISTS tbl_DivisionInfo (
  classId varchar(255) NOT NULL,
  divisionId varchar(255) NOT NULL,
  divisionName varchar(255),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (classId, divisionId)
);

CREATE TABLE IF NOT EXISTS tbl_GoodsInfo (
  shopId varchar(6) NOT NULL,
  goodsId varchar(255) NOT NULL,
  goodsBarCode varchar(255),
  pluCode varchar(255),
  goodsName varchar(255),
  goodsShortName varchar(255),
  goodsFullName varchar(255),
  goodsFirstPinyin varchar(255),
  goodsPicture varchar(255),
  goodsBrand varchar(255),
  goodsSpecifications varchar(255),
  goodsManufacturer varchar(255),
  goodsExpiryDate int,
  goodsClass varchar(255),
  goodsDivision varchar(255),
  goodsUnit varchar(255),
  goodsUnitStr varchar(255),
  goodsSellPrice float NOT NULL DEFAULT 0,
  goodsBid float NOT NULL DEFAULT 0,
  goodsVipSelPrice float NOT NULL DEFAULT 0,
  bidDate datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  goodsReferencePrice float,
  goodsQuantity float NOT NULL DEFAULT 0,
  commonProductFlg varchar(255),
  priceEtcUpdateDatetime datetime,
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  goodsWarningQuantity float NOT NULL DEFAULT 0,
  PRIMARY KEY (shopId, goodsId)
);

CREATE TABLE IF NOT EXISTS tbl_MessageDetail (
  shopId varchar(6) NOT NULL,
  messageId varchar(255) NOT NULL,
  messageContent varchar(255),
  messageURL varchar(255),
  clerkId varchar(255),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (shopId, messageId)
);

CREATE TABLE IF NOT EXISTS tbl_OrderDetailInfo (
  orderDetailId varchar(255) NOT NULL,
  orderId varchar(255),
  goodsId varchar(255),
  goodsBarCode varchar(255),
  goodsName varchar(255),
  goodsUnit varchar(255),
  goodsBid float NOT NULL DEFAULT 0,
  goodsSellPrice float NOT NULL DEFAULT 0,
  goodsQuantity float NOT NULL DEFAULT 0,
  backQuantity float,
  orderStatus varchar(2),
  paymentMode varchar(2),
  returnRefundFlg char(1),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  discountPrice float NOT NULL DEFAULT 0,
  isModified char(1) NOT NULL DEFAULT '0',
  PRIMARY KEY (orderDetailId)
);

CREATE TABLE IF NOT EXISTS tbl_OrderInfo (
  orderId varchar(255) NOT NULL,
  shopId varchar(6),
  saleAmount float NOT NULL DEFAULT 0,
  refundAmount float,
  orderStatus varchar(2),
  paymentMode varchar(2),
  clerkId varchar(255),
  orderPic varchar(255),
  orderPicName varchar(255),
  orderTime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  hungUpTime datetime,
  fetchTime datetime,
  refundTime datetime,
  distroyTime datetime,
  printNumber int,
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  discountedTotalPrice float NOT NULL DEFAULT 0,
  preferentialPrice float NOT NULL DEFAULT 0,
  oddChange float NOT NULL DEFAULT 0,
  cashReceipt float NOT NULL DEFAULT 0,
  isModified char(1) NOT NULL DEFAULT '0',
  vipId varchar(255),
  PRIMARY KEY (orderId)
);

CREATE TABLE IF NOT EXISTS tbl_OrderStatus (
  orderStatusId varchar(2) NOT NULL,
  orderStatus varchar(255),
  PRIMARY KEY (orderStatusId)
);

CREATE TABLE IF NOT EXISTS tbl_PasswordInfo (
  phoneNo varchar(255) NOT NULL,
  userPwd varchar(255),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (phoneNo)
);

CREATE TABLE IF NOT EXISTS tbl_PaymentMode (
  paymentModeId varchar(2) NOT NULL,
  paymentMode varchar(255),
  PRIMARY KEY (paymentModeId)
);

CREATE TABLE IF NOT EXISTS tbl_PersonInfo (
  personId int NOT NULL,
  personName varchar(255),
  nickName varchar(255),
  sex varchar(255),
  birthday datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  idNumber varchar(255),
  phone varchar(255),
  address varchar(255),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (personId)
);

CREATE TABLE IF NOT EXISTS tbl_ProductInfo (
  productId int NOT NULL,
  productBarCode varchar(255),
  productName varchar(255),
  productBrand varchar(255),
  productVender varchar(255),
  productReferencePrice float,
  productSpecificMode varchar(255),
  productCountry varchar(255),
  productPrefix varchar(255),
  productAddr varchar(255),
  productGtin varchar(255),
  classId varchar(255),
  divisionId varchar(255),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (productId)
);

CREATE TABLE IF NOT EXISTS tbl_RoleInfo (
  roleId varchar(255) NOT NULL,
  role varchar(255),
  PRIMARY KEY (roleId)
);

CREATE TABLE IF NOT EXISTS tbl_ShopInfo (
  shopId varchar(6) NOT NULL,
  shopName varchar(255),
  shopDescription varchar(255),
  addrPR varchar(255),
  addrCity varchar(255),
  addrDistCY varchar(255),
  address varchar(255),
  phone varchar(255),
  businessLicence varchar(255),
  businessLicencePicture varchar(255),
  alipayAccount varchar(255),
  vcharAccount varchar(255),
  alipayQrCode varchar(255),
  vcharQrCode varchar(255),
  wechatCtctPsnl varchar(255),
  wechatCtctPsnlQrCodePic varchar(255),
  busStartTime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  busEndTime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  shopArea float,
  frontPic varchar(255),
  envPic varchar(255),
  shopPicture1 varchar(255),
  shopPicture2 varchar(255),
  shopPicture3 varchar(255),
  shopQrCode varchar(255),
  receiptPrintFlg char(1),
  cashMode char(1),
  uploadSynTimeInterval int NOT NULL DEFAULT 0,
  downloadSynTimeInterval int NOT NULL DEFAULT 0,
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (shopId)
);

CREATE TABLE IF NOT EXISTS tbl_StorageDetail (
  shopId varchar(6) NOT NULL,
  storageDetailId varchar(255) NOT NULL,
  shouldStorageSum float NOT NULL DEFAULT 0,
  storageSum float NOT NULL DEFAULT 0,
  shortFall float NOT NULL DEFAULT 0,
  vcharSum float NOT NULL DEFAULT 0,
  alipaySum float NOT NULL DEFAULT 0,
  storageDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  clerkId varchar(255),
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (shopId, storageDetailId)
);

CREATE TABLE IF NOT EXISTS tbl_UserInfo (
  shopId varchar(6) NOT NULL,
  userId varchar(255) NOT NULL,
  personId int NOT NULL DEFAULT 0,
  phoneForLogin varchar(255),
  userPwd varchar(255),
  userRole varchar(255),
  errCount int NOT NULL DEFAULT 0,
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (shopId, userId)
);

CREATE TABLE IF NOT EXISTS tbl_PermissionManagerInfo (
  shopId varchar(6) NOT NULL,
  permissionId varchar(3) NOT NULL,
  permissionName varchar(255),
  ownerFlag char(1) NOT NULL,
  managerFlag char(1) NOT NULL,
  clerkFlag char(1) NOT NULL,
  insertDatetime datetime NOT NULL,
  updateDatetime datetime NOT NULL,
  delFlg char(1) NOT NULL,
  PRIMARY KEY (shopId, permissionId)
);

CREATE TABLE IF NOT EXISTS tbl_PurchaseOrderInfo (
  shopId varchar(6) NOT NULL,
  PurchaseOrderId varchar(255) NOT NULL,
  goodsType int,
  purchaseOrderQuantity float NOT NULL DEFAULT 0,
  totalPurchasePrice float NOT NULL DEFAULT 0,
  deliveryDate datetime,
  supplier varchar(255),
  remark varchar(255),
  mailTo varchar(255),
  myMail varchar(255),
  firstGoodsName varchar(255),
  purchaseOrderState varchar(255),
  creator varchar(255),
  createDateTime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  submitDateTime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (shopId, PurchaseOrderId)
);

CREATE TABLE IF NOT EXISTS tbl_PurchaseOrderDetailInfo (
  shopId varchar(6) NOT NULL,
  PurchaseOrderId varchar(255) NOT NULL,
  PurchaseOrderDetailId varchar(255) NOT NULL,
  goodsId varchar(255),
  goodsBarCode varchar(255),
  goodsName varchar(255),
  purchasePrice float,
  purchaseOrderQuantity float NOT NULL DEFAULT 0,
  insertDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  updateDatetime datetime NOT NULL DEFAULT '0001-01-01 00:00:00',
  delFlg char(1),
  PRIMARY KEY (shopId, PurchaseOrderId, PurchaseOrderDetailId)
);

CREATE TABLE IF NOT EXISTS tbl_MultiCodeAssociationInfo (
  shopId varchar(6) NOT NULL,
  virtualGoodsId varchar(255) NOT NULL,
  goodsId varchar(255) NOT NULL,
  goodsName varchar(255) NOT NULL,
  goodsBarCode varchar(255) NOT NULL,
  insertDatetime datetime NOT NULL,
  updateDatetime datetime NOT NULL,
  delFlg char(1) NOT NULL,
  PRIMARY KEY (shopId, virtualGoodsId, goodsId)
);

CREATE TABLE IF NOT EXISTS tbl_VirtualGoodsInfo (
  shopId varchar(6) NOT NULL,
  virtualGoodsId varchar(255) NOT NULL,
  virtualGoodsName varchar(255) NOT NULL,
  virtualGoodsBid float NOT NULL,
  virtualGoodsSellPrice float NOT NULL,
  insertDatetime datetime NOT NULL,
  updateDatetime datetime NOT NULL,
  delFlg char(1) NOT NULL,
  virtualGoodsVipSelPrice float NOT NULL DEFAULT 0,
  PRIMARY KEY (shopId, virtualGoodsId)
);

CREATE TABLE IF NOT EXISTS tbl_VipInfo (
  shopId varchar(6) NOT NULL,
  vipId varchar(255) NOT NULL,
  vipName varchar(255),
  phoneNumber varchar(255) NOT NULL,
  insertDatetime datetime NOT NULL,
  updateDatetime datetime NOT NULL,
  delFlg char(1) NOT NULL,
  PRIMARY KEY (shopId, vipId)
);

CREATE TABLE IF NOT EXISTS tbl_Config (
  SET_KEY varchar(255) NOT NULL,
  SET_VAL varchar(255),
  PRIMARY KEY (SET_KEY)
);

CREATE INDEX IF NOT EXISTS barcode ON tbl_GoodsInfo (goodsBarCode);
CREATE INDEX IF NOT EXISTS goodclass ON tbl_GoodsInfo (goodsClass);
CREATE INDEX IF NOT EXISTS priceEtcUpdateDatetime ON tbl_GoodsInfo (priceEtcUpdateDatetime DESC);

COMMIT;
