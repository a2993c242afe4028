/*
 * Holds one line of a sale order, tied to it by orderId; besides goodsId it keeps the goods' bar
 * code, name, unit, bid and sell price on the line itself, and has its own orderStatus and
 * paymentMode strings.
 */
namespace CaldeLix
{
    using System;

    /// <summary>
    /// 销售单明细. orderDetailId is orderId plus a three-digit sequence; backQuantity is null until
    /// a refund.
    /// </summary>
    public class tbl_OrderDetailInfo
    {
        public string orderDetailId { get; set; }
        public string orderId { get; set; }
        public string goodsId { get; set; }
        public string goodsBarCode { get; set; }
        public string goodsName { get; set; }
        public string goodsUnit { get; set; }
        public double goodsBid { get; set; }
        public double goodsSellPrice { get; set; }
        public double goodsQuantity { get; set; }
        public double? backQuantity { get; set; }
        public string orderStatus { get; set; }
        public string paymentMode { get; set; }
        public string returnRefundFlg { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }
        /// <summary>
        /// discountPrice is not nullable, so it reads 0 when never set, unlike backQuantity.
        /// </summary>
        public double discountPrice { get; set; }
        public string isModified { get; set; }
    }
}
