/*
 * Collects the cash amount tendered for a given price. The constructor builds a CashPayVM with
 * PRICE and binds it as the DataContext. Each text change parses the box into CASH_RECEIPT. Enter,
 * the button and the confirm click close with DialogResult true only when CASH_RECEIPT is above 0;
 * otherwise the Owner, cast to Window_LikeMain, shows a message. lastDateTime and isFirstTime let
 * the key handler drop top-row digits and Enter that follow a digit within SCAN_ONE_INTERVAL_MSC.
 */
using CaldeLix.bean.db;
using CaldeLix.modelv;
using CaldeLix.page.settle;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CaldeLix.ui
{
    /// <summary>
    /// QuickCashPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuickCashPayWindow : Window
    {
        private double _price = 0;
        private double _return = 0;
        private CashPayVM vm;

        /// <summary>
        /// Holds the construction time until the first top-row digit key, then the time of the
        /// latest one.
        /// </summary>
        private DateTime lastDateTime = DateTime.Now;
        /// <summary>
        /// Stays true until the first Enter or top-row digit, so the very first Enter skips the
        /// timing check.
        /// </summary>
        private bool isFirstTime = true;

        public QuickCashPayWindow(double price)
        {
            this.InitializeComponent();
            this.vm = new CashPayVM();
            this.vm.PRICE = price;
            this.DataContext = vm;
            this.Loaded += CashPayWindow_Loaded;
        }

        private void CashPayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.cash.Focus();
        }

        /**
         * 现金
         * */
        private void cash_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (!this.IsVisible)
                        return;
                    this.DialogResult = false;
                    break;
                case Key.Return: // 回车键
                    {
                        DateTime current = DateTime.Now;
                        TimeSpan span = current.Subtract(this.lastDateTime);
                        double ms = span.TotalMilliseconds;

                        // Enter does nothing when a top-row digit came within
                        // SCAN_ONE_INTERVAL_MSC, but only after the first key has been handled.
                        if (!this.isFirstTime && DateTime.Now.Subtract(this.lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
                        {

                        }
                        else
                        {
                            if (this.vm.CASH_RECEIPT <= 0)
                            {
                                ((Window_LikeMain)this.Owner).ShowMessage("请输入金额。", 1);
                            }
                            else
                            {
                                this.DialogResult = true;
                            }
                        }
                        // Any Enter ends the first-key exemption, even one that closed nothing.
                        this.isFirstTime = false;
                    }
                    break;
                case System.Windows.Input.Key.D0:
                case System.Windows.Input.Key.D1:
                case System.Windows.Input.Key.D2:
                case System.Windows.Input.Key.D3:
                case System.Windows.Input.Key.D4:
                case System.Windows.Input.Key.D5:
                case System.Windows.Input.Key.D6:
                case System.Windows.Input.Key.D7:
                case System.Windows.Input.Key.D8:
                case System.Windows.Input.Key.D9:
                    // A top-row digit that follows the previous one within the interval is
                    // swallowed, and lastDateTime still moves forward. For example, with an
                    // interval above 20 ms, digits at 0, 20 and 40 ms leave only the first digit,
                    // if it came long after the window opened. A digit typed within the interval
                    // of opening is dropped too.
                    if (DateTime.Now.Subtract(this.lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        e.Handled = true;
                    }
                    this.lastDateTime = DateTime.Now;
                    this.isFirstTime = false;
                    break;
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
                case Key.Back:
                case Key.Decimal:
                // Unlike ChangeOrderDetailWindow, this filter also lets the main-keyboard period
                // through.
                case Key.OemPeriod:
                    break;

                case Key.ImeProcessed: // 输入法相关
                    Console.WriteLine("过滤 ImeProcessed" + e.Key);
                    e.Handled = true;
                    break;
                default:
                    e.Handled = true;
                    Console.WriteLine("过滤" + e.Key);
                    break;
            }

        }

        private void cash_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box counts as 0, so confirming is refused.
            if (string.IsNullOrEmpty(this.cash.Text))
            {
                this.vm.CASH_RECEIPT = 0;
                return;
            }
            try
            {
                // The text is parsed with the current culture; text that cannot be parsed gives 0
                // instead of an error.
                this.vm.CASH_RECEIPT = double.Parse(this.cash.Text);
            }
            catch (FormatException)
            {
                this.vm.CASH_RECEIPT = 0;
            }
        }

        /// <summary>
        /// Enter on the button validates and closes the dialog; any other key sends focus back to
        /// the cash box.
        /// </summary>
        private void Button_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (this.vm.CASH_RECEIPT <= 0)
                {
                    ((Window_LikeMain)this.Owner).ShowMessage("请输入金额。", 1);
                    return;
                }
                this.DialogResult = true;
                return;
            }
            this.cash.Focus();
        }

        private void CashClick(object sender, RoutedEventArgs e)
        {
            // Same rule as for Enter: an amount of 0 or less shows a message and keeps the dialog
            // open.
            if (this.vm.CASH_RECEIPT <= 0)
            {
                ((Window_LikeMain)this.Owner).ShowMessage("请输入金额。", 1);
                return;
            }
            this.DialogResult = true;
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
