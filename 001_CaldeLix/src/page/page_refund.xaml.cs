/*
 * Runs the refund screen. A receipt scan or a call to Select chooses an order, its detail rows
 * load on a background task, and they are shown through the SettleVM model. The clerk can then
 * refund one row or the whole order. Keys arrive from the parent window's hook through
 * KeyHookProcFunc, which is registered in Page_Refund_Loaded. Select fills the header and the
 * print object, then Begin reads the rows off the UI thread and hands them to InitFunc through the
 * dispatcher. Refunds update the model at once, then write to the database and start an upload on
 * separate tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using CaldeLix.bean.db;
using CaldeLix.bean.request;
using CaldeLix.dao;
using CaldeLix.modelv;
using CaldeLix.printer;
using CaldeLix.ui;
using CaldeLix.utils;

namespace CaldeLix.page
{
    /// <summary>
    /// 退款画面
    /// </summary>
    public partial class Page_Refund : Page
    {
        /// <summary>
        /// These delegate types let background tasks hand work to the UI thread through
        /// Dispatcher.Invoke. DelInitFunc carries the detail rows read in Begin.
        /// </summary>
        public delegate void DelInitFunc(List<tbl_OrderDetailInfo> list);
        /// <summary>
        /// Signature of RefundFunc, which is queued after a single-row refund has been written.
        /// </summary>
        public delegate void DelRefundFunc(string orderId, string orderDetailId, double backCount);
        public delegate void DelRefundAllFunc();
        public delegate void DelUpLinkFunc(String[] obj);

        /// <summary>
        /// Shop id read in Page_Refund_Loaded. It is prefixed to a scanned code to form the order
        /// id, and it is used for shop lookups and the upload.
        /// </summary>
        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";

        /// <summary>
        /// Window whose hook feeds KeyHookProcFunc and whose DoEsc handles Esc. It must be set
        /// before the page loads, because Page_Refund_Loaded and DoEsc dereference it.
        /// </summary>
        private Window_LikeMain _parentWin;

        public Window_LikeMain ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// isFirst makes the first key use the current time as its previous time, so the first gap
        /// measured is about zero.
        /// </summary>
        protected bool isFirst = true;
        /// <summary>
        /// Time of the last key seen by KeyHookProcFunc, updated after every call. Gaps against it
        /// separate scanner bursts from typing.
        /// </summary>
        protected DateTime lastDateTime;
        /// <summary>
        /// Characters of the code being scanned, collected until Enter.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Header and rows of the current order in the form the ticket printer uses. It is also
        /// what IsEmptyOrder checks.
        /// </summary>
        private OrderInfoPrint orderInfo = new OrderInfoPrint();

        /// <summary>
        /// Holds the same row objects as ORDER_DETAIL_INFO, in a plain list that
        /// orderInfo.OrderItems points at.
        /// </summary>
        private List<OrderDetailInfo> _orderDetailInfoList = new List<OrderDetailInfo>();

        /// <summary>
        /// Bound collection the list shows. Refunds change backQuantity on its items in place.
        /// </summary>
        private ObservableCollection<OrderDetailInfo> _orderDetailInfo = new ObservableCollection<OrderDetailInfo>();

        public ObservableCollection<OrderDetailInfo> ORDER_DETAIL_INFO
        {
            get { return _orderDetailInfo; }
            set { _orderDetailInfo = value; }
        }

        /// <summary>
        /// Header row of the order chosen by Select. InitFunc and updateSummy read its totals, so
        /// Select must run first.
        /// </summary>
        private tbl_OrderInfo curOrderInfo;

        public Page_Refund()
        {
            InitializeComponent();
            // Hook registration and reading of the shop and user values happen in
            // Page_Refund_Loaded, each time the page is loaded.
            Loaded += Page_Refund_Loaded;
        }
        //
        // 摘要:
        //     按键回调函数.
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            if (isFirst) {
                lastDateTime = DateTime.Now;
                isFirst = false;
            }

            // nCode values are Windows virtual-key codes: 13 Enter, 27 Esc, 48-57 digits, 65-90
            // letters, 38 Up, 40 Down.
            switch (nCode) {
                case 13: {
                        DateTime now = DateTime.Now;

                        string scanCode = sb.ToString();

                        Console.Out.WriteLine("Page_Refund Scaner: [" + scanCode + "]");
                        // The buffer is taken and cleared on every Enter, so a rejected scan does
                        // not carry into the next one.
                        sb.Clear();

                        if (scanCode.Length > 0) {
                            TimeSpan ts = now.Subtract(lastDateTime);
                            // Enter ends a scan only if it follows the last character within
                            // SCAN_INTERVAL_MSC. If it comes later, the code is dropped and
                            // nothing is looked up.
                            if (ts.TotalMilliseconds <= Consts.SCAN_INTERVAL_MSC) {
                                using (var db = new likedbEntities()) {
                                    // The receipt barcode is the order number without the shop id
                                    // (EscCommand.PrintTicket); only orders the history lists show
                                    // can be chosen.
                                    string orderId = mShopId + scanCode;
                                    tbl_OrderInfo scanned = db.tbl_OrderInfo.FirstOrDefault(c => c.orderId == orderId
                                        && (c.orderStatus == "01" || c.orderStatus == "04") && c.delFlg == "0");
                                    // FirstOrDefault gives null for an unknown or deleted order or
                                    // one in another status, and the scan is then ignored.
                                    if (scanned != null) {
                                        Select(scanned);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case 27:
                    DoEsc();
                    break;
                case 48:
                case 49:
                case 50:
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                case 56:
                case 57:
                // Letters: the receipt barcode holds the clerk id (U00001).
                case >= 65 and <= 90: {
                        DateTime now = DateTime.Now;
                        TimeSpan ts = now.Subtract(lastDateTime);

                        // A gap longer than SCAN_ONE_INTERVAL_MSC since the previous key starts a
                        // new code. Keys typed earlier are dropped rather than prefixed to the
                        // scan.
                        if (ts.TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC) {
                            sb.Clear();
                        }
                        sb.Append(Utils.getInputCode(nCode));
                    }
                    break;

                // The main window passes Up and Down on both key-down and key-up; one press moves
                // one row.
                case 38:
                    if (nAction == Window_LikeMain.WM_KEYDOWN) {
                        DoUp();
                    }
                    break;

                case 40:
                    if (nAction == Window_LikeMain.WM_KEYDOWN) {
                        DoDown();
                    }
                    break;
            }

            // Updated for every key, including Esc and the arrows, so any key resets the timing
            // for the next scan character.
            lastDateTime = DateTime.Now;
            return 0;
        }

        //
        // 摘要:
        //     Esc按键实现
        public void DoEsc()
        {
            // Esc is handed entirely to the parent window.
            ParentWindow.DoEsc();
        }

        private void Page_Refund_Loaded(object sender, RoutedEventArgs e)
        {
            ((Page_Refund_History)this.Page_Refund_History.Content).ParentWindow = this;

            // From here on the parent's key hook calls into this page.
            ParentWindow.keyHookProc = KeyHookProcFunc;

            // The shop id comes from local values, and the user id and name from temporary values.
            // All three are read again on every load.
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            mUserId = Utils.GetTmpVal("USER_ID");
            Utils.ShowDebug("mUserId:" + mUserId);
            mUserNm = Utils.GetTmpVal("USER_NM");
            Utils.ShowDebug("mUserNm:" + mUserNm);

            // Focus goes to the detail list so arrow handling starts there.
            orderList.Focus();
        }

        //
        // 摘要:
        //     弹出退款明细窗口
        public void Select(tbl_OrderInfo orderInfo)
        {
            // Stored first because InitFunc, which runs later on the UI thread, reads this
            // header's totals.
            curOrderInfo = orderInfo;

            ((SettleVM)DataContext).model.ORDER_ID = orderInfo.orderId;

            ((SettleVM)DataContext).model.ORDER_TIME = orderInfo.orderTime.ToString("yyyy年MM月dd HH:mm");
            ((SettleVM)DataContext).model.CLERK_ID = orderInfo.clerkId;
            // Payment code 01, 02 or 03 sets both the shown name and the print mode. Any other
            // code leaves both as they were for the previous order.
            if (orderInfo.paymentMode == "01") {
                ((SettleVM)DataContext).model.PAYMENT_MODE = "现金";
                this.orderInfo.PayMode = Consts.SET_PAY_WAY.CASH_PAY;
            }
            else if (orderInfo.paymentMode == "02") {
                ((SettleVM)DataContext).model.PAYMENT_MODE = "支付宝";
                this.orderInfo.PayMode = Consts.SET_PAY_WAY.ALI_PAY;
            }
            else if (orderInfo.paymentMode == "03") {
                ((SettleVM)DataContext).model.PAYMENT_MODE = "微信";
                this.orderInfo.PayMode = Consts.SET_PAY_WAY.WEINXIN_PAY;
            }

            // The print object takes its number, time and clerk from the model values just set, so
            // its time is the formatted string.
            this.orderInfo.OrderNo = ((SettleVM)DataContext).model.ORDER_ID;
            this.orderInfo.OrderCreateTime = ((SettleVM)DataContext).model.ORDER_TIME;
            this.orderInfo.Crashier = ((SettleVM)DataContext).model.CLERK_ID;
            this.orderInfo.oddChange = orderInfo.oddChange;
            this.orderInfo.cashReceipt = orderInfo.cashReceipt;
            this.orderInfo.PreferentialPrice = orderInfo.preferentialPrice;

            // The detail read runs on a thread-pool task so the database call does not hold the UI
            // thread. Select returns before the rows appear.
            Task task = new Task(() => {
                Begin(orderInfo.orderId);
            });
            task.Start();
        }

        //
        // 摘要:
        //     开启线程读取对应订单ID的情报，并显示
        private void Begin(string orderId)
        {
            // Runs on the task started in Select. Invoke blocks this task until InitFunc has run
            // on the UI thread.
            List<tbl_OrderDetailInfo> list = caldeLixDao.GetOrderDetailInfoList(orderId);
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                new DelInitFunc(InitFunc), list);
        }

        //
        // 摘要:
        //     初始化退款明细显示。 设置退款按钮的文与可用性
        public void InitFunc(List<tbl_OrderDetailInfo> list)
        {
            // Pointing the print object at _orderDetailInfoList before clearing it works because
            // the same list object is refilled below.
            orderInfo.OrderItems = _orderDetailInfoList;
            ORDER_DETAIL_INFO.Clear();
            _orderDetailInfoList.Clear();
            // clearSummy and the per-row two-argument updateSummy build COUNT and COUNT_PRICE. The
            // four-argument updateSummy at the end replaces them whenever list is not null.
            clearSummy();

            // With a null list the rows stay empty and only COUNT and COUNT_PRICE are reset.
            if (list != null) {
                double tmpTotalCountBack = 0d;
                double tmpTotalPriceBack = 0d;
                double tmpTotalCount = 0d;
                double tmpTotalPrice = 0d;

                foreach (tbl_OrderDetailInfo item in list) {
                    OrderDetailInfo od = new OrderDetailInfo();
                    od.goodsSellPrice = item.goodsSellPrice;
                    od.discountPrice = item.discountPrice;
                    od.goodsQuantity = item.goodsQuantity;
                    od.orderDetailId = item.orderDetailId;
                    od.orderId = item.orderId;
                    od.goodsId = item.goodsId;
                    od.goodsBarCode = item.goodsBarCode;
                    od.goodsName = item.goodsName;
                    od.goodsUnit = item.goodsUnit;
                    od.goodsBid = item.goodsBid;
                    // backQuantity is nullable on the database row. .Value needs it to be set, or
                    // Nullable throws InvalidOperationException.
                    od.backQuantity = item.backQuantity.Value;
                    od.returnRefundFlg = item.returnRefundFlg;
                    od.delFlg = item.delFlg;

                    updateSummy(od.goodsSellPrice, od.goodsQuantity);
                    ORDER_DETAIL_INFO.Add(od);
                    // The remaining count is quantity minus what was already refunded. For
                    // example, quantity 3 with 1 back adds 2 here and 1 to the back count.
                    tmpTotalCount += (od.goodsQuantity - od.backQuantity);
                    tmpTotalCountBack += od.backQuantity;

                    _orderDetailInfoList.Add(od);

                    // A positive discountPrice replaces the sell price in both sums. For example,
                    // sell 10, discount 8, quantity 3 and back 1 give a back price of 8 and a
                    // remaining price of 16.
                    if (od.discountPrice > 0) {
                        tmpTotalPriceBack += od.backQuantity * od.discountPrice;
                        tmpTotalPrice += (od.goodsQuantity - od.backQuantity) * od.discountPrice;
                    }
                    else {
                        tmpTotalPriceBack += od.backQuantity * od.goodsSellPrice;
                        tmpTotalPrice += (od.goodsQuantity - od.backQuantity) * od.goodsSellPrice;
                    }
                }

                ((SettleVM)DataContext).model.TOTAL_COUNT = tmpTotalCount + tmpTotalCountBack;
                // The paid total is the discounted total when it is above zero, else the sale
                // amount, less preferentialPrice. For example, 24 discounted and 4 preferential
                // show 20, while the print TotalPrice stays 24.
                if (curOrderInfo.discountedTotalPrice > 0) {
                    ((SettleVM)DataContext).model.TOTAL_PRICE = curOrderInfo.discountedTotalPrice - curOrderInfo.preferentialPrice;
                    orderInfo.TotalPrice = curOrderInfo.discountedTotalPrice;
                }
                else {
                    ((SettleVM)DataContext).model.TOTAL_PRICE = curOrderInfo.saleAmount - curOrderInfo.preferentialPrice;
                    orderInfo.TotalPrice = curOrderInfo.saleAmount;
                }
                orderInfo.PreferentialPrice = curOrderInfo.preferentialPrice;
                tmpTotalPrice = tmpTotalPrice - curOrderInfo.preferentialPrice;
                // The preferential amount is shown only when it is positive.
                if (curOrderInfo.preferentialPrice > 0) {
                    ((SettleVM)DataContext).model.PREFERENTIAL_PRICE = curOrderInfo.preferentialPrice;
                    ((SettleVM)DataContext).model.PREFERENTIAL_PRICE_VISIBILITY = Visibility.Visible;
                }
                else {
                    ((SettleVM)DataContext).model.PREFERENTIAL_PRICE = 0;
                    ((SettleVM)DataContext).model.PREFERENTIAL_PRICE_VISIBILITY = Visibility.Collapsed;
                }
                // The arguments go in this order: back count, back price, remaining count,
                // remaining price.
                updateSummy(tmpTotalCountBack, tmpTotalPriceBack, tmpTotalCount, tmpTotalPrice);
            }
        }

        //
        // 摘要:
        //     点击退款按钮回调滑鼠左键按下.
        //
        // 参数:
        //   sender:
        //
        //   e:
        private void btnRefund_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no row is selected.
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
            if (orderDetailInfo != null) {
                StepRefundDetail(orderDetailInfo);
            }
        }

        private void StepRefundDetail(OrderDetailInfo orderDetailInfo)
        {
            RefundWindow bakForm = new RefundWindow(orderDetailInfo);
            if (bakForm.ShowDialog() != true) {
                return;
            }

            // _backQuantity is the amount chosen in the dialog for this refund. It is added to the
            // row's running backQuantity, so the value written later is cumulative. For example,
            // quantity 3 with 1 already back becomes 2 after refunding 1. The counts and prices
            // below shift by this amount times GetSellPrice().
            double backCount = bakForm._backQuantity;
            orderDetailInfo.backQuantity += backCount;

            ((SettleVM)DataContext).model.COUNT -= backCount;
            ((SettleVM)DataContext).model.COUNT_BACK += backCount;

            ((SettleVM)DataContext).model.COUNT_PRICE -= backCount * orderDetailInfo.GetSellPrice();
            ((SettleVM)DataContext).model.COUNT_BACK_PRICE += backCount * orderDetailInfo.GetSellPrice();

            // Visibility follows the new counts. With nothing left, the summary hides and
            // refund-all is disabled, and the back summary shows once anything is refunded.
            if (((SettleVM)DataContext).model.COUNT > 0) {
                ((SettleVM)DataContext).model.SUM_VISIBILITY = Visibility.Visible;
                ((SettleVM)DataContext).model.REFUND_ALL_BTN_ENABLE = true;
            }
            else {
                ((SettleVM)DataContext).model.SUM_VISIBILITY = Visibility.Collapsed;
                ((SettleVM)DataContext).model.REFUND_ALL_BTN_ENABLE = false;
            }

            if (((SettleVM)DataContext).model.COUNT_BACK > 0) {
                ((SettleVM)DataContext).model.SUM_BACK_VISIBILITY = Visibility.Visible;
            }
            else {
                ((SettleVM)DataContext).model.SUM_BACK_VISIBILITY = Visibility.Collapsed;
            }

            // Reads the order's whole refunded amount so far, not just this refund, on the UI
            // thread before the task starts. RefundOrderInfo therefore gets the running total, and
            // the background thread never reads the model. For example, 10 already back plus one
            // item at 5 passes 15.
            double totalBackPrice = ((SettleVM)DataContext).model.COUNT_BACK_PRICE;
            // RefundTask writes the header with that running total and the detail row with the
            // row's cumulative back quantity. It then starts the upload on another task and
            // invokes the empty RefundFunc on the UI thread.
            Task task = new Task(() => {
                RefundTask(orderDetailInfo.orderId, orderDetailInfo.orderDetailId, totalBackPrice, orderDetailInfo.backQuantity);
            });
            task.Start();
        }

        /// <summary>
        /// Sets every summary field from totals. TOTAL_PRICE comes from the order header as in
        /// InitFunc, COUNT_PRICE is that total minus backPrice, and COUNT is leftCount.
        /// curOrderInfo must be set.
        /// </summary>
        private void updateSummy(double backCount, double backPrice, double leftCount, double leftPrice)
        {
            if (curOrderInfo.discountedTotalPrice > 0) {
                ((SettleVM)DataContext).model.TOTAL_PRICE = curOrderInfo.discountedTotalPrice - curOrderInfo.preferentialPrice;
            }
            else {
                ((SettleVM)DataContext).model.TOTAL_PRICE = curOrderInfo.saleAmount - curOrderInfo.preferentialPrice;
            }
            ((SettleVM)DataContext).model.TOTAL_COUNT = leftCount + backCount;
            ((SettleVM)DataContext).model.COUNT_BACK = backCount;
            ((SettleVM)DataContext).model.COUNT_BACK_PRICE = backPrice;
            ((SettleVM)DataContext).model.COUNT_PRICE = ((SettleVM)DataContext).model.TOTAL_PRICE - backPrice;
            ((SettleVM)DataContext).model.COUNT = leftCount;

            // Same visibility rules as in StepRefundDetail.
            if (((SettleVM)DataContext).model.COUNT > 0) {
                ((SettleVM)DataContext).model.SUM_VISIBILITY = Visibility.Visible;
                ((SettleVM)DataContext).model.REFUND_ALL_BTN_ENABLE = true;
            }
            else {
                ((SettleVM)DataContext).model.SUM_VISIBILITY = Visibility.Collapsed;
                ((SettleVM)DataContext).model.REFUND_ALL_BTN_ENABLE = false;
            }

            if (((SettleVM)DataContext).model.COUNT_BACK > 0) {
                ((SettleVM)DataContext).model.SUM_BACK_VISIBILITY = Visibility.Visible;
            }
            else {
                ((SettleVM)DataContext).model.SUM_BACK_VISIBILITY = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Adds flag items at price each to the running COUNT and COUNT_PRICE. InitFunc passes the
        /// row's sell price and quantity.
        /// </summary>
        private void updateSummy(double price, double flag)
        {
            ((SettleVM)DataContext).model.COUNT += flag;
            ((SettleVM)DataContext).model.COUNT_PRICE += (price * flag);
        }

        /// <summary>
        /// Resets only the running count and price. Other summary fields keep their values until
        /// updateSummy runs.
        /// </summary>
        private void clearSummy()
        {
            ((SettleVM)DataContext).model.COUNT = 0;
            ((SettleVM)DataContext).model.COUNT_PRICE = 0;
        }

        //
        // 摘要:
        //     退款. insert数据
        //
        // 参数:
        //   orderId:
        //     订单ID
        //
        //   orderDetailId:
        //     订单明细ID
        //
        //   totalBackPrice:
        //     退款总金额
        //
        //   backCount:
        //     退货数
        private void RefundTask(string orderId, string orderDetailId, double totalBackPrice, double backCount)
        {
            // 订单表
            caldeLixDao.RefundOrderInfo(orderId, totalBackPrice);
            // 订单明细
            caldeLixDao.RefundOrderInfoDetail(orderDetailId, backCount);

            // 退款实时上传
            _Uplink();

            // 在主线程中进行画面更新
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                new DelRefundFunc(RefundFunc), orderId, orderDetailId, backCount);
        }

        // 
        // 摘要:
        //     退款. 完成时处理。 暂无其他处理
        //
        // 参数:
        //   orderId:
        //
        //   orderDetailId:
        //
        //   backCount:
        public void RefundFunc(string orderId, string orderDetailId, double backCount)
        {
        }
        #region 退款实时上传

        /// <summary>
        /// 退款实时上传.
        /// </summary>
        private void _Uplink()
        {
            // The upload runs on its own task, so the refund task continues without waiting for
            // it.
            Task task = new Task(() => {
                UpLinkTask();
            });
            task.Start();
        }

        /// <summary>
        /// NOTE: 在线程中调用.
        /// </summary>
        private void UpLinkTask()
        {
            UploadShopInfoReq request = new UploadShopInfoReq();
            // GetShopInfo fills the request from the shop's stored data. The shop id and the
            // tablet serial from local values are then set on it.
            caldeLixDao.GetShopInfo(request, mShopId);
            request.shopId = mShopId;
            request.tabletSerialnNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            Uplink uplink = new Uplink();
            // doUpLink reports through UpLinkFunc, which its note says runs on a worker thread.
            uplink.doUpLink(request, UpLinkFunc);
        }

        /// <summary>
        /// NOTE: 在线程中调用.
        /// </summary>
        public void UpLinkFunc(String[] obj)
        {
            // obj[0] holds the result code. Only a match with Consts.HTTP_OK records the upload
            // time, so a failed upload leaves the last sync time unchanged.
            if (Consts.HTTP_OK == obj[0]) {
                // The time is stored as text of the number from Utils.ConvertDateTimeToInt.
                Utils.SetLocalVal("LAST_UPLOAD_SYN_TIME", Utils.ConvertDateTimeToInt(DateTime.Now).ToString());
            }
        }
        #endregion 退款实时上传

        //
        // 摘要:
        //     退款按钮点击.
        //
        // 参数:
        //   sender:
        //
        //   e:
        private void ClickRefundAll(object sender, RoutedEventArgs e)
        {
            RefundAllConfirm();
        }

        //
        // 摘要:
        //     退款询问
        private void RefundAllConfirm()
        {
            // An order with no loaded rows is skipped before any dialog is shown.
            if (IsEmptyOrder()) {
                return;
            }

            ConfirmDialogWindow bakForm = new ConfirmDialogWindow("确定全部退款吗");
            bakForm.Owner = this.ParentWindow;
            if (bakForm.ShowDialog() != true) {
                return;
            }

            double tmpTotalCount = 0;
            double tmpTotalPriceBack = 0;
            double tmpTotalCountBack = 0;
            double tmpTotalPrice = 0;

            // Every row is marked fully returned in memory, and tmpTotalCount gathers the sum of
            // all quantities.
            foreach (var item in ORDER_DETAIL_INFO) {
                item.backQuantity = item.goodsQuantity;
                tmpTotalCountBack += 0;
                tmpTotalCount += item.goodsQuantity;
                tmpTotalPrice += 0;
            }
            // All that was paid goes back: the shown total, net of line discounts and the
            // preferential amount.
            tmpTotalPriceBack = ((SettleVM)DataContext).model.TOTAL_PRICE;

            // tmpTotalCount goes in the back-count position and the two zeros in the remaining
            // positions, so all quantity counts as refunded. For example, rows of 3 and 2 give
            // COUNT_BACK 5, COUNT 0 and COUNT_PRICE 0, and refund-all is disabled.
            updateSummy(tmpTotalCount, tmpTotalPriceBack, tmpTotalCountBack, tmpTotalPrice);
            // The back price is copied into a local before the task, so RefundALLTask gets the
            // value computed here.
            Task task = new Task(() => {
                RefundALLTask(tmpTotalPriceBack);
            });
            task.Start();
        }

        //
        // 摘要:
        //     全部退款. 处理
        private void RefundALLTask(double totalBackPrice)
        {
            // 订单表
            caldeLixDao.RefundOrderInfo(curOrderInfo.orderId, totalBackPrice);
            // 订单明细
            foreach (var item in ORDER_DETAIL_INFO) {
                // Each row is written with its full goodsQuantity as the back quantity, whatever
                // was refunded before. The header gets the total passed in, followed by the upload
                // and an Invoke of the empty RefundAllFunc.
                caldeLixDao.RefundOrderInfoDetail(item.orderDetailId, item.goodsQuantity);
            }
            // 退款实时上传
            _Uplink();

            // 在主线程中进行画面更新
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelRefundAllFunc(RefundAllFunc));
        }

        //
        // 摘要:
        //     全部退款后的画面更新处理.
        public void RefundAllFunc()
        {
        }

        //
        // 摘要:
        //     处理上下按键.
        private void DoUp()
        {
            // Arrow handling first moves focus to the list.
            if (!orderList.IsFocused) {
                orderList.Focus();
            }

            if (ORDER_DETAIL_INFO.Count > 0) {
                // With no selection, the first press selects row 0 and stops, for both Up and
                // Down.
                if (orderList.SelectedIndex == -1) {
                    orderList.SelectedIndex = 0;
                    return;
                }

                // At the top row Up does nothing, so the selection does not wrap.
                if (orderList.SelectedIndex - 1 > -1) {
                    orderList.SelectedIndex = orderList.SelectedIndex - 1;
                }
            }
        }

        // 
        // 摘要:
        //     处理上下按键.
        private void DoDown()
        {
            if (!orderList.IsFocused) {
                orderList.Focus();
            }

            if (ORDER_DETAIL_INFO.Count > 0) {
                if (orderList.SelectedIndex == -1) {
                    orderList.SelectedIndex = 0;
                    return;
                }

                // Down stops at the last row. For example, with 3 rows and index 2 selected, it
                // stays at 2.
                if (orderList.SelectedIndex + 1 < ORDER_DETAIL_INFO.Count) {
                    orderList.SelectedIndex = orderList.SelectedIndex + 1;
                }
            }
        }

        //
        // 摘要:
        //     判断当前情报是否为空的订单.
        //
        // 返回结果:
        //     空的返回 true
        private bool IsEmptyOrder()
        {
            // Checks the print object's item list, which InitFunc points at _orderDetailInfoList.
            // Returns true when that list is null or empty.
            if (orderInfo.getOrderItems() == null || orderInfo.getOrderItems().Count() == 0) {
                return true;
            }
            else {
                return false;
            }
        }

        //
        // 摘要:
        //     打印小票
        //
        // 参数:
        //   sender:
        //
        //   e:
        private void PrintTicket(object sender, RoutedEventArgs e)
        {
            if (IsEmptyOrder()) {
                return;
            }
            // Shop data is read fresh for each print. The ticket uses the print object filled by
            // Select and InitFunc, with the current backQuantity values of its rows.
            tbl_ShopInfo shopInfo = caldeLixDao.GetShopInfo(mShopId);
            EscCommand.PrintTicket(orderInfo, shopInfo, true);
        }

        private void orderList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key) {
                case Key.Down:
                    DoDown();
                    // Marking Down handled keeps the list from moving the selection itself on top
                    // of DoDown.
                    e.Handled = true;
                    break;

                default:
                    break;
            }
        }
    }
}
