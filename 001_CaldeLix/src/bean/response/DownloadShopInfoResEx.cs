/*
 * Mirrors the tbl_ shop download response field for field, but each list holds the plain bean
 * types such as ProductInfo instead of the tbl_ row types. Its constructor sets only the return
 * code, message, sync time and identifiers, so every list and shopInfo stays null until assigned,
 * and a receiver must check each one before use.
 */
using CaldeLix.bean.db;
using System.Collections.Generic;

namespace CaldeLix.bean.response
{
    public class DownloadShopInfoResEx
    {
        public int returnCode { get; set; }
        //异常信息
        public string message { get; set; }
        //系统时间
        public long downloadSycTime { get; set; }
        public string shopId { get; set; }
        public string tabletSerialnNumber { get; set; }
        public List<RoleInfo> roleInfoList { get; set; }
        public List<PaymentModeInfo> paymentModeInfoList { get; set; }
        public List<OrderStatusInfo> orderStatusInfoList { get; set; }
        public List<ProductInfo> productInfoList { get; set; }
        public List<PersonInfo> personInfoList { get; set; }
        public List<UserInfo> userInfoList { get; set; }
        public List<ClassInfo> classInfoList { get; set; }
        public List<DivisionInfo> divisionInfoList { get; set; }
        public List<GoodsInfo> goodsInfoList { get; set; }
        public ShopInfo shopInfo { get; set; }
        public List<OrderInfo> orderInfoList { get; set; }
        public List<OrderDetailInfo> orderDetailInfoList { get; set; }
        public List<PermissionManagerInfo> permissionInfoList { get; set; }
        public List<MultiCodeAssociationInfo> mluCdinflst { get; set; }
        public List<VirtualGoodsInfo> virGoodslst { get; set; }
        public List<VipInfo> vipInflst { get; set; }
        public DownloadShopInfoResEx()
        {
            this.shopId = "";
            this.tabletSerialnNumber = "";
            // As in the tbl_ variant, the code starts at -1 and the strings start empty, so an
            // unset response can be recognised and its text fields read without a null check.
            this.returnCode = -1;
            this.message = "";
            this.downloadSycTime = 0;
        }
    }
}
