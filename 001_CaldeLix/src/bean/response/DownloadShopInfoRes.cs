/*
 * Carries the result of a shop download in one object: a return code and message, a sync time,
 * shop and tablet identifiers, the shop record, and a list of tbl_ rows for each kind of data
 * sent. The constructor gives the scalar fields defaults and leaves the collections null, so a
 * receiver must check each list before walking it.
 */
using CaldeLix.bean.db;
using System.Collections.Generic;

namespace CaldeLix.bean.response
{
    public class DownloadShopInfoRes
    {
        public int returnCode { get; set; }
        //异常信息
        public string message { get; set; }
        //系统时间
        public long downloadSycTime { get; set; }
        public string shopId { get; set; }
        public string tabletSerialnNumber { get; set; }
        public List<tbl_RoleInfo> roleInfoList { get; set; }
        public List<tbl_PaymentMode> paymentModeInfoList { get; set; }
        public List<tbl_OrderStatus> orderStatusInfoList { get; set; }
        public List<tbl_ProductInfo> productInfoList { get; set; }
        public List<tbl_PersonInfo> personInfoList { get; set; }
        public List<tbl_UserInfo> userInfoList { get; set; }
        public List<tbl_ClassInfo> classInfoList { get; set; }
        public List<tbl_DivisionInfo> divisionInfoList { get; set; }
        public List<tbl_GoodsInfo> goodsInfoList { get; set; }
        public tbl_ShopInfo shopInfo { get; set; }
        public List<tbl_OrderInfo> orderInfoList { get; set; }
        public List<tbl_OrderDetailInfo> orderDetailInfoList { get; set; }
        public List<tbl_PermissionManagerInfo> permissionInfoList { get; set; }
        public List<tbl_MultiCodeAssociationInfo> mluCdinflst { get; set; }
        public List<tbl_VirtualGoodsInfo> virGoodslst { get; set; }
        public List<tbl_VipInfo> vipInflst { get; set; }

        public DownloadShopInfoRes()
        {
            // The identifiers and message start as empty strings rather than null, so string
            // operations on a fresh instance do not fail.
            this.shopId = "";
            this.tabletSerialnNumber = "";
            // -1 is the starting code, so a response whose code was never set stays
            // distinguishable from one explicitly set to 0.
            this.returnCode = -1;
            this.message = "";
            this.downloadSycTime = 0;
            // The lists and shopInfo are set to null here; permissionInfoList, mluCdinflst,
            // virGoodslst and vipInflst are not assigned and also stay null by default.
            this.roleInfoList = null;
            this.paymentModeInfoList = null;
            this.orderStatusInfoList = null;
            this.productInfoList = null;
            this.personInfoList = null;
            this.userInfoList = null;
            this.classInfoList = null;
            this.divisionInfoList = null;
            this.goodsInfoList = null;
            this.shopInfo = null;
            this.orderInfoList = null;
            this.orderDetailInfoList = null;
        }
    }
}
