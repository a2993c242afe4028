/*
 * Holds one order's header data: the sale and refund amounts, the status code, the clerk, the
 * picture, the timestamps and the cash figures. An instance is either built empty with the
 * defaults below or copied from a tbl_OrderInfo row. When copied, each time value is turned into a
 * string by Utils.ConvertUtcDateTimeToLong, and any optional time that is absent becomes "0".
 * Neither constructor assigns orderDateTime, so it keeps DateTime's default until a caller sets
 * it.
 */
using CaldeLix.utils;
using System;

namespace CaldeLix.bean.db
{
    public class OrderInfo
    {
        /// <summary>
        /// Status codes are two-digit strings that match orderStatus, so a check such as
        /// orderStatus == STATUS_REFUND is a string comparison.
        /// </summary>
        public const string STATUS_PAY_OK = "01";
        public const string STATUS_HANG_UP = "02";
        public const string STATUS_DESTORY = "03";
        public const string STATUS_REFUND = "04";
        public const string STATUS_UN_PAY = "05";

        public string orderId { get; set; }

        public string shopId { get; set; }

        public double saleAmount { get; set; }

        public double refundAmount { get; set; }

        /**
        * 订单状态  01:支付成功  02:挂单 03:废弃 04:退款 05:未支付
        */
        public string orderStatus { get; set; }

        public string paymentMode { get; set; }

        /**
         * 店员ID
         */
        public string clerkId { get; set; }

        /**
         * 店员名称
         */
        public string clerkNm { get; set; }

        public string orderPic { get; set; }

        public string orderTime { get; set; }

        public DateTime orderDateTime { get; set; }

        public string hungUpTime { get; set; }

        public string fetchTime { get; set; }

        public string distroyTime { get; set; }

        public string insertDatetime { get; set; }

        public string updateDatetime { get; set; }

        public string refundTime { get; set; }

        public string orderPicName { get; set; }

        public string delFlg { get; set; }

        public int printNumber { get; set; }

        /**
        * 折扣抹零后总金额
        */
        public double discountedTotalPrice { get; set; }

        /**
         * 优惠金额
         */
        public double preferentialPrice { get; set; }

        /**
         * 现金变换
         */
        public double oddChange { get; set; }

        /**
         * 现金收款
         */
        public double cashReceipt { get; set; }

        /**
         * 修改标记:1:修改
         */
        public string isModified { get; set; }

        public string vipId { get; set; }

        /**
         * 详细件数
         */
        public int detailCount { get; set; }

        /// <summary>
        /// Ids, status, payment mode and the picture fields start as null, while the time strings,
        /// clerkNm and vipId start empty. isModified starts at "0", which is the unmodified state,
        /// since the flag comment gives 1 as modified.
        /// </summary>
        public OrderInfo()
        {
            orderId = null;
            shopId = null;
            saleAmount = (double)0;
            refundAmount = (double)0;
            orderStatus = null;
            paymentMode = null;
            clerkId = null;
            clerkNm = "";
            orderPic = null;
            orderTime = "";
            hungUpTime = "";
            fetchTime = "";
            distroyTime = "";
            insertDatetime = "";
            updateDatetime = "";
            refundTime = "";
            orderPicName = null;
            delFlg = null;
            printNumber = 0;
            discountedTotalPrice = (double)0;
            preferentialPrice = (double)0;
            oddChange = (double)0;
            cashReceipt = (double)0;
            isModified = "0";
            vipId = "";
            detailCount = 0;
        }

        /// <summary>
        /// Copies a stored row field by field. clerkNm, orderDateTime and detailCount are not
        /// copied, so they keep their type defaults (null, DateTime's default and 0) rather than
        /// the parameterless constructor's empty string and zero.
        /// </summary>
        public OrderInfo(tbl_OrderInfo tbl)
        {
            orderId = tbl.orderId;
            shopId = tbl.shopId;
            saleAmount = tbl.saleAmount;
            // A missing refund amount is read as 0, so summing refunds here needs no null check.
            refundAmount = tbl.refundAmount.HasValue ? tbl.refundAmount.Value : 0;
            orderStatus = tbl.orderStatus;
            paymentMode = tbl.paymentMode;
            clerkId = tbl.clerkId;
            orderPic = tbl.orderPic;
            orderTime = Utils.ConvertUtcDateTimeToLong(tbl.orderTime);
            // An optional time that was never set becomes the string "0", for example hungUpTime
            // on an order that was never hung up. The parameterless constructor leaves these same
            // fields as "" instead.
            hungUpTime = !tbl.hungUpTime.HasValue ? "0" : Utils.ConvertUtcDateTimeToLong(tbl.hungUpTime.Value);
            fetchTime = !tbl.fetchTime.HasValue ? "0" : Utils.ConvertUtcDateTimeToLong(tbl.fetchTime.Value);
            distroyTime = !tbl.distroyTime.HasValue ? "0" : Utils.ConvertUtcDateTimeToLong(tbl.distroyTime.Value);
            insertDatetime = Utils.ConvertUtcDateTimeToLong(tbl.insertDatetime);
            updateDatetime = Utils.ConvertUtcDateTimeToLong(tbl.updateDatetime);
            refundTime = !tbl.refundTime.HasValue ? "0" : Utils.ConvertUtcDateTimeToLong(tbl.refundTime.Value);
            orderPicName = tbl.orderPicName;
            delFlg = tbl.delFlg;
            // printNumber is read through .Value, so the row must carry a print count; a null
            // there throws InvalidOperationException.
            printNumber = tbl.printNumber.Value;
            discountedTotalPrice = tbl.discountedTotalPrice;
            preferentialPrice = tbl.preferentialPrice;
            oddChange = tbl.oddChange;
            cashReceipt = tbl.cashReceipt;
            isModified = tbl.isModified;
            vipId = tbl.vipId;
        }
    }
}
