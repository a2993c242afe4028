/*
 * Plain data holder that pairs a payment mode's identifier with its name; both start null until a
 * caller sets them.
 */
namespace CaldeLix.bean.db
{
    public class PaymentModeInfo
    {
        public string paymentModeId
        {
            get;
            set;
        }

        public string paymentMode
        {
            get;
            set;
        }

        public PaymentModeInfo()
        {
            this.paymentModeId = null;
            this.paymentMode = null;
        }
    }
}
