/*
 * Takes a WeChat Pay payment for an order and lets the cashier enter a discount that lowers the
 * amount due. startPay checks the discount, sets a deadline and sends the trade request. payFunc
 * handles the reply and, on success, starts status polling. payStatusFunc then settles the result
 * or queries again until the deadline. The inherited pay_status and endTime fields carry progress
 * between these callbacks, and each change is pushed to the view model with a message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.modelv;
using CaldeLix.parent;
using CaldeLix.utils;

namespace CaldeLix.ui {
    public partial class WxPayWindow : PayBaseWindow {
        public CaldeLix.modelv.CashPayVM vm;

        private double _return;
        private double price;
        private string shopId="";
        private string orderId = "";
        private string subjectId="";
        public string wxpayStatus;

        public WxPayWindow(string shopId,string orderId,string subjectId, double price) {
            InitializeComponent();
            vm = new CashPayVM();
            vm = ((CashPayVM)DataContext);
            vm.PRICE = price;
            vm.ShouldPay = price;
            this.Loaded += new RoutedEventHandler(CashPayWindow_Loaded);
            this.shopId = shopId;
            this.orderId = orderId;
            this.subjectId = subjectId;
            // Stored in cents, so 12.5 becomes 1250.
            this.price = price * 100D;
        }

        void CashPayWindow_Loaded(object sender, RoutedEventArgs e) {
            preferentialPrice.Focus();
            
            // Starts idle, with a prompt to scan the customer's payment code.
            pay_status = PAY_STATUS_NONE;
            vm.SetPayStatus(pay_status,"请扫描手机微信的支付码");

        }

        protected override void startPay(String payId)
        {
            // Refuses to send anything while the discount text is neither empty nor strictly
            // between 0 and the price.
            if (!checkPreferentialPrice()) {
                ((Window_LikeMain)this.Owner).ShowMessage("减免金额不正确。", 1);
                return;
            }
            //准备发送支付请求
            pay_status = PAY_STATUS_PAYING;
            vm.SetPayStatus(pay_status,"正在发起支付请求");

            //发送支付请求

            //超时时间为30秒
            var cur_time = getCurrentTime();
            // This is the polling deadline, which payStatusFunc compares against while the status
            // is still paying.
            this.endTime = cur_time + 30L;

            Wxpay.wxpayTradePay(shopId,orderId, payId,orderId,
             (int)Math.Round(vm.ShouldPay * 100D), Utils.GetLocalVal("TABLET_SERIALN_NUMBER"),
             this.payFunc);
        }

    protected override void payFunc(string[] obj) {
            string res = obj[0];
            // A null or empty reply is treated as a network failure.
            if (res == null || "".Equals(res)) {
                Console.WriteLine("服务器请求超时～！");

               pay_status = PAY_STATUS_ERROR;
               vm.SetPayStatus(pay_status, "支付请求发送失败，请检查网络。");
                return;
            }

            // Accepts the reply either bare or wrapped in JSON quotes.
            if ("SUCCESS".Equals(res) || "\"SUCCESS\"".Equals(res)) //如果成功，则成功
            {
                pay_status = PAY_STATUS_WAITING;
                vm.SetPayStatus(pay_status,"支付请求发送成功，等待支付结果。");
                //开启监听支付状态变化
                Wxpay.getWxpayStatus(shopId, orderId, this.payStatusFunc);
            }else {
                Console.WriteLine("服务器请求超时～！");

                pay_status = PAY_STATUS_ERROR;
                vm.SetPayStatus(pay_status,"支付请求发送失败，请检查网络。");
            }
    }

        protected override void payStatusFunc(String[] ret) { 
          // A transport error ends polling and asks the cashier to check the customer's phone,
          // because the outcome is unknown.
          if(ret[0].Equals(Consts.HTTP_ERROR)){
              Console.WriteLine("服务器请求超时～！");

              pay_status = PAY_STATUS_ERROR;
              vm.SetPayStatus(pay_status,"查询支付结果超时，请确认客户手机的支付状态。");

            return;
          }
     
          // ret[1] holds the status code, which is classified by looking it up in the three App
          // status maps.
          wxpayStatus = ret[1];

            if (wxpayStatus != null) {
                //微信付款成功
                if (App.wxpaySuccessStatusMap.ContainsKey(wxpayStatus)) {
                    pay_status = PAY_STATUS_OK;
                    vm.SetPayStatus(pay_status,"支付成功。");

                } else if (App.wxpayPayingStatusMap.ContainsKey(wxpayStatus)) {
                    //微信付款中，进行下一次查询操作
                    var cur_time = getCurrentTime();
                    // Each still-paying reply issues another query. Polling stops only on success,
                    // an error status, an unmatched status or passing endTime.
                    if (cur_time >= endTime) { //超过时间，视为失败
                        pay_status = PAY_STATUS_ERROR;
                        vm.SetPayStatus(pay_status,"查询支付结果超时，请确认客户手机的支付状态。");
                        return;
                    }
                    Wxpay.getWxpayStatus(shopId, orderId, this.payStatusFunc);
                } else if (App.wxpayErrorStatusMap.ContainsKey(wxpayStatus)) {
                    //微信付款错误
                    string msg = App.wxpayErrorStatusMap[wxpayStatus];
                    this.loopFlag = false;
                    Console.WriteLine(msg);

                    pay_status = PAY_STATUS_ERROR;
                    vm.SetPayStatus(pay_status,"支付失败("+msg+")");

                }

            }


        }

        /// <summary>
        /// Recomputes the amount due on each edit. A value strictly between 0 and PRICE becomes the
        /// discount, and any other number means no discount. With PRICE 20, typing 5 gives
        /// ShouldPay 15, while 20 or 0 gives 20.
        /// </summary>
        private void preferentialPriceTextChange(object sender, TextChangedEventArgs e) {
            //1. 类型检查
            //2. 空值检查
            //3. 值检查，0~金额
            if (string.IsNullOrEmpty(preferentialPrice.Text)) {
                vm.preferentialPrice = 0d;
                vm.ShouldPay = vm.PRICE;
            } else {
                try {
                    // Unparsable text leaves the previous discount and amount due unchanged, but
                    // the pole display is still refreshed.
                    var v = double.Parse(preferentialPrice.Text);
                    if (v > 0 && v < vm.PRICE) {
                        vm.preferentialPrice = v;
                    } else {
                        vm.preferentialPrice = 0;
                    }
                    vm.ShouldPay = vm.PRICE - vm.preferentialPrice;
                } catch (FormatException) {

                }
            }
            PoleDisplayer.Display(vm.ShouldPay, PoleDisplayType.Total);
         }

        /// <summary>
        /// Swallows the top-row digit keys D0 to D9 so they never reach the text box. Every other
        /// key, numeric keypad included, passes through.
        /// </summary>
        private void preferentialPrice_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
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
                    e.Handled = true;
                    return;
                default:
                    return;
            }
        }

        private void ClickCancel(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }

        private void ClickOK(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
        }

        /// <summary>
        /// Unlike the text-change handler, which quietly falls back to no discount, this rejects an
        /// out-of-range or unparsable entry, so startPay stops.
        /// </summary>
        private bool checkPreferentialPrice() {
            try {

                if (string.IsNullOrEmpty(preferentialPrice.Text)) {
                    return true;
                }
                var v = double.Parse(preferentialPrice.Text);
                if (v > 0 && v < vm.PRICE) {
                    return true;
                }
                return false;
            } catch (FormatException) {
                return false;
            }
        }
    }
}
