/*
 * Base window for payment dialogs that turns barcode-scanner keystrokes into a payment request.
 * The preview key handler collects digit keys into a shared buffer while they arrive within
 * Consts.SCAN_INTERVAL_MSC of each other. On Enter it passes an 18-character code to the
 * subclass's startPay. Subclasses supply the three abstract methods and move pay_status through
 * the status constants, which decide whether digits are buffered, whether Escape closes and
 * whether Enter confirms.
 */
using CaldeLix.utils;
using System;
using System.Windows;
using System.Windows.Input;

namespace CaldeLix.parent
{
    public abstract class PayBaseWindow : Window
    {
        public const int PAY_STATUS_ERROR = -1;
        public const int PAY_STATUS_NONE = 0;
        public const int PAY_STATUS_PAYING = 1;
        public const int PAY_STATUS_WAITING = 2;
        public const int PAY_STATUS_OK = 3;

        protected String mShopId = "";
        protected String mOrderId = "";
        protected String mSubjectId = "";
        protected double mPrice;
        protected bool isFirst = true;
        protected System.Text.StringBuilder sb = new System.Text.StringBuilder();
        protected bool loopFlag = true;
        protected DateTime lastDateTime;
        protected String alipayStatus = "";
        protected int pay_status = PAY_STATUS_NONE;
        protected int count = 0;
        protected long endTime;
        protected PayBaseWindow() { }
        protected delegate void DelePayFunc(String[] obj);
        protected delegate void DelePayStatusFunc(String[] obj);

        /// <summary>
        /// True only in NONE or ERROR; in PAYING, WAITING or OK new digits are not buffered.
        /// </summary>
        protected bool canAccessScan()
        {
            if (pay_status == PAY_STATUS_NONE || pay_status == PAY_STATUS_ERROR)
            {
                return true;
            }
            return false;
        }

        protected long getCurrentTime()
        {
            DateTime dt = DateTime.UtcNow;
            // ToFileTimeUtc counts 100-nanosecond ticks. While that number has 18 digits, keeping
            // the first 11 drops 7 digits, which is the same as dividing by 10,000,000 and gives
            // whole seconds.
            long value = long.Parse(dt.ToFileTimeUtc().ToString().Substring(0, 11));
            return value;
        }

        protected void Pay_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape closes with a false result only in NONE or ERROR; in the other states
                    // it is ignored.
                    if (this.IsVisible)
                    {
                        if (pay_status == PAY_STATUS_NONE)
                        {
                            this.DialogResult = false;
                        }
                        else if (pay_status == PAY_STATUS_ERROR)
                        {
                            this.DialogResult = false;
                        }
                    }
                    break;
                case Key.Enter:
                    if (pay_status == PAY_STATUS_OK)
                    {
                        // Confirming needs more than SCAN_INTERVAL_MSC since the last digit key,
                        // so an Enter that comes right after scanned digits does not close the
                        // dialog.
                        if ((DateTime.Now.Subtract(lastDateTime).TotalMilliseconds) > Consts.SCAN_INTERVAL_MSC)
                        {
                            this.DialogResult = true;
                        }
                    }
                    else
                    {
                        String barCodeStr = sb.ToString();
                        // Example: 18 digits then Enter starts payment, while 17 or 19 digits are
                        // simply dropped by the clear below.
                        if (barCodeStr.Length == 18)
                        {
                            startPay(barCodeStr);
                        }
                    }
                    // The buffer is cleared after every Enter, whatever the status, so each code
                    // starts fresh.
                    sb.Clear();
                    break;
                case Key.Back:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.Decimal:
                    // Numpad digits, Back and Decimal pass through unhandled and are not added to
                    // the buffer.
                    break;
                case Key.ImeProcessed:
                    Console.WriteLine("过滤 ImeProcessed" + e.Key);
                    e.Handled = true;
                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    DateTime previousDateTime = lastDateTime;
                    // The timestamp is updated even when scanning is blocked, so the Enter
                    // confirmation delay is measured from the latest digit.
                    lastDateTime = DateTime.Now;
                    if (!canAccessScan())
                    {
                        break;
                    }
                    if (!isFirst)
                    {
                        DateTime dt = DateTime.Now;
                        TimeSpan value = dt.Subtract(previousDateTime);
                        // A digit within the interval extends the current code, while a slower
                        // digit starts a new code holding only itself.
                        if (value.TotalMilliseconds <= Consts.SCAN_INTERVAL_MSC)
                        {
                            sb.Append(Utils.GetCharVal(e.Key));
                        }
                        else
                        {
                            sb.Clear();
                            sb.Append(Utils.GetCharVal(e.Key));
                        }
                    }
                    else
                    {
                        // The very first digit has no earlier time to compare with, so it is
                        // appended without a check; nothing here sets isFirst back to true.
                        sb.Append(Utils.GetCharVal(e.Key));
                    }
                    isFirst = false;
                    break;
                case Key.F:
                case Key.A:
                case Key.M:
                case Key.L:
                case Key.C:
                case Key.I:
                case Key.T:
                case Key.J:
                case Key.D:
                case Key.E:
                case Key.P:
                case Key.O:
                case Key.U:
                case Key.W:
                case Key.R:
                case Key.X:
                case Key.V:
                case Key.S:
                case Key.N:
                case Key.Q:
                case Key.Multiply:
                case Key.Add:
                case Key.Separator:
                case Key.Subtract:
                default:
                    // Every other key, letters included, is marked handled so it does not reach
                    // the window's controls.
                    e.Handled = true;
                    Console.WriteLine("过滤" + e.Key);
                    break;
            }
        }

        protected abstract void payFunc(String[] obj);
        protected abstract void payStatusFunc(String[] obj);
        protected abstract void startPay(String payId);
    }
}
