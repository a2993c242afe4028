using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.modelv;
using CaldeLix.parent;
using CaldeLix.page.settle;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// Page_Pay_Cash.xaml 的交互逻辑
    /// Cash tab of PayWindow: takes an optional discount and the cash received, shows the change,
    /// and finishes the sale through Page_OrderList.FinishCashPay (as ui/CashPayWindow does).
    /// After that, a scanned barcode closes the pay window and starts the next sale (PayBasePage).
    /// </summary>
    public partial class Page_Pay_Cash : PayBasePage
    {
        public CashPayVM vm;
        private Page_OrderList pageParent;

        public Page_Pay_Cash()
        {
            InitializeComponent();
            vm = (CashPayVM)this.DataContext;
            this.Loaded += Page_Pay_Cash_Loaded;
        }

        public void Init(double price, Page_OrderList page, PayWindow container)
        {
            vm.PRICE = price;
            vm.ShouldPay = price;
            pageParent = page;
            mContainer = container;
        }

        private void Page_Pay_Cash_Loaded(object sender, RoutedEventArgs e)
        {
            if (pay_status == PAY_STATUS_OK)
            {
                theGrid.Focus();
                return;
            }
            // 关闭输入法，金额框直接接收按键
            InputMethod.Current.ImeState = InputMethodState.Off;
            pay_status = PAY_STATUS_NONE;
            vm.SetPayStatus(pay_status, "请输入实收金额，直接回车为收取应收金额");
            cash.Focus();

            DoPermission();
        }

        //减价格的权限处理
        private void DoPermission()
        {
            if (!App.permissionManager.HasPermission("015"))
            {
                preferentialPrice.IsEnabled = false;
            }
        }

        /// <summary>
        /// Cash needs no payment code: a code scanned before the sale is settled is not an amount,
        /// so the box it went into is cleared.
        /// </summary>
        protected override void startPay(string payId)
        {
            errorPayScan(payId);
        }

        protected override void errorPayScan(string payId)
        {
            cash.Text = "";
            cash.Focus();
        }

        protected override void payFunc(string[] obj)
        {
        }

        protected override void payStatusFunc(string[] obj)
        {
        }

        /// <summary>
        /// An empty cash box counts as exact payment. Non-numeric or insufficient cash shows a
        /// message and leaves the page open. A second call after settlement closes the window.
        /// </summary>
        private void doPay()
        {
            if (pay_status == PAY_STATUS_OK)
            {
                mContainer.DoClose();
                return;
            }
            if (!String.IsNullOrEmpty(cash.Text))
            {
                try
                {
                    double receive = double.Parse(cash.Text);
                    if (vm.ShouldPay > receive)
                    {
                        ShowMoneyNotEnoughMSG("收到的金额不足。");
                        return;
                    }
                }
                catch (Exception)
                {
                    ShowMoneyNotEnoughMSG("请输入金额数字。");
                    return;
                }
            }
            else
            {
                vm.CASH_RECEIPT = vm.ShouldPay;
            }
            HideMoneyNotEnoughMSG();
            pageParent.FinishCashPay(vm.CASH_RECEIPT, vm.ODD_CHANGE, vm.ShouldPay, vm.preferentialPrice);

            pay_status = PAY_STATUS_OK;
            vm.SetPayStatus(pay_status, "");
            mContainer.isPayFinish = true;
            BtnPayOK.Content = "结账已完成，(Enter)可关闭窗口";
            // 输入框隐藏后由grid接收按键：扫码开始下一单，回车关闭
            theGrid.Focus();
        }

        private void ShowMoneyNotEnoughMSG(string msg)
        {
            vm.Msg_MoneyNotEnough = msg;
            vm.IsMoneyNotEnough = Visibility.Visible;
        }

        private void HideMoneyNotEnoughMSG()
        {
            vm.Msg_MoneyNotEnough = "";
            vm.IsMoneyNotEnough = Visibility.Collapsed;
        }

        /// <summary>
        /// Enter right after a fast burst of digits is a scanner, not the cashier, and is ignored;
        /// Pay_PreviewKeyDown (which runs first) has already handled it.
        /// </summary>
        private bool IsTypedEnter()
        {
            return DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC;
        }

        private void Amount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (IsTypedEnter())
                {
                    doPay();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unparsable text counts as 0 received.
        /// </summary>
        private void cash_TextChanged(object sender, TextChangedEventArgs e)
        {
            double receive;
            vm.CASH_RECEIPT = double.TryParse(cash.Text, out receive) ? receive : 0;
        }

        /// <summary>
        /// A discount that is unparsable or larger than the amount due is taken as 0. The pole
        /// display is refreshed after every change.
        /// </summary>
        private void preferentialPriceTextChange(object sender, TextChangedEventArgs e)
        {
            double p;
            if (double.TryParse(preferentialPrice.Text, out p) && p <= vm.PRICE)
            {
                vm.preferentialPrice = p;
            }
            else
            {
                vm.preferentialPrice = 0;
            }
            // 找零按新的应收金额重新计算
            vm.CASH_RECEIPT = vm.CASH_RECEIPT;
            PoleDisplayer.Display(vm.ShouldPay, PoleDisplayType.Total);
        }

        private void CashClick(object sender, RoutedEventArgs e)
        {
            doPay();
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            PoleDisplayer.Display(vm.PRICE, PoleDisplayType.Total);//显示价格
            mContainer.DialogResult = false;
        }

        private void ClickTicket(object sender, RoutedEventArgs e)
        {
            mContainer.PrintTicket();
        }
    }
}
