/*
 * Lets the user view one order line and edit its discounted price in a modal dialog. On load it
 * copies the goods name from the given OrderDetailInfo into the XAML-supplied view model, and sets
 * both prices from the VIP or regular sell price. Without permission "015" the discount text box
 * is disabled. Enter, the confirm button or Escape close the dialog by setting DialogResult, and
 * the edited values stay in the public vm.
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
    /// ChangeOrderDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeOrderDetailWindow : Window
    {
        /// <summary>
        /// Time of the most recent top-row digit key; All_PreviewKeyDown measures Enter against it.
        /// </summary>
        private DateTime lastDateTime = DateTime.Now;
        private double _price = 0;
        private double _return = 0;
        public ChangeOrderDetailVM vm;

        private Page_OrderList pageParent;
        private bool payFinish = false;
        private OrderDetailInfo orderDetailInfo;
        private bool isVip = false;

        public ChangeOrderDetailWindow(OrderDetailInfo orderDetailInfo, Page_OrderList page, bool isVip)
        {
            this.InitializeComponent();
            this.pageParent = page;
            this.orderDetailInfo = orderDetailInfo;
            // The view model comes from the DataContext declared in XAML, so a DataContext of any
            // other type makes this cast throw InvalidCastException.
            vm = (ChangeOrderDetailVM)this.DataContext;
            this.isVip = isVip;
            // The fields are only copied into the model once the window has loaded, not here.
            this.Loaded += Window_Loaded;
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With the IME off, keys reach the handlers as real keys instead of ImeProcessed,
            // which cash_PreviewKeyDown swallows.
            System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
            this.discountPrice.Focus();
            this.vm.model.goodsName = orderDetailInfo.goodsName;
            if (isVip)
            {
                // A stored discount of 0 counts as none, so the VIP price is shown instead. For
                // example, discountPrice 0 and goodsVipSellPrice 8.5 give discountPrice 8.5 and
                // goodsPrice 8.5.
                if (orderDetailInfo.discountPrice == 0)
                {
                    this.vm.model.discountPrice = orderDetailInfo.goodsVipSellPrice;
                }
                else
                {
                    this.vm.model.discountPrice = orderDetailInfo.discountPrice;
                }
                this.vm.model.goodsPrice = orderDetailInfo.goodsVipSellPrice;
            }
            else
            {
                // Same fallback as the VIP branch, but it uses the regular sell price.
                if (orderDetailInfo.discountPrice == 0)
                {
                    this.vm.model.discountPrice = orderDetailInfo.goodsSellPrice;
                }
                else
                {
                    this.vm.model.discountPrice = orderDetailInfo.discountPrice;
                }
                this.vm.model.goodsPrice = orderDetailInfo.goodsSellPrice;
            }
            // Puts the caret after the filled-in text so new digits are appended.
            this.discountPrice.SelectionStart = this.discountPrice.Text.Length;
            
            DoPermission();
        }

        private void DoPermission()
        {
            // Only the text box is disabled; Enter and the confirm button still close the dialog
            // with DialogResult true.
            if(!App.permissionManager.HasPermission("015"))
            {
                this.discountPrice.IsEnabled = false;
            }
        }

        private void doPay()
        {
            // Setting DialogResult closes a window opened with ShowDialog and hands the value back
            // to the caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// This is a key filter for the discount box. Numpad digits, Decimal and Backspace pass
        /// through. Every other key, top-row digits included, is marked handled and never reaches
        /// the box.
        /// </summary>
        private void cash_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    // A hidden window ignores Escape.
                    if (!this.IsVisible)
                        return;
                    this.DialogResult = false;
                    break;
                case System.Windows.Input.Key.Return:
                    // Enter in this handler confirms at once, with no timing check.
                    this.doPay();
                    e.Handled = true;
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
                case Key.Decimal:
                case System.Windows.Input.Key.Back:
                    break;
                case Key.ImeProcessed:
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

        }

        private void Button_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void CashClick(object sender, RoutedEventArgs e)
        {
            this.doPay();
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Enter confirms only if more than SCAN_ONE_INTERVAL_MSC milliseconds have passed since
        /// the last top-row digit. For example, a digit followed by Enter inside that interval is
        /// swallowed and the dialog stays open.
        /// </summary>
        private void All_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            switch (e.Key)
            {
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
                    this.lastDateTime = DateTime.Now;
                    break;
                case System.Windows.Input.Key.Return:
                    if (payFinish || DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        this.doPay();
                    }
                    // Enter is marked handled whether or not it confirmed, so other handlers never
                    // see it.
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Escape:
                    this.DialogResult = false;
                    e.Handled = true;
                    break;
            }
        }
    }
}
