/*
 * Holds one sale order row, keyed by orderId and tied to a shop, a clerk and vipId;
 * tbl_OrderDetailInfo lines point back to it through their own orderId. orderStatus and
 * paymentMode are plain strings, so nothing here checks a code against the listed values.
 */
namespace CaldeLix
{
    using System;

    /// <summary>
    /// 销售单. orderStatus 01:支付成功 02:挂单 03:废弃 04:退款 05:未支付; the times of a step not
    /// yet taken and refundAmount/printNumber are null.
    /// </summary>
    public class tbl_OrderInfo
    {
        public string orderId { get; set; }
        public string shopId { get; set; }
        public double saleAmount { get; set; }
        public double? refundAmount { get; set; }
        public string orderStatus { get; set; }
        public string paymentMode { get; set; }
        public string clerkId { get; set; }
        public string orderPic { get; set; }
        public string orderPicName { get; set; }
        /// <summary>
        /// orderTime is not nullable, so unlike the step times below it always has a value,
        /// DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime orderTime { get; set; }
        public DateTime? hungUpTime { get; set; }
        public DateTime? fetchTime { get; set; }
        public DateTime? refundTime { get; set; }
        public DateTime? distroyTime { get; set; }
        public int? printNumber { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }
        public double discountedTotalPrice { get; set; }
        public double preferentialPrice { get; set; }
        public double oddChange { get; set; }
        public double cashReceipt { get; set; }
        public string isModified { get; set; }
        public string vipId { get; set; }
    }
}
