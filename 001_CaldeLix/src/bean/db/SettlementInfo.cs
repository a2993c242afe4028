namespace CaldeLix.bean.db
{
    /// <summary>
    /// Holds settlement figures only; nothing here computes or checks a field. Every value, counts
    /// and ids included, is a double. A caller deriving an average from a zero order count
    /// therefore gets NaN or Infinity rather than an exception.
    /// </summary>
    public class SettlementInfo
    {
        public double returnCode { get; set; }
        public double shopId { get; set; }
        /// <summary>
        /// settlementAmount and clearingAmount are set separately; neither is derived from the
        /// other here.
        /// </summary>
        public double settlementAmount { get; set; }
        public double clearingAmount { get; set; }

        /// <summary>
        /// 结算率
        /// </summary>
        public double settlAmountPer { get; set; }

        /// <summary>
        /// 销售额
        /// </summary>
        public double saleAmount { get; set; }

        /// <summary>
        /// 销售额现金
        /// </summary>
        public double saleAmountByCash { get; set; }

        /// <summary>
        /// 销售额支付宝
        /// </summary>
        public double saleAmountByAlipay { get; set; }

        /// <summary>
        /// 销售额微信
        /// </summary>
        public double saleAmountByWechatpay { get; set; }
        public double refundAmount { get; set; }

        /// <summary>
        /// 预计进货价格
        /// </summary>
        public double estimatedPurchasePrice { get; set; }

        /// <summary>
        /// 结算进货价格
        /// </summary>
        public double clearingPurchasePrice { get; set; }

        /// <summary>
        /// 预计毛利
        /// </summary>
        public double estimatedProfit { get; set; }

        /// <summary>
        /// 结算毛利
        /// </summary>
        public double clearingProfit { get; set; }

        /// <summary>
        /// 毛利率
        /// </summary>
        public double profitRate { get; set; }

        /// <summary>
        /// 结算毛利率
        /// </summary>
        public double clearingProfitRate { get; set; }

        /// <summary>
        /// 毛利率占比
        /// </summary>
        public double estimatedProfitPer { get; set; }

        /// <summary>
        /// 销售单数
        /// </summary>
        public double salesOrdersNum { get; set; }

        /// <summary>
        /// 销售件数
        /// </summary>
        public double salesNum { get; set; }
        public double salesNumPer { get; set; }

        /// <summary>
        /// 平均客件数
        /// </summary>
        public double orderAverageNum { get; set; }
        public double orderAverageNumPer { get; set; }

        /// <summary>
        /// 平均客单价
        /// </summary>
        public double orderAverageAmount { get; set; }
        public double orderAverageAmountPer { get; set; }

        /// <summary>
        /// 抹零金额
        /// </summary>
        public double deductionAmount { get; set; }

        /// <summary>
        /// 结算现金
        /// </summary>
        public double clearingAmountByCash { get; set; }

        /// <summary>
        /// 结算支付宝
        /// </summary>
        public double clearingAmountByAlipay { get; set; }

        /// <summary>
        /// 结算微信
        /// </summary>
        public double clearingAmountByWechatpay { get; set; }

        public double oddChangeTotal { get; set; }

        /// <summary>
        /// 收现金额合计
        /// </summary>
        public double cashReceiptTotal { get; set; }

        /// <summary>
        /// All figures start at 0, so a field the source never fills cannot be told apart from a
        /// real zero.
        /// </summary>
        public SettlementInfo()
        {
        }
    }
}
