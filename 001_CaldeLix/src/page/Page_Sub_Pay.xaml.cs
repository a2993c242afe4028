/*
 * Code-behind for the payment-method panel of the settle page: mouse-down handlers for cash,
 * Alipay and WeChat recolor the three choices through the PayMethodVM model in the DataContext,
 * text input on the cash box is swallowed, and Enter hands off to the parent Page_Settle to finish
 * a cash payment. ParentWindow has to be assigned before Enter is pressed.
 */
using CaldeLix.utils;
using CaldeLix.bean;
using CaldeLix.modelv;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CaldeLix.page
{
    /// <summary>
    /// Page_Sub_Pay.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Sub_Pay : Page
    {
        private Page_Settle _parentWin;

        public Page_Settle ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        public Page_Sub_Pay()
        {
            InitializeComponent();
            this.Loaded += delegate
            {
               
            };
        }


        /// <summary>
        /// Has the shape of a window message hook: character, key-up and key-down messages are
        /// marked handled so later processing skips them, and every message gets a zero result.
        /// </summary>
        public System.IntPtr WndProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            if (msg == Consts.WM_CHAR || msg == Consts.WM_KEYUP || msg == Consts.WM_KEYDOWN)
            {
                handled = true;
                wParam = System.IntPtr.Zero;
                return System.IntPtr.Zero;
            }
            return System.IntPtr.Zero;
        }

        /// <summary>
        /// 选择收款方式--现金
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cash_Select(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 选择收款方式--现金
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Sets the cash choice blue and the other two white, assuming the DataContext is a
            // PayMethodVM; the Alipay and WeChat handlers below follow the same pattern with their
            // own brush set blue.
            System.Console.Out.WriteLine("Cash_Select");
            (DataContext as PayMethodVM).model.CASH_COLOR = System.Windows.Media.Brushes.Blue;
            (DataContext as PayMethodVM).model.ALIPAY_COLOR = System.Windows.Media.Brushes.White;
            (DataContext as PayMethodVM).model.WECHATPAY_COLOR = System.Windows.Media.Brushes.White;
        }

        /// <summary>
        /// 选择收款方式--支付宝
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AliPay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as PayMethodVM).model.CASH_COLOR = System.Windows.Media.Brushes.White;
            (DataContext as PayMethodVM).model.ALIPAY_COLOR = System.Windows.Media.Brushes.Blue;
            (DataContext as PayMethodVM).model.WECHATPAY_COLOR = System.Windows.Media.Brushes.White;
        }

        /// <summary>
        /// 选择收款方式--微信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WeChatPay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as PayMethodVM).model.CASH_COLOR = System.Windows.Media.Brushes.White;
            (DataContext as PayMethodVM).model.ALIPAY_COLOR = System.Windows.Media.Brushes.White;
            (DataContext as PayMethodVM).model.WECHATPAY_COLOR = System.Windows.Media.Brushes.Blue;
        }

        /// <summary>
        /// 禁用数字键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCash_TextInput(object sender, TextCompositionEventArgs e)
        {

            // Marking the input handled stops the text reaching the box, so typed characters do
            // not appear.
            e.Handled = true;
        }

        /// <summary>
        /// 禁用数字键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCash_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Handling the tunneling preview event blocks the character before the text box sees
            // it, so the amount cannot be entered through text input.
            e.Handled = true;
        }

        private void txtCash_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Only Enter is acted on; other keys fall through. ParentWindow is null unless the
                // parent page set it, and FishCashPay then runs on that settle page.
                ParentWindow.FishCashPay();
            }
        }
    }
}
