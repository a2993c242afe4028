/*
 * Backs the statistics view; CountVM only creates and exposes one CountM. CountM keeps the
 * requested period as a CountType and a selected time, and builds the start_date and end_date
 * strings from them on demand. For that reason the two setters that affect the period also
 * announce both date properties. The remaining properties are plain doubles filled from a
 * settlement answer. Every setter raises PropertyChanged under its own name, even when the value
 * does not change.
 */
using CaldeLix.model;
using System;
using System.Globalization;

namespace CaldeLix.modelv
{
    /// <summary>
    /// Day means one calendar day and Month means the calendar month that holds the selected time;
    /// periodStart and end_date read any value other than Month as Day.
    /// </summary>
    public enum CountType
    {
        Day,
        Month
    }

    /// <summary>
    /// The model is created in the constructor and can be replaced through the public setter. That
    /// setter raises nothing, so bindings to model.* do not see a replacement on their own.
    /// </summary>
    public class CountVM
    {
        public CountM model { get; set; }

        public CountVM()
        {
            model = new CountM();
        }
    }

    /// <summary>
    /// Statistics page: the period asked for (countType + selectedDateTime) and the figures of the
    /// SettlementInfo answer, plus the ones Page_Count derives from them.
    /// </summary>
    public class CountM : BaseModel
    {
        /// <summary>
        /// Twenty-four-hour time with seconds. Formatting with InvariantCulture keeps ':' as the
        /// time separator whatever the machine's locale.
        /// </summary>
        private const String DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Starts in Day mode with the time of construction, so a new model asks for the current
        /// day.
        /// </summary>
        private CountType _countType = CountType.Day;
        /// <summary>
        /// start_date and end_date are computed rather than stored, so they must be raised here
        /// too; without that, a view bound to them keeps showing the old period after the mode
        /// changes.
        /// </summary>
        public CountType countType { get { return _countType; } set { _countType = value; RaisePropertyChanged("countType"); RaisePropertyChanged("start_date"); RaisePropertyChanged("end_date"); } }

        private DateTime _selectedDateTime = DateTime.Now;
        /// <summary>
        /// Same reason as for countType. Any time of day selects the same period, because
        /// periodStart drops the time.
        /// </summary>
        public DateTime selectedDateTime { get { return _selectedDateTime; } set { _selectedDateTime = value; RaisePropertyChanged("selectedDateTime"); RaisePropertyChanged("start_date"); RaisePropertyChanged("end_date"); } }

        /// <summary>
        /// 00:00 of the selected day, or of the 1st of its month in Month mode.
        /// </summary>
        public String start_date { get { return periodStart().ToString(DATE_FORMAT, CultureInfo.InvariantCulture); } }

        /// <summary>
        /// 00:00 of the day after the period (exclusive end): next day, or 1st of the next month.
        /// </summary>
        public String end_date { get { return (countType == CountType.Month ? periodStart().AddMonths(1) : periodStart().AddDays(1)).ToString(DATE_FORMAT, CultureInfo.InvariantCulture); } }

        /// <summary>
        /// Start of the period at 00:00. Month mode builds the 1st of the selected month; Day mode
        /// takes Date, which keeps the day and zeroes the time. Example: a selection at 14:30 on
        /// the 31st gives, in Day mode, a start of 00:00:00 on the 31st and an end of 00:00:00 on
        /// the 1st of the next month. In Month mode the start is the 1st, so AddMonths(1) never has
        /// to shorten the day.
        /// </summary>
        private DateTime periodStart()
        {
            return countType == CountType.Month ? new DateTime(_selectedDateTime.Year, _selectedDateTime.Month, 1) : _selectedDateTime.Date;
        }

        /// <summary>
        /// Every figure from here on is a double, the return code, shop id and counts included, and
        /// each starts at 0 until it is set.
        /// </summary>
        private double _returnCode;
        public double returnCode { get { return _returnCode; } set { _returnCode = value; RaisePropertyChanged("returnCode"); } }

        private double _shopId;
        public double shopId { get { return _shopId; } set { _shopId = value; RaisePropertyChanged("shopId"); } }

        /// <summary>
        /// Setting a figure recomputes nothing else; any derived figure has to be assigned by the
        /// caller like the rest.
        /// </summary>
        private double _settlementAmount;
        public double settlementAmount { get { return _settlementAmount; } set { _settlementAmount = value; RaisePropertyChanged("settlementAmount"); } }

        private double _clearingAmount;
        public double clearingAmount { get { return _clearingAmount; } set { _clearingAmount = value; RaisePropertyChanged("clearingAmount"); } }

        private double _settlAmountPer;
        public double settlAmountPer { get { return _settlAmountPer; } set { _settlAmountPer = value; RaisePropertyChanged("settlAmountPer"); } }

        private double _saleAmount;
        public double saleAmount { get { return _saleAmount; } set { _saleAmount = value; RaisePropertyChanged("saleAmount"); } }

        private double _saleAmountByCash;
        public double saleAmountByCash { get { return _saleAmountByCash; } set { _saleAmountByCash = value; RaisePropertyChanged("saleAmountByCash"); } }

        private double _saleAmountByAlipay;
        public double saleAmountByAlipay { get { return _saleAmountByAlipay; } set { _saleAmountByAlipay = value; RaisePropertyChanged("saleAmountByAlipay"); } }

