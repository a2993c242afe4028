namespace CaldeLix.bean.db
{
    /// <summary>
    /// Shop record as the server sends it (tbl_ShopInfo without the timestamps). The business
    /// hours stay the text received.
    /// </summary>
    public class ShopInfo
    {
        public string shopId { get; set; }
        /// 店铺名称
        public string shopName { get; set; }
        /// 店铺简介・描述
        public string shopDescription { get; set; }
        /// 地区
        public string addrPR { get; set; }
        /// 地区
        public string addrCity { get; set; }
        /// 地区
        public string addrDistCY { get; set; }
        /// 地址
        public string address { get; set; }
        /// 店铺电话
        public string phone { get; set; }
        /// 营业执照号码
        public string businessLicence { get; set; }
        /// 营业执照图片
        public string businessLicencePicture { get; set; }
        /// 支付宝账号
        public string alipayAccount { get; set; }
        /// 微信账号
        public string vcharAccount { get; set; }
        /// 企业支付宝收款二维码
        public string alipayQrCode { get; set; }
        /// 企业微信收款二维码
        public string vcharQrCode { get; set; }
        /// 管理者微信号
        public string wechatCtctPsnl { get; set; }
        /// 管理者联系微信二维码图片
        public string wechatCtctPsnlQrCodePic { get; set; }
        /// 营业时间开始
        public string busStartTime { get; set; }
        /// 营业时间结束
        public string busEndTime { get; set; }
        /// 营业面积
        public double? shopArea { get; set; }
        /// 店铺门头照片
        public string frontPic { get; set; }
        /// 周边环境
        public string envPic { get; set; }
        /// 展车台照片1
        public string shopPicture1 { get; set; }
        /// 展车台照片2
        public string shopPicture2 { get; set; }
        /// 展车台照片3
        public string shopPicture3 { get; set; }
        /// 店铺app二维码
        public string shopQrCode { get; set; }
        /// 票据打印标志
        public string receiptPrintFlg { get; set; }
        /// 找零模式标识
        public string cashMode { get; set; }
        /// 新版上传同步时间间隔
        public int uploadSynTimeInterval { get; set; }
        /// 新版下载同步时间间隔
        public int downloadSynTimeInterval { get; set; }
        /// DELETE FLG
        public string delFlg { get; set; }
    }
}
