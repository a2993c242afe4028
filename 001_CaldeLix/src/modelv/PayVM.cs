using CaldeLix.model;

namespace CaldeLix.modelv
{
    public class PayVM
    {
        public PayM model { get; set; }

        public PayVM()
        {
            model = new PayM();
        }
    }

    /// <summary>
    /// Radio state of the cash, Alipay and WeChat tabs of PayWindow, and whether the current
    /// payment page is ready to be closed.
    /// </summary>
    public class PayM : BaseModel
    {
        private bool _cash_pay_checked;
        public bool CASH_PAY_CHECKED { get { return _cash_pay_checked; } set { _cash_pay_checked = value; RaisePropertyChanged("CASH_PAY_CHECKED"); } }

        private bool _ali_pay_checked;
        public bool ALI_PAY_CHECKED { get { return _ali_pay_checked; } set { _ali_pay_checked = value; RaisePropertyChanged("ALI_PAY_CHECKED"); } }

        private bool _wx_pay_checked;
        public bool WX_PAY_CHECKED { get { return _wx_pay_checked; } set { _wx_pay_checked = value; RaisePropertyChanged("WX_PAY_CHECKED"); } }

        private bool _pay_ready;
        public bool PAY_READY { get { return _pay_ready; } set { _pay_ready = value; RaisePropertyChanged("PAY_READY"); } }
    }
}
