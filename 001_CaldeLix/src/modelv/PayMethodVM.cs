using CaldeLix.model;
using System.Windows.Media;

namespace CaldeLix.modelv
{
    /// <summary>
    /// Page_Back_Order and Page_Refund_History_Detail cast one DataContext both to PayMethodVM and
    /// to RefundHistoryDetailVM, so this is a RefundHistoryDetailVM whose model is also the
    /// RefundHistoryDetailM: both casts and both sets of bindings reach the same object.
    /// </summary>
    class PayMethodVM : RefundHistoryDetailVM
    {
        public new PayMethodM model { get { return (PayMethodM)base.model; } set { base.model = value; } }

        public PayMethodVM()
        {
            model = new PayMethodM();
        }
    }

    /// <summary>
    /// Tile colours of the payment methods: the selected one is blue, the others white. Cash is
    /// selected at the start.
    /// </summary>
    class PayMethodM : RefundHistoryDetailM
    {
        private Brush _cash_color = Brushes.Blue;
        public Brush CASH_COLOR { get { return _cash_color; } set { _cash_color = value; RaisePropertyChanged("CASH_COLOR"); } }

        private Brush _alipay_color = Brushes.White;
        public Brush ALIPAY_COLOR { get { return _alipay_color; } set { _alipay_color = value; RaisePropertyChanged("ALIPAY_COLOR"); } }

        private Brush _wechatpay_color = Brushes.White;
        public Brush WECHATPAY_COLOR { get { return _wechatpay_color; } set { _wechatpay_color = value; RaisePropertyChanged("WECHATPAY_COLOR"); } }
    }
}
