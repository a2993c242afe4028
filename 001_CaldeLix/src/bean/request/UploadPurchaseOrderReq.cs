/*
 * Groups a shop id, a purchase-order header created for that shop and an initially empty list of
 * detail lines, which callers add to before sending the request.
 */
using CaldeLix.bean.db;
using System.Collections.Generic;

namespace CaldeLix.bean.request
{
    public class UploadPurchaseOrderReq
    {
        public string shopId { get; set; }
        public PurchaseOrderInfo purchaseOrderInfo { get; set; }
        public List<PurchaseOrderDetailInfo> purchaseOrderDetailInfoList { get; set; }

        public UploadPurchaseOrderReq(string shopId)
        {
            this.shopId = shopId;
            purchaseOrderInfo = new PurchaseOrderInfo(shopId,"");
            purchaseOrderDetailInfoList = new List<PurchaseOrderDetailInfo>();
        }
    }
}
