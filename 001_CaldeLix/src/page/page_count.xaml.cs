/*
 * Shows the shop's settlement statistics for a chosen day or month. On the first Loaded event, and
 * whenever the Day/Month buttons or the date picker are used, the page sends a GET to the
 * statistics endpoint through RestSharp. The async callback marshals the result onto the UI thread
 * into NetFunc, which copies or derives the figures into the CountVM model bound to the XAML. The
 * isRunning flag lets only one request be in flight: downloadInfo sets it and NetFunc clears it.
 * The page also registers a key hook on its parent window, whose only action is Esc.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using CaldeLix.bean;
using CaldeLix.bean.db;
using CaldeLix.ui;
using CaldeLix.utils;
using CaldeLix.modelv;
using System.Windows.Threading;
using ZXing;
using ZXing.Common;
using CaldeLix.page.settle;

using RestSharp;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace CaldeLix.page
{
    /// <summary>
    /// page_count.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Count : Page
    {
        /// <summary>
        /// Signature that Dispatcher.Invoke uses to call NetFunc with the deserialized response.
        /// </summary>
        public delegate void DeleNetFunc(SettlementInfo res);

        /// <summary>
        /// Each constant occupies a separate bit, so several can be OR-ed into one status value and
        /// tested with a mask.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 0x00_01; // 1
        public const int WIN_STATUS_PAGE_HANGUP = 0x00_02; // 2
        public const int WIN_STATUS_PAGE_PAY = 0x00_04; // 4
        public const int WIN_STATUS_DLG_PAY = 0x00_10; // 16

        int vOffset = 0;
        int hOffset = 0;
        int mPageCount = 0;
        int mTicketCount = 0;

        private String mShopId = "";
        private String mUserId = "";
        private String mUserNm = "";

        /// <summary>
        /// Obtained from the XAML DataContext in the constructor; every statistic shown is written
        /// through vm.model.
        /// </summary>
        public CountVM vm;
        private bool isAdd = false; //是否是增加新商品
        private bool isAddGoods = false;
        private GoodsInfo mCurGoodsInfo = null;
        private bool isFirst = true; //是否是第一次进来这个页面

        private KeyboardHook kh;//定义一个键盘钩子

        public SettlementInfo info = null;


        /// <summary>
        /// ParentWindow must be assigned before the page is loaded, because myDg_Loaded and the
        /// message calls dereference it without a null check.
        /// </summary>
        public Page_Count()
        {
            InitializeComponent();
            this.ShowsNavigationUI = false;

            // A cast failure throws InvalidCastException if the DataContext declared in XAML is
            // not a CountVM.
            vm = (CountVM)this.DataContext;

            // Searches the BrowseBack gestures for a bare Backspace key. If the last match were
            // left in place, pressing Backspace would navigate the frame back.
            KeyGesture FindGesture = null;
            foreach (var gesture in NavigationCommands.BrowseBack.InputGestures)
            {
                var keyGesture = gesture as KeyGesture;
                if (keyGesture != null && keyGesture.Key == Key.Back
                         && keyGesture.Modifiers == ModifierKeys.None)
                {
                    FindGesture = keyGesture;
                }
            }
            if (FindGesture != null)
            {
                // BrowseBack is a static command, so removing the gesture affects every page in
                // the application, not just this one.
                NavigationCommands.BrowseBack.InputGestures.Remove(FindGesture);
            }

            this.Loaded += new RoutedEventHandler(myDg_Loaded);
        }

        /// <summary>
        /// Receives key codes from the parent window's hook. Esc is forwarded to
        /// ParentWindow.DoEsc. The other listed codes return 0 without action, and any unlisted
        /// code returns -1.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            int ret = 0;

            switch (nCode)
            {
                case 27: // esc
                    ParentWindow.DoEsc();
                    break;

                case 13: // enter
                    break;
                case 16: // shift
                    break;
                case 37: // left
                    break;
                case 38: // up
                    break;
                case 39: // right
                    break;
                case 40: // down
                    break;
                case 45: // ins
                    break;
                case 46: // del
                    break;
                case 48: // 0
                    break;
                case 49: // 1
                    break;
                case 50: // 2
                    break;
                case 51: // 3
                    break;
                case 52: // 4
                    break;
                case 53: // 5
                    break;
                case 54: // 6
                    break;
                case 55: // 7
                    break;
                case 56: // 8
                    break;
                case 57: // 9
                    break;
                case 76: // L
                    break;
                case 80: // P
                    break;
                case 106: // *
                    break;
                case 107: // +
                    break;
                case 109: // Minus
                    break;
                case 114: // f3
                    break;
                case 115: // f4
                    break;
                case 116: // f5
                    break;
                case 117: // f6
                    break;
                case 118: // f7
                    break;
                case 119: // f8
                    break;
                case 120: // f9
                    break;
                case 121: // f10
                    break;
                case 122: // f11
                    break;
                case 123: // f12
                    break;
                default:
                    ret = -1;
                    break;
            }



            return ret;
        }

        /// <summary>
        /// Loaded can fire again each time the page is re-shown, so the hook is reassigned every
        /// time while the first-visit setup runs once.
        /// </summary>
        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            ParentWindow.keyHookProc = KeyHookProcFunc;

            // The first visit defaults to today and to day statistics, then requests them. The
            // date and type are set before downloadInfo because it reads start_date and end_date
            // from the model.
            if (isFirst)
            {
                vm.model.selectedDateTime = DateTime.Now;

                vm.model.countType = CountType.Day;
                isFirst = false;
                // Runs downloadInfo through LikeTask; the completion callback does nothing,
                // because the results arrive separately through NetFunc.
                LikeTask t = new LikeTask(() =>
                {
                    downloadInfo();
                    return 0;
                }, (ret) =>
                {
                    return;
                });
                t.Run();
            }

        }


        public Window_LikeMain ParentWindow
        {
            get
            {
                return _parentWin;
            }
            set
            {
                _parentWin = value;
            }
        }

        /// <summary>
        /// Dispatches on the button's Tag text. A Tag-less button would throw on
        /// btn.Tag.ToString().
        /// </summary>
        private void ClickCountType(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The day and month cases change countType and re-query only when no request is
            // pending. Otherwise they show a wait message and leave the type unchanged.
            switch (btn.Tag.ToString())
            {
                case "日":
                    {
                        if (!isRunning)
                        {
                            vm.model.countType = CountType.Day;
                            downloadInfo();
                        }
                        else
                        {
                            ParentWindow.ShowMessage("请稍候，正在请求中。", 1);
                        }
                    }
                    break;
                case "月":
                    {
                        if (!isRunning)
                        {
                            vm.model.countType = CountType.Month;
                            downloadInfo();
                        }
                        else
                        {
                            ParentWindow.ShowMessage("请稍候，正在请求中。", 1);
                        }
                    }
                    break;
                // Only opens the picker. The actual query happens in SelectDate once a date is
                // chosen.
                case "选择日期":
                    this.datePicker1.IsDropDownOpen = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens a modal settings dialog owned by the parent window. ShowDialog blocks until it
        /// closes. The two methods below follow the same pattern.
        /// </summary>
        public void ShowWeightSettingDlg()
        {
            new SettingPluWeightWindow() { Owner = ParentWindow }.ShowDialog();
        }

        public void ShowTicketSettingDlg()
        {
            new SettingTicketWindow() { Owner = ParentWindow }.ShowDialog();
        }

        public void ShowGuestDisPlaySettingDlg()
        {
            new SettingGuestDisPlayWindow() { Owner = ParentWindow }.ShowDialog();
        }

        /// <summary>
        /// Builds and fires the statistics request, and returns before the response arrives.
        /// </summary>
        private void downloadInfo()
        {
            // A second call while a response is pending returns silently. Callers on the UI thread
            // show their own wait message instead.
            if (isRunning)
            {
                return;
            }

            isRunning = true;

            // Reads the shop ID from local settings, not from mShopId. The value is placed into
            // the {shopid} path segment below.
            String SHOP_ID = Utils.GetLocalVal("SHOP_ID");

            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/statistics/getSettlementInfo/{shopid}", Method.GET);
            // Sent as query parameters of the GET. Their values come from the model's start and
            // end dates for the current selection.
            request.AddParameter("startDatetime", vm.model.start_date); // 收款日時From
            request.AddParameter("endDatetime", vm.model.end_date); // 収款日時To

            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");

            request.AddUrlSegment("shopid", SHOP_ID);

            // execute the request
            client.ExecuteAsync<SettlementInfo>(request, response =>
            {
                // Data is null when the request or deserialization fails. That null reaches
                // NetFunc, which reports a network error.
                SettlementInfo data = response.Data;
                // The callback runs off the UI thread, so the model update is marshaled to the
                // dispatcher. Invoke waits until NetFunc has finished.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleNetFunc(NetFunc), data);
            });

        }

        /// <summary>
        /// Runs on the UI thread. It first clears isRunning, so the buttons and picker can start
        /// the next request even when this one failed.
        /// </summary>
        public void NetFunc(SettlementInfo res)
        {
            isRunning = false;

            if (res == null)
            {
                ParentWindow.ShowMessage("查询失败，请检查网络连接。", 2);
                return;
            }

            // A returnCode of 0 copies the figures; any other code zeroes the view.
            if (res.returnCode == 0)
            {
                vm.model.returnCode = res.returnCode;
                vm.model.shopId = res.shopId;
                vm.model.settlementAmount = res.settlementAmount;
                // Shown clearing amount adds refunds back to the server value, e.g. 900 + 50 =
                // 950.
                vm.model.clearingAmount = res.clearingAmount + res.refundAmount;
                vm.model.settlAmountPer = res.settlAmountPer;
                vm.model.saleAmount = res.saleAmount;
                vm.model.saleAmountByCash = res.saleAmountByCash;
                vm.model.saleAmountByAlipay = res.saleAmountByAlipay;
                vm.model.saleAmountByWechatpay = res.saleAmountByWechatpay; ;
                vm.model.refundAmount = res.refundAmount;
                vm.model.estimatedPurchasePrice = res.estimatedPurchasePrice;
                vm.model.clearingPurchasePrice = res.clearingPurchasePrice;
                vm.model.estimatedProfit = res.estimatedProfit;
                vm.model.clearingProfit = res.clearingProfit;
                vm.model.profitRate = res.profitRate;
                vm.model.clearingProfitRate = res.clearingProfitRate;
                vm.model.estimatedProfitPer = res.estimatedProfitPer;
                vm.model.salesOrdersNum = res.salesOrdersNum;
                vm.model.salesNum = res.salesNum;
                vm.model.salesNumPer = res.salesNumPer;
                vm.model.orderAverageNum = res.orderAverageNum;
                vm.model.orderAverageNumPer = res.orderAverageNumPer;
                vm.model.orderAverageAmount = res.orderAverageAmount;
                vm.model.orderAverageAmountPer = res.orderAverageAmountPer;
                vm.model.deductionAmount = res.deductionAmount;
                vm.model.clearingAmountByCash = res.clearingAmountByCash;
                vm.model.clearingAmountByAlipay = res.clearingAmountByAlipay;
                vm.model.clearingAmountByWechatpay = res.clearingAmountByWechatpay;
                vm.model.oddChangeTotal = res.oddChangeTotal;
                vm.model.cashReceiptTotal = res.cashReceiptTotal;
                // Uses the server's clearingAmountByCash, so this line must run before that field
                // is overwritten below. The refund terms cancel, leaving receipt − change − cash
                // clearing. For example, 100 − 10 − (80 − 5) − 5 = 10.
                vm.model.noSmallChange = vm.model.cashReceiptTotal - vm.model.oddChangeTotal
                    - (vm.model.clearingAmountByCash - vm.model.refundAmount)
                    - (vm.model.refundAmount);

                // Each channel's deduction is sale minus clearing, e.g. cash 120 − 100 = 20. These
                // use res rather than the model, so the overwrite below does not affect them.
                vm.model.cash_deductionAmount = res.saleAmountByCash - res.clearingAmountByCash;
                vm.model.wx_deductionAmount = res.saleAmountByWechatpay - res.clearingAmountByWechatpay;
                vm.model.alipay_deductionAmount = res.saleAmountByAlipay - res.clearingAmountByAlipay;

                // 实际可用现金 = 实收现金 - 找零 - 退货
                vm.model.clearingAmountByCash = vm.model.cashReceiptTotal - vm.model.oddChangeTotal - vm.model.refundAmount;
                // 实收余额 = 实收现金 + 实收支付宝 + 実収微信
                vm.model.sjyye = vm.model.clearingAmountByCash + vm.model.clearingAmountByAlipay + vm.model.clearingAmountByWechatpay;
            }
            else
            {
                // Resets every figure to 0 so stale values from the previous query do not remain
                // on screen. deductionAmount is the exception and still takes the response's
                // value.
                vm.model.returnCode = 0;
                vm.model.shopId = 0;
                vm.model.settlementAmount = 0;
                vm.model.clearingAmount = 0;
                vm.model.settlAmountPer = 0;
                vm.model.saleAmount = 0;
                vm.model.saleAmountByCash = 0;
                vm.model.saleAmountByAlipay = 0;
                vm.model.saleAmountByWechatpay = 0; ;
                vm.model.refundAmount = 0;
                vm.model.estimatedPurchasePrice = 0;
                vm.model.clearingPurchasePrice = 0;
                vm.model.estimatedProfit = 0;
                vm.model.clearingProfit = 0;
                vm.model.profitRate = 0;
                vm.model.clearingProfitRate = 0;
                vm.model.estimatedProfitPer = 0;
                vm.model.salesOrdersNum = 0;
                vm.model.salesNum = 0;
                vm.model.salesNumPer = 0;
                vm.model.orderAverageNum = 0;
                vm.model.orderAverageNumPer = 0;
                vm.model.orderAverageAmount = 0;
                vm.model.orderAverageAmountPer = 0;
                vm.model.deductionAmount = res.deductionAmount;
                vm.model.clearingAmountByCash = 0;
                vm.model.clearingAmountByAlipay = 0;
                vm.model.clearingAmountByWechatpay = 0;
                vm.model.oddChangeTotal = 0;
                vm.model.cashReceiptTotal = 0;
                vm.model.noSmallChange = 0;

                vm.model.cash_deductionAmount = 0;
                vm.model.wx_deductionAmount = 0;
                vm.model.alipay_deductionAmount = 0;

                vm.model.sjyye = 0;
                ParentWindow.ShowMessage("没有找到统计信息。", 1);
            }


        }

        Window_LikeMain _parentWin = null;

        /// <summary>
        /// Single-request guard shared by downloadInfo, NetFunc, ClickCountType and SelectDate.
        /// </summary>
        bool isRunning = false;

        /// <summary>
        /// Fires on date picker selection changes. While a request is pending, the new date is
        /// shown in the picker but is not written to the model or queried.
        /// </summary>
        private void SelectDate(object sender, SelectionChangedEventArgs e)
        {
            if (!isRunning)
            {
                // A cleared selection is ignored, so the model keeps the previous date.
                if (datePicker1.SelectedDate == null)
                {
                    return;
                }
                DateTime dt = (DateTime)datePicker1.SelectedDate;
                vm.model.selectedDateTime = dt;
                downloadInfo();
            }
            else
            {
                ParentWindow.ShowMessage("请稍候，正在请求中。", 1);
            }
        }
    }

}
