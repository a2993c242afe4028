/*
 * Runs the Alipay tab's payment. A scanned code reaches startPay, which checks the discount and
 * sends the trade through Alipay. A SUCCESS reply starts status queries that repeat until the
 * order is paid, fails, or a reply arrives after the 30-second deadline. At each step pay_status
 * and the vm status text change together, and mContainer.SetPayReady is turned off while a request
 * is out and back on after a failure. Init must run before a payment starts, because it supplies
 * the price, the shop and order ids, and the container that every later step uses.
 */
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
    /// Page_Pay_Ali.xaml 的交互逻辑
    /// Alipay tab of PayWindow, the same flow as Page_Pay_Wx through the Alipay class: scan the
    /// customer's code, send the trade, poll the status for up to 30 s, then FinishAliPay.
    /// </summary>
    public partial class Page_Pay_Ali : PayBasePage
    {
        public CashPayVM vm;
        private Page_OrderList pageParent;
        /// <summary>
        /// One Alipay client serves both the trade request and every status query.
        /// </summary>
        private Alipay payObj = new Alipay();

        public Page_Pay_Ali()
        {
            InitializeComponent();
            // The XAML's DataContext must be a CashPayVM, or this cast throws.
            vm = (CashPayVM)this.DataContext;
            this.Loaded += Page_Pay_Ali_Loaded;
        }

        public void Init(double price, Page_OrderList page, PayWindow container)
        {
            vm.PRICE = price;
            vm.ShouldPay = price;
            pageParent = page;
            this.shopId = pageParent._orderInfo.shopId;
            this.orderId = pageParent._orderInfo.orderId;
            // The subject sent with the trade is the order id as well.
            this.subjectId = pageParent._orderInfo.orderId;
            mContainer = container;
        }

        /// <summary>
        /// pay_status: 0 waiting for a scan, 1 request sent, 2 polling for the result, 3 paid,
        /// -1 failed or timed out. Coming back to this tab keeps a payment in progress.
        /// </summary>
        private void Page_Pay_Ali_Loaded(object sender, RoutedEventArgs e)
        {
            preferentialPrice.Focus();
            // Only the NONE state resets the prompt, so a paying, paid or failed state keeps its
            // text.
            if (pay_status == PAY_STATUS_NONE)
            {
                vm.SetPayStatus(pay_status, "请扫描手机支付宝的支付码");
            }

            DoPermission();
        }

        protected override void errorPayScan(string payId)
        {
            preferentialPrice.Focus();
            pay_status = PAY_STATUS_ERROR;
            vm.SetPayStatus(pay_status, "支付码错误，请扫描手机支付宝的支付码");
        }

        //减价格的权限处理
        private void DoPermission()
        {
            if (!App.permissionManager.HasPermission("015"))
            {
                preferentialPrice.IsEnabled = false;
            }
        }

        protected override void startPay(string payId)
        {
            // A rejected discount stops here before any request is made, and pay_status is left as
            // it was.
            if (!this.checkPreferentialPrice())
            {
                mContainer.ShowMessage("减免金额不正确。", 1);
                return;
            }
            pay_status = PAY_STATUS_PAYING;
            mContainer.SetPayReady(false);
            vm.SetPayStatus(pay_status, "正在发起支付请求");

            // The deadline is checked only when a status reply says the order is still paying. For
            // example, if getCurrentTime gives 1000 here, a "paying" reply at 1029 starts another
            // query, and one at 1030 ends with the timeout message.
            endTime = getCurrentTime() + 30;  // 30s
            // 支付宝金额以元为单位（文本）
            payObj.alipayTradePay(shopId, orderId, payId, subjectId, vm.ShouldPay.ToString(), payFunc);
        }

        protected override void payFunc(string[] obj)
        {
            string payObjRet = obj[0];
            // The body may arrive as a bare word or as a quoted JSON string, so both forms count.
            // A null body (any non-200 status) matches neither and takes the failure branch.
            if ("SUCCESS".Equals(payObjRet) || "\"SUCCESS\"".Equals(payObjRet))
            {
                pay_status = PAY_STATUS_WAITING;
                vm.SetPayStatus(pay_status, "支付请求发送成功，等待支付结果。");
                // This starts the query loop: each reply goes to payStatusFunc, which issues the
                // next query itself.
                payObj.getAlipayStatus(shopId, orderId, payStatusFunc);
            }
            else
            {
                Console.WriteLine("服务器请求超时～！");
                pay_status = PAY_STATUS_ERROR;
                vm.SetPayStatus(pay_status, "支付请求发送失败，请检查网络。");
                mContainer.SetPayReady(true);
            }
        }

        protected override void payStatusFunc(string[] ret)
        {
            // HTTP_ERROR covers a non-200 status or an empty body. It ends the loop at once, with
            // no retry.
            if (ret[0].Equals(Consts.HTTP_ERROR))
            {
                Console.WriteLine("服务器请求超时～！");
                pay_status = PAY_STATUS_ERROR;
                vm.SetPayStatus(pay_status, "查询支付结果超时，请确认客户手机的支付状态。");
                mContainer.SetPayReady(true);
                return;
            }
            alipayStatus = ret[1];
            // A null status returns without changing the state or asking again, so the page stays
            // in the waiting state and the pay button stays off.
            if (null == alipayStatus)
            {
                return;
            }
            // The three App maps classify the status. A status found in none of them also ends the
            // loop with no message.
            if (App.alipaySuccessStatusMap.ContainsKey(alipayStatus))
            {
                pay_status = PAY_STATUS_OK;
                // isPayFinish is set before FinishAliPay, and the discount is passed on so the
                // order records it.
                mContainer.isPayFinish = true;
                vm.SetPayStatus(pay_status, "支付成功。");
                mContainer.SetPayReady(false);
                pageParent.FinishAliPay(vm.preferentialPrice);
            }
            else if (App.alipayPayingStatusMap.ContainsKey(alipayStatus))
            {
                if (getCurrentTime() >= endTime)
                {
                    pay_status = PAY_STATUS_ERROR;
                    vm.SetPayStatus(pay_status, "查询支付结果超时，请确认客户手机的支付状态。");
                    mContainer.SetPayReady(true);
                }
                else
                {
                    // The next query is sent as soon as a reply arrives, with no pause between
                    // queries.
                    payObj.getAlipayStatus(shopId, orderId, payStatusFunc);
                }
            }
            else if (App.alipayErrorStatusMap.ContainsKey(alipayStatus))
            {
                // The map's value is the text shown to the cashier.
                string errorMsg = App.alipayErrorStatusMap[alipayStatus];
                loopFlag = false;
                Console.WriteLine(errorMsg);
                pay_status = PAY_STATUS_ERROR;
                vm.SetPayStatus(pay_status, "支付失败(" + errorMsg + ")");
                mContainer.SetPayReady(true);
            }
        }

        /// <summary>
        /// Empty means no discount; otherwise 0 &lt; discount &lt; PRICE (as Page_Pay_Wx).
        /// </summary>
        private bool checkPreferentialPrice()
        {
            if (string.IsNullOrEmpty(this.preferentialPrice.Text))
            {
                return true;
            }
            double p;
            // With PRICE 20, "5" passes, while "0", "20", "-3" and "abc" fail.
            return double.TryParse(this.preferentialPrice.Text, out p) && p > 0 && p < vm.PRICE;
        }

        /// <summary>
        /// A discount that is not a number, or not below the price, counts as none.
        /// </summary>
        private void preferentialPriceTextChange(object sender, TextChangedEventArgs e)
        {
            double p;
            // The same rule as checkPreferentialPrice. An invalid entry shows as no discount here,
            // but startPay still refuses it.
            if (double.TryParse(preferentialPrice.Text, out p) && p > 0 && p < vm.PRICE)
            {
                vm.preferentialPrice = p;
            }
            else
            {
                vm.preferentialPrice = 0;
            }
            // The customer display gets the amount due after each edit.
            PoleDisplayer.Display(vm.ShouldPay, PoleDisplayType.Total);
        }

        private void preferentialPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 主键盘数字留给扫码枪，减免金额用小键盘输入
            if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                // Only the top-row digit keys are blocked; NumPad keys are different Key values
                // and still reach the box.
                e.Handled = true;
            }
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            // Cancel and OK both just close through the container.
            mContainer.DoClose();
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            mContainer.DoClose();
        }

        private void ClickTicket(object sender, RoutedEventArgs e)
        {
            mContainer.PrintTicket();
        }
    }
}