        private double _saleAmountByWechatpay;
        public double saleAmountByWechatpay { get { return _saleAmountByWechatpay; } set { _saleAmountByWechatpay = value; RaisePropertyChanged("saleAmountByWechatpay"); } }

        private double _refundAmount;
        public double refundAmount { get { return _refundAmount; } set { _refundAmount = value; RaisePropertyChanged("refundAmount"); } }

        private double _estimatedPurchasePrice;
        public double estimatedPurchasePrice { get { return _estimatedPurchasePrice; } set { _estimatedPurchasePrice = value; RaisePropertyChanged("estimatedPurchasePrice"); } }

        private double _clearingPurchasePrice;
        public double clearingPurchasePrice { get { return _clearingPurchasePrice; } set { _clearingPurchasePrice = value; RaisePropertyChanged("clearingPurchasePrice"); } }

        private double _estimatedProfit;
        public double estimatedProfit { get { return _estimatedProfit; } set { _estimatedProfit = value; RaisePropertyChanged("estimatedProfit"); } }

        private double _clearingProfit;
        public double clearingProfit { get { return _clearingProfit; } set { _clearingProfit = value; RaisePropertyChanged("clearingProfit"); } }

        private double _profitRate;
        public double profitRate { get { return _profitRate; } set { _profitRate = value; RaisePropertyChanged("profitRate"); } }

        private double _clearingProfitRate;
        public double clearingProfitRate { get { return _clearingProfitRate; } set { _clearingProfitRate = value; RaisePropertyChanged("clearingProfitRate"); } }

        private double _estimatedProfitPer;
        public double estimatedProfitPer { get { return _estimatedProfitPer; } set { _estimatedProfitPer = value; RaisePropertyChanged("estimatedProfitPer"); } }

        private double _salesOrdersNum;
        public double salesOrdersNum { get { return _salesOrdersNum; } set { _salesOrdersNum = value; RaisePropertyChanged("salesOrdersNum"); } }

        private double _salesNum;
        public double salesNum { get { return _salesNum; } set { _salesNum = value; RaisePropertyChanged("salesNum"); } }

        private double _salesNumPer;
        public double salesNumPer { get { return _salesNumPer; } set { _salesNumPer = value; RaisePropertyChanged("salesNumPer"); } }

        private double _orderAverageNum;
        public double orderAverageNum { get { return _orderAverageNum; } set { _orderAverageNum = value; RaisePropertyChanged("orderAverageNum"); } }

        private double _orderAverageNumPer;
        public double orderAverageNumPer { get { return _orderAverageNumPer; } set { _orderAverageNumPer = value; RaisePropertyChanged("orderAverageNumPer"); } }

        private double _orderAverageAmount;
        public double orderAverageAmount { get { return _orderAverageAmount; } set { _orderAverageAmount = value; RaisePropertyChanged("orderAverageAmount"); } }

        private double _orderAverageAmountPer;
        public double orderAverageAmountPer { get { return _orderAverageAmountPer; } set { _orderAverageAmountPer = value; RaisePropertyChanged("orderAverageAmountPer"); } }

        private double _deductionAmount;
        public double deductionAmount { get { return _deductionAmount; } set { _deductionAmount = value; RaisePropertyChanged("deductionAmount"); } }

        private double _clearingAmountByCash;
        public double clearingAmountByCash { get { return _clearingAmountByCash; } set { _clearingAmountByCash = value; RaisePropertyChanged("clearingAmountByCash"); } }

        private double _clearingAmountByAlipay;
        public double clearingAmountByAlipay { get { return _clearingAmountByAlipay; } set { _clearingAmountByAlipay = value; RaisePropertyChanged("clearingAmountByAlipay"); } }

        private double _clearingAmountByWechatpay;
        public double clearingAmountByWechatpay { get { return _clearingAmountByWechatpay; } set { _clearingAmountByWechatpay = value; RaisePropertyChanged("clearingAmountByWechatpay"); } }

        private double _oddChangeTotal;
        public double oddChangeTotal { get { return _oddChangeTotal; } set { _oddChangeTotal = value; RaisePropertyChanged("oddChangeTotal"); } }

        private double _cashReceiptTotal;
        public double cashReceiptTotal { get { return _cashReceiptTotal; } set { _cashReceiptTotal = value; RaisePropertyChanged("cashReceiptTotal"); } }

        private double _noSmallChange;
        public double noSmallChange { get { return _noSmallChange; } set { _noSmallChange = value; RaisePropertyChanged("noSmallChange"); } }

        private double _sjyye;
        public double sjyye { get { return _sjyye; } set { _sjyye = value; RaisePropertyChanged("sjyye"); } }

        private double _cash_deductionAmount;
        public double cash_deductionAmount { get { return _cash_deductionAmount; } set { _cash_deductionAmount = value; RaisePropertyChanged("cash_deductionAmount"); } }

        private double _wx_deductionAmount;
        public double wx_deductionAmount { get { return _wx_deductionAmount; } set { _wx_deductionAmount = value; RaisePropertyChanged("wx_deductionAmount"); } }

        private double _alipay_deductionAmount;
        public double alipay_deductionAmount { get { return _alipay_deductionAmount; } set { _alipay_deductionAmount = value; RaisePropertyChanged("alipay_deductionAmount"); } }
    }
}
