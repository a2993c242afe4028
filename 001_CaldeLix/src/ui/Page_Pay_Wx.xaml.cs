/*
 * WeChat payment page for an order: the cashier may type a discount, then scanning the customer's
 * payment code calls startPay, which sends one trade request and, if the server answers SUCCESS,
 * polls the payment status until a known result or a 30-second deadline is reached. pay_status,
 * endTime and the PayWindow container are shared across these callbacks; the container's ready
 * flag is turned off while a request is in flight and on again after each failure so the cashier
 * can retry. Init must be called before the page loads, since it supplies the price, the parent
 * order page and the container.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CaldeLix.modelv;
using CaldeLix.dao;
using CaldeLix.parent;
using CaldeLix.page.settle;
using CaldeLix.utils;
using System.Windows.Interop;
using Keys = System.Windows.Input.Key;

namespace CaldeLix.ui
{
    /// <summary>
    /// Page_Pay_Wx.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Pay_Wx : PayBasePage
    {
        private double _return;
        public CashPayVM vm;
        private Page_OrderList pageParent;
        public String wxpayStatus;

        public Page_Pay_Wx()
        {
            InitializeComponent();
            // The view model comes from the DataContext set up by InitializeComponent, so this
            // cast must follow it.
            vm = (CashPayVM)this.DataContext;
            this.Loaded += CashPayWindow_Loaded;
        }

        /// <summary>
        /// Stores the price both as the original amount (PRICE) and as the amount still to pay, and
        /// copies shop and order ids from the parent order page; subjectId reuses the order id.
        /// </summary>
        public void Init(double price, Page_OrderList page, PayWindow container)
        {
            vm.PRICE = price;
            vm.ShouldPay = price;
            pageParent = page;
            this.shopId = pageParent._orderInfo.shopId;
            this.orderId = pageParent._orderInfo.orderId;
            this.subjectId = pageParent._orderInfo.orderId;

            // The base-class price is held in cents, for example 12.5 becomes 1250.
            this.price = price * 100;

            mContainer = container;
        }

		/// <summary>
		/// On load the page resets to the waiting-for-scan state and focuses the discount box, then
		/// applies the discount permission.
		/// </summary>
		private void CashPayWindow_Loaded (object sender, RoutedEventArgs e)
		{
			preferentialPrice.Focus ();
			pay_status = PAY_STATUS_NONE;
			vm.SetPayStatus (pay_status, "请扫描手机微信的支付码");

			DoPermission();
        }

		/// <summary>
		/// Called for a scan that does not pass as a payment code; focus goes back to the discount
		/// box so the next scan can be taken.
		/// </summary>
		protected override void errorPayScan (string payId)
		{
			preferentialPrice.Focus();
			pay_status = PAY_STATUS_ERROR;
			vm.SetPayStatus(pay_status, "支付码错误，请扫描手机微信的支付码");
        }

		//减价格的权限处理
		private void DoPermission()
		{
			// Without permission "015" the discount box is disabled, so the amount paid stays the
			// full price.
			if (!App.permissionManager.HasPermission("015"))
			{
				preferentialPrice.IsEnabled = false;
			}
		}

		protected override void startPay (string payId)
		{
			// Rejects the scan while the discount text is not a valid discount; nothing is sent
			// and the pay state is left unchanged.
			if (!this.checkPreferentialPrice()) {
				mContainer.ShowMessage ("减免金额不正确。", 1);
				return;
			}
			pay_status = PAY_STATUS_PAYING;
			// Blocks further pay attempts until payFunc or payStatusFunc re-enables them.
			mContainer.SetPayReady (false);
			vm.SetPayStatus (pay_status, "正在发起支付请求");
			
			long curTime = getCurrentTime ();
			// Deadline for the status polling in payStatusFunc, counted from when the trade
			// request is sent.
			endTime = curTime + 30;  // 30s
			// The amount is sent in whole cents: ShouldPay is rounded to two decimals and then
			// multiplied by 100, for example 12.3 gives 1230.
			Wxpay.wxpayTradePay (shopId, orderId, payId, orderId, (int)Math.Round(Math.Round(vm.ShouldPay, 2) * 100), Utils.GetLocalVal("TABLET_SERIALN_NUMBER"), 
			                     new DelePayFunc (payFunc));
		}

        /// <summary>
        /// Handles the trade request reply in obj[0]; an empty reply and any text other than
        /// SUCCESS (bare or in quotes) both show the network error and re-enable paying.
        /// </summary>
        protected override void payFunc(String[] obj)
        {
            string payObj = obj[0];
            if (null == payObj || "".Equals(payObj))
            {
                Console.WriteLine("服务器请求超时～！");
                pay_status = PAY_STATUS_ERROR;
                vm.SetPayStatus(pay_status, "支付请求发送失败，请检查网络。");
                mContainer.SetPayReady (true);
            }
            else if ("SUCCESS".Equals(payObj) || "\"SUCCESS\"".Equals(payObj))
            {
                pay_status = PAY_STATUS_WAITING;
                vm.SetPayStatus(pay_status, "支付请求发送成功，等待支付结果。");
                // The trade was accepted, so the first status query is sent; its reply arrives in
                // payStatusFunc.
                Wxpay.getWxpayStatus(shopId, orderId, new DelePayStatusFunc(payStatusFunc));
            }
            else 
            {
                Console.WriteLine("服务器请求超时～！");
                pay_status = PAY_STATUS_ERROR;
                vm.SetPayStatus(pay_status, "支付请求发送失败，请检查网络。");
                mContainer.SetPayReady (true);
            }
        }

        /// <summary>
        /// ret[1] holds the status code, which is looked up in three maps on App: success ends the
        /// payment, paying re-queries until endTime, error shows the map's text. A status found in
        /// none of them changes nothing, so polling stops with the page left in the waiting state.
        /// </summary>
        protected override void payStatusFunc(String[] ret)
        {
            if (ret[0].Equals(Consts.HTTP_ERROR))
            {
                Console.WriteLine("服务器请求超时～！");
                pay_status = PAY_STATUS_ERROR;
                vm.SetPayStatus(pay_status, "查询支付结果超时，请确认客户手机的支付状态。");
                mContainer.SetPayReady (true);
            }
            else 
            {
                wxpayStatus = ret[1];
                if (null != wxpayStatus)
                {
                    if (App.wxpaySuccessStatusMap.ContainsKey(wxpayStatus))
                    {
                        pay_status = PAY_STATUS_OK;
                        // Marks the container finished and keeps paying disabled so the same order
                        // cannot be charged twice, then hands the discount to the order page.
                        mContainer.isPayFinish = true;
                        vm.SetPayStatus(pay_status, "支付成功。");
                        mContainer.SetPayReady (false);
                        pageParent.FinishWxPay(vm.preferentialPrice);
                    }
                    else if (App.wxpayPayingStatusMap.ContainsKey(wxpayStatus))
                    {
                        long curTime = getCurrentTime();
                        if (curTime >= endTime)
                        {
                            pay_status = PAY_STATUS_ERROR;
                            vm.SetPayStatus(pay_status, "查询支付结果超时，请确认客户手机的支付状态。");
                            mContainer.SetPayReady (true);
                        }
                        else
                        {
                            // Each reply triggers the next query, so polling runs as a chain of
                            // callbacks rather than a loop.
                            Wxpay.getWxpayStatus(shopId, orderId, new DelePayStatusFunc(payStatusFunc));
                        }
                    }
                    else if (App.wxpayErrorStatusMap.ContainsKey(wxpayStatus))
                    {
                        string errorMsg = App.wxpayErrorStatusMap[wxpayStatus];
                        loopFlag = false;
                        Console.WriteLine(errorMsg);
                        pay_status = PAY_STATUS_ERROR;
                        vm.SetPayStatus(pay_status, "支付失败(" + errorMsg + ")");
                        mContainer.SetPayReady (true);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the amount to pay from the discount text: PRICE 30 with discount 5 gives
        /// ShouldPay 25, while discount 40 gives -10 and shows the over-discount message. Text that
        /// IsDecimalSign rejects counts as a zero discount.
        /// </summary>
        private bool CheckMoney()
        {
            double _PreferentialPrice = 0L;
            
            if (!string.IsNullOrEmpty(this.preferentialPrice.Text))
            {
                if (Utils.IsDecimalSign(this.preferentialPrice.Text))
                {
                   _PreferentialPrice = double.Parse(this.preferentialPrice.Text);
                }
            }
            double tempCash = 0;

            vm.preferentialPrice = _PreferentialPrice;

            vm.ShouldPay = vm.PRICE - _PreferentialPrice;

            if (tempCash == 0)
            {
                tempCash = vm.ShouldPay;
                vm.CASH_RECEIPT = vm.ShouldPay;
            }
            else
            {
                vm.CASH_RECEIPT = tempCash;
            }
            if (vm.ShouldPay < 0)
            {
                ShowMoneyNotEnoughMSG("减免金额大于原应收金额");
                return false;
            }
            else if (vm.CASH_RECEIPT < vm.ShouldPay)
            {
                ShowMoneyNotEnoughMSG("收到的金额不足");
                return false;
            }
            else
            {
                HideMoneyNotEnoughMSG();
                return true;
            }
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
		/// The customer pole display is updated only when the discount passes CheckMoney.
		/// </summary>
		private void preferentialPriceTextChange(object sender, TextChangedEventArgs e)
		{
			if (CheckMoney())
			{
				PoleDisplayer.Display(vm.ShouldPay, PoleDisplayType.Total);
			}
		}

		/// <summary>
		/// Digit keys from the main keyboard row are marked handled here, so this event does not
		/// pass them to the discount box.
		/// </summary>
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
					e.Handled = true;
					break;
			}
		}

        //点击（取消）╳按钮事件
        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            mContainer.DoClose();
        }

        //点击（确定）√按钮事件
        private void ClickOK(object sender, RoutedEventArgs e)
        {
            mContainer.DoClose();
        }

        /// <summary>
        /// An empty box means no discount; otherwise the value must be above 0 and below the
        /// original price, so with PRICE 50 both 0 and 50 fail. Only a FormatException is caught
        /// here.
        /// </summary>
        private bool checkPreferentialPrice()
        {
            try
            {
                if (string.IsNullOrEmpty(this.preferentialPrice.Text))
                {
                    return true;
                } 
                else
                {
                    double _PreferentialPrice = double.Parse(this.preferentialPrice.Text);
                    if (_PreferentialPrice > 0 && _PreferentialPrice < vm.PRICE)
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

        private void ClickTicket(object sender, RoutedEventArgs e)
        {
            mContainer.PrintTicket();
        }
    }

}
