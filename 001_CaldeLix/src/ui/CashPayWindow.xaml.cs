/*
 * Cash checkout dialog. It takes the amount due and the order list page, and it reports payment
 * back through the page's FinishCashPay. Payment takes two steps. The first accepted doPay checks
 * the input, reports the payment and switches the window to a finished display; the next
 * confirmation closes it with DialogResult true. Key handlers decide which keys reach the text
 * boxes and which ones pay or cancel, and the text-change handlers keep the view model's receipt
 * and discount up to date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.modelv;
using CaldeLix.page.settle;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// CashPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CashPayWindow : Window
    {
        private double _price;
        private double _return;

        /// <summary>
        /// Time of the last top-row digit key. All_PreviewKeyDown ignores Return until more than
        /// Consts.SCAN_ONE_INTERVAL_MSC has passed since this time.
        /// </summary>
        private DateTime lastDateTime = DateTime.Now;

        private CashPayVM vm;

        private Page_OrderList pageParent;
        /// <summary>
        /// Set once doPay has reported the payment. From then on, Enter closes the window and
        /// Escape no longer cancels it.
        /// </summary>
        private bool payFinish = false;

        private double mPrice;
        public CashPayWindow(double price, Page_OrderList page)
        {
            InitializeComponent();
            pageParent = page;
            // InitializeComponent must run first, because the view model is read from the
            // DataContext that exists after it runs. The price is pushed into the view model only
            // when the window has loaded.
            this.vm = (CashPayVM)this.DataContext;
            this.mPrice = price;
            this.DataContext = vm;
            this.Loaded += CashPayWindow_Loaded;
        }

        private void CashPayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The input method is switched off so that typed digits go straight into the cash box.
            // The amount due is then written to both PRICE and ShouldPay.
            InputMethod.Current.ImeState = InputMethodState.Off;
            cash.Focus();
            vm.PRICE = mPrice;
            vm.ShouldPay = mPrice;
        }

        private void doPay()
        {
            // A second confirmation after payment is finished only closes the dialog as accepted.
            if (payFinish)
            {
                this.DialogResult = true;
                return;
            }
            // Entered cash must parse and must cover ShouldPay. With 25.5 due, "20" shows a
            // shortfall message and "30" continues. A parse error shows a prompt to enter a
            // number. In both failure cases the window stays open and nothing is reported.
            if (!String.IsNullOrEmpty(cash.Text))
            {
                try
                {
                    double receive = double.Parse(cash.Text);
                    if (vm.ShouldPay >receive)
                    {
                        pageParent.ParentWindow.ShowMessage("收到的金额不足。", 1);
                        return;
                    }
                }
                catch (Exception)
                {
                    pageParent.ParentWindow.ShowMessage("请输入金额数字。", 1);
                    return;
                }
            }
            else
            {
                // An empty cash box counts as exact payment, so the receipt is set equal to the
                // amount due.
                vm.CASH_RECEIPT = vm.ShouldPay;
            }
            // After reporting, the input boxes are hidden and the result fields shown. The first
            // button column shrinks to zero width and focus moves to Main, away from the text
            // boxes.
            pageParent.FinishCashPay(0, 0, vm.ShouldPay, vm.preferentialPrice);
            cash.Visibility = Visibility.Hidden;
            preferentialPrice.Visibility = Visibility.Hidden;
            pay_price.Visibility = Visibility.Visible;
            endPreferentialPrice.Visibility = Visibility.Visible;
            BottomBtnGrid.ColumnDefinitions[0].Width =new GridLength(0,GridUnitType.Star) ;
            Main.Focus();
            BtnPayOK.Content = "结账已完成， (Enter)可关闭窗口";
            payFinish = true;
        }

        private void cash_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Only Backspace, keypad digits and the decimal key reach the cash box. Top-row
            // digits, IME-processed keys and all other keys are marked handled and dropped.
            switch (e.Key)
            {
                case Key.Enter:
                    doPay();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // Escape cancels only before payment. Whenever the window is visible, it also
                    // resets the pole display to the full price.
                    if (this.IsVisible)
                    {
                        if (!payFinish)
                        {
                            this.DialogResult = false;
                            e.Handled = true;
                        }
                        PoleDisplayer.Display(vm.PRICE, PoleDisplayType.Total);//显示价格
                    }
                    break;
                case Key.Up:
                    preferentialPrice.Focus();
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
                    break;
                case Key.ImeProcessed:
                    System.Console.WriteLine("过滤 ImeProcessed" + e.Key);
                    e.Handled = true;
                    break;
                default:
                    e.Handled = true;
                    System.Console.WriteLine("过滤" + e.Key);
                    break;
            }
        }

        private void cash_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Receipt follows the text: empty or unparsable text counts as 0.
            if (String.IsNullOrEmpty(cash.Text))
            {
                vm.CASH_RECEIPT = (0);
            }
            else
            {
                try
                {
                    vm.CASH_RECEIPT = (double.Parse(cash.Text));
                }
                catch (FormatException)
                {
                    vm.CASH_RECEIPT = (0);
                }
            }
        }

        /// <summary>
        /// Enter on the button pays. Any other key sends focus back to the cash box and is left
        /// unhandled.
        /// </summary>
        private void Button_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                doPay();
            }
            else
            {
                cash.Focus();
            }
        }

        private void CashClick(object sender, RoutedEventArgs e)
        {
            doPay();
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            // The pole display goes back to the full price before the dialog closes as cancelled.
            PoleDisplayer.Display(vm.PRICE, PoleDisplayType.Total);//显示价格
            this.DialogResult = false;
        }

        private void All_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Return pays only when payment is finished or when the last top-row digit came
                // more than SCAN_ONE_INTERVAL_MSC ago. It is marked handled in every case, so a
                // Return that follows digits closely is swallowed.
                case Key.Return:
                    if (payFinish||DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        doPay();
                    }
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (!payFinish)
                    {
                        this.DialogResult = false;
                        e.Handled = true;
                    }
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
                    lastDateTime = DateTime.Now;
                    break;
            }
        }

        private void preferentialPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same key filter as the cash box, except that Down moves to the cash box. Escape here
            // leaves the pole display as it is.
            switch (e.Key)
            {
                case Key.Enter:
                    doPay();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (this.IsVisible&&!payFinish)
                    {
                        this.DialogResult = false;
                        e.Handled = true;

                    }
                    break;
                case Key.Down:
                    cash.Focus();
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
                    break;
                case Key.ImeProcessed:
                    System.Console.WriteLine("过滤 ImeProcessed" + e.Key);
                    e.Handled = true;
                    break;
                default:
                    e.Handled = true;
                    System.Console.WriteLine("过滤" + e.Key);
                    break;
            }
        }

        private void preferentialPriceTextChange(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(preferentialPrice.Text))
            {
                vm.preferentialPrice = (0);
            }
            else
            {
                try
                {
                    double p = (double.Parse(preferentialPrice.Text));
                    // A discount above the amount due resets to 0. With 50 due, typing 60 gives 0
                    // and typing 10 gives 10. Empty or unparsable text also gives 0.
                    if (p > vm.ShouldPay)
                    {
                        vm.preferentialPrice = (0);
                    }
                    else
                    {
                        vm.preferentialPrice = (p);
                    }
                }
                catch (FormatException)
                {
                    vm.preferentialPrice = (0);
                }
            }
            // The pole display is refreshed with ShouldPay after every discount edit.
            PoleDisplayer.Display(vm.ShouldPay, PoleDisplayType.Total);
        }
    }
}
