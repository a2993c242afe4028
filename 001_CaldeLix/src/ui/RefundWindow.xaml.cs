/*
 * A modal dialog for refunding one order line: the user picks a quantity and whether goods come
 * back. On Loaded it shows the goods name and presets the quantity to the unrefunded remainder.
 * Keys and buttons step the quantity between 1 and that remainder, toggle the return flag, cancel,
 * or confirm. After a second confirmation dialog it copies the detail id, quantity and flag into
 * public fields and sets DialogResult to true. The caller reads them once ShowDialog returns true.
 */
using CaldeLix.modelv;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using CaldeLix.bean.db;

namespace CaldeLix.ui
{
    /// <summary>
    /// RefundWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RefundWindow : Window
    {
        private RefundWinVM vm;
        private OrderDetailInfo _orderDetailInfo;
        /// <summary>
        /// Together with _backQuantity and _isRefundGoods, this holds meaningful values only after
        /// a confirmed refund.
        /// </summary>
        public string _orderDetailId = "";
        /// <summary>
        /// This is the upper bound for the quantity, filled in on Loaded.
        /// </summary>
        private int max_refund_count;
        public double _backQuantity;
        public bool _isRefundGoods;
        public RefundWindow(OrderDetailInfo orderDetailInfo)
        {
            InitializeComponent();

            vm = new RefundWinVM();
            DataContext = vm;

            _orderDetailInfo = orderDetailInfo;

            Loaded += RefundWindow_Loaded;
        }

        public void RefundWindow_Loaded(object sender, RoutedEventArgs e)
        {
            vm.GOODS_NAME = _orderDetailInfo.goodsName;
            // The remainder is truncated to int, e.g. goodsQuantity 5 and backQuantity 2 give 3.
            max_refund_count = (int)(_orderDetailInfo.goodsQuantity - _orderDetailInfo.backQuantity);
            vm.BACK_QUANTITY = max_refund_count;
            theGrid.Focus();// 获取焦点
        }

        private void Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space:

                    // Space toggles whether the refunded goods are also returned.
                    vm.RETURN_GOODS = !vm.RETURN_GOODS;

                    break;
                case Key.Escape:
                    // Handled, so the key that closes the dialog does not go on to the main window
                    // behind it (Esc there asks to quit, Enter would reach its focused element).
                    e.Handled = true;
                    DialogResult = false;

                    break;

                case Key.Enter:
                    e.Handled = true;
                    DoEnter();

                    break;
                // Key.Add and Key.Subtract are the numeric keypad plus and minus keys, and they
                // are not marked handled.
                case Key.Add:
                    DoPlus();
                    break;
                case Key.Subtract:
                    DoMinus();
                    break;


            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Minus_Click(object sender, RoutedEventArgs e)
        {
            DoMinus();
        }
        private void DoMinus()
        {
            // The quantity never drops below 1, e.g. at 1 pressing minus keeps 1.
            if (vm.BACK_QUANTITY - 1 < 1)
            {
                vm.BACK_QUANTITY = 1;
            }
            else
            {
                vm.BACK_QUANTITY -= 1;
            }
        }

        private void Plus_Click(object sender, RoutedEventArgs e)
        {
            DoPlus();
        }
        private void DoPlus()
        {
            // The quantity is capped at the remainder, e.g. with max 3, pressing plus at 3 keeps
            // 3.
            if ((int)(vm.BACK_QUANTITY + 1) > max_refund_count)
            {
                vm.BACK_QUANTITY = max_refund_count;
            }
            else
            {
                vm.BACK_QUANTITY += 1;
            }
        }

        private void Esc_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Enter_Click(object sender, RoutedEventArgs e)
        {
            DoEnter();
        }
        private void DoEnter()
        {
            RefundConfirm();
        }
        private void RefundConfirm()
        {
            bool result = true;

            ConfirmDialogWindow confirmDialogWindow = new ConfirmDialogWindow("确定退款吗");
            bool? result_ = confirmDialogWindow.ShowDialog();

            // ShowDialog returns bool?, so a cancelled or closed confirmation (false or null)
            // leaves this window open for another try.
            if (result_ == result) // 点击了确定按钮
            {
                _orderDetailId = _orderDetailInfo.orderDetailId;
                _backQuantity = vm.BACK_QUANTITY;
                _isRefundGoods = vm.RETURN_GOODS;
                // Setting DialogResult closes this window and returns true from its ShowDialog.
                this.DialogResult = true;
            }
        }
    }
}
