namespace CaldeLix.bean.response
{
    /// <summary>
    /// Reply of doPurchaseOrder: return code, mail result and the saved purchase order.
    /// </summary>
    public class UploadPurchaseOrderRes
    {
        public int returnCode { get; set; }
        public int returnSendMail { get; set; }
        public _PurchaseOrderInfo purchaseOrderInfo { get; set; }

        public UploadPurchaseOrderRes()
        {
            // Both codes start at -1, so a reply that never sets them reads as a failure.
            this.returnCode = -1;
            this.returnSendMail = -1;
            this.purchaseOrderInfo = null;
        }
    }
}
