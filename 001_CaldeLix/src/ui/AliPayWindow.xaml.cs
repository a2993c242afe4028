/*
 * Runs an Alipay code payment dialog: the cashier may enter a discount, scans the customer's
 * payment code, and the window reports progress through a pay status and message on its view
 * model. startPay checks the discount, sets a deadline 30 units of getCurrentTime ahead and sends
 * the trade request. Its callback payFunc starts polling with getAlipayStatus on a SUCCESS reply.
 * payStatusFunc queries again while the status is a paying one and the deadline has not passed,
 * and stops on a success or error status. The discount handlers keep ShouldPay equal to PRICE
 * minus a discount that lies strictly between zero and PRICE.
 */
using CaldeLix.dao;
using CaldeLix.modelv;
using CaldeLix.page.settle;
using CaldeLix.parent;
using CaldeLix.utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CaldeLix.ui
{
    /// <summary>
    /// AliPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AliPayWindow : PayBaseWindow
    {
        public CashPayVM vm;

        private Alipay payObj;

        public AliPayWindow(string shopId, string orderId, string subjectId, double price)
        {
            InitializeComponent();
            
            // After InitializeComponent the DataContext must be a CashPayVM, or this cast throws;
            // both the original price and the amount due start at the full price.
            vm = (CashPayVM)DataContext;
            vm.PRICE = price;
            vm.ShouldPay = price;

            // Focus and the first status message wait for Loaded, when the controls exist on
            // screen.
            Loaded += CashPayWindow_Loaded;

            mShopId = shopId;
            mOrderId = orderId;
            mSubjectId = subjectId;
            mPrice = price;

            payObj = new Alipay();
        }

        void CashPayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            preferentialPrice.Focus();
            pay_status = PAY_STATUS_NONE;
            vm.SetPayStatus(pay_status, "请扫描手机支付宝的支付码");            
        }

        protected override void startPay(string payId)
        {
            // A bad discount returns before any status change or network request, so the window
            // keeps its previous state.
            if (!checkPreferentialPrice())
            {
                ((Window_LikeMain) Owner).ShowMessage("减免金额不正确。", 1);
                return;
            }

            pay_status = PAY_STATUS_PAYING;
            vm.SetPayStatus(pay_status, "正在发起支付请求");

            long startTime = getCurrentTime();
            // The deadline is only checked in payStatusFunc, so it limits the polling and not the
            // first trade request.
            endTime = startTime + 30;

            DelePayFunc fn = payFunc;

            // The order id doubles as the memo, and the amount sent is ShouldPay, which already
            // has the discount taken off.
            var memo = mOrderId;
            payObj.alipayTradePay(mShopId, mOrderId, payId, memo, vm.ShouldPay.ToString(), fn);
        }

        protected override void payFunc(string[] obj)
        {
            // Only the first element of the reply is read; a null or empty reply and any reply
            // other than SUCCESS, quoted or not, are both reported as a network failure.
            var ret = obj[0];
            
            if (ret == null || "".Equals(ret))
            {
                Console.WriteLine("服务器请求超时～！");

                pay_status = PAY_STATUS_ERROR;
                this.vm.SetPayStatus(this.pay_status, "支付请求发送失败，请检查网络。");
            }
            else if ("SUCCESS".Equals(ret) || "\"SUCCESS\"".Equals(ret))
            {
                pay_status = PAY_STATUS_WAITING;
                vm.SetPayStatus(pay_status, "支付请求发送成功，等待支付结果。");
                
                // Polling starts only here; each later query is issued from payStatusFunc itself.
                payObj.getAlipayStatus(mShopId, mOrderId, payStatusFunc);
            }
            else
            {
                Console.WriteLine("服务器请求超时～！");

                pay_status = PAY_STATUS_ERROR;
                this.vm.SetPayStatus(this.pay_status, "支付请求发送失败，请检查网络。");
            }
        }

        protected override void payStatusFunc(string[] ret)
        {
            // ret[0] carries the HTTP outcome and ret[1] the Alipay trade status.
            if (ret[0].Equals(Consts.HTTP_ERROR))
            {
                Console.WriteLine("服务器请求超时～！");

                pay_status = PAY_STATUS_ERROR;
                this.vm.SetPayStatus(this.pay_status, "查询支付结果超时，请确认客户手机的支付状态。");
            }
            else
            {
                alipayStatus = ret[1];

                if (alipayStatus != null)
                {
                    // The status is looked up in three maps held on App; a status found in none of
                    // them, or a null one, stops polling with pay_status and the message left
                    // unchanged.
                    if (App.alipaySuccessStatusMap.ContainsKey(alipayStatus))
                    {
                        pay_status = PAY_STATUS_OK;
                        vm.SetPayStatus(pay_status, "支付成功。");
                    }
                    else if (App.alipayPayingStatusMap.ContainsKey(alipayStatus))
                    {
                        long currentTime = getCurrentTime();
                        // Example: started at 100, so endTime is 130; a paying status returned at
                        // 130 or later ends with a timeout error instead of another query.
                        if(currentTime >= endTime)
                        {
                            pay_status = PAY_STATUS_ERROR;
                            vm.SetPayStatus(pay_status, "查询支付结果超时，请确认客户手机的支付状态。");
                            return;
                        }

                        // The next query is issued at once with no wait in this method, so the
                        // polling rate follows the request round trip.
                        payObj.getAlipayStatus(mShopId, mOrderId, payStatusFunc);
                    }
                    else if (App.alipayErrorStatusMap.ContainsKey(alipayStatus))
                    {
                        var msg = App.alipayErrorStatusMap[alipayStatus];
                        // loopFlag is cleared only for error statuses; the success and timeout
                        // branches leave it as it is.
                        loopFlag = false;

                        pay_status = PAY_STATUS_ERROR;
                        vm.SetPayStatus(pay_status, "支付失败(" + msg + ")");
                        Console.WriteLine(msg);
                    }
                }
            }
        }

        private void preferentialPriceTextChange(object sender, TextChangedEventArgs e)
        {
            // An empty box means no discount, so the full price is due.
            if (string.IsNullOrEmpty(preferentialPrice.Text))
            {
                vm.preferentialPrice = 0;
                vm.ShouldPay = vm.PRICE;
            }
            else
            {
                try
                {
                    double pp = Double.Parse(preferentialPrice.Text);
                    // A discount outside the open range (0, PRICE) falls back to zero instead of
                    // being rejected; with PRICE 50, input 60 gives ShouldPay 50 and input 5 gives
                    // 45.
                    if (pp > 0 && pp < vm.PRICE)
                    {
                        vm.preferentialPrice = pp;
                    }
                    else
                    {
                        vm.preferentialPrice = 0;
                    }

                    vm.ShouldPay = vm.PRICE - vm.preferentialPrice;
                }
                catch (FormatException) { }
            }
            // The pole display is refreshed after every edit, including unparseable text, which
            // keeps the previous discount and amount due.
            PoleDisplayer.Display(vm.ShouldPay, PoleDisplayType.Total);
        }
        private void preferentialPrice_PreviewKeyDown(object sender, KeyEventArgs e)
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
                    // Marking top-row digit keys as handled stops them reaching the text box, so
                    // digits can only come from other keys such as the numeric keypad.
                    e.Handled = true;
                    break;
            }
        }
        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and hands the result back to the
            // ShowDialog caller.
            DialogResult = false;
        }
        private void ClickOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Uses the same open range as preferentialPriceTextChange but reports a bad value instead
        /// of zeroing it: empty text passes, while zero, a value at or above PRICE, or unparseable
        /// text fails.
        /// </summary>
        private bool checkPreferentialPrice()
        {
            try
            {
                if (string.IsNullOrEmpty(preferentialPrice.Text))
                {
                    return true;
                }
                else
                {
                    double pp = Double.Parse(preferentialPrice.Text);
                    if (pp > 0 && pp < vm.PRICE)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
