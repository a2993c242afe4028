/*
 * Shows a store's goods twelve to a page in a WPF list and lets the clerk move through it and pick
 * an item. Pages are fetched from the DAO on a background task and handed back to the UI thread
 * with Dispatcher.Invoke, where they refill the bound collection and update the page counters.
 * Enter or a row double-click passes the selected item to the owning settle page's weight dialog,
 * and Esc is passed to that page too. Helper methods copy orders into the shared _orderInfo field,
 * write order fields into a SettleVM model, and save to the DAO on unawaited tasks. F7 sends a
 * fixed byte buffer to the printer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using CaldeLix.modelv;
using CaldeLix.printer;
using CaldeLix.utils;
using System.Threading.Tasks;
using System.Windows.Threading;
using CaldeLix.bean.db;
using CaldeLix.ui;
using CaldeLix.dao;


namespace CaldeLix.page.settle
{
    /// <summary>
    /// Page_Plu.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Plu : Page
    {
        /// <summary>
        /// The status values are distinct powers of two (1, 2, 4, 16), so any of them can be
        /// combined with bitwise OR into a single flag word.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 1;
        public const int WIN_STATUS_PAGE_HANGUP = 2;
        public const int WIN_STATUS_PAGE_PAY = 4;
        public const int WIN_STATUS_DLG_PAY = 16;

        /// <summary>
        /// These are filled once in the Loaded handler. The shop id scopes every goods query, the
        /// user id becomes the clerk of adapted OrderInfo orders, and the user name is what the
        /// order panel shows as clerk.
        /// </summary>
        private String mShopId = "";
        private String mUserId = "";
        private String mUserNm = "";

        /// <summary>
        /// 页码
        /// </summary>
        private int mPageNum = 1;
        /// <summary>
        /// 共几页
        /// </summary>
        private int mTotalPage;

        private bool isAdd = false;

        private StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Cached in the constructor from DataContext; SetPageNum writes the page counters through
        /// it.
        /// </summary>
        private SettlePluVM vm;

        private KeyboardHook kh;

        /// <summary>
        /// The owner must assign this before the clerk presses Enter, double-clicks a row or
        /// presses Esc, because ShowWeightDlg and DoEsc use it without a null check.
        /// </summary>
        public Page_Settle _page_settle;
        /// <summary>
        /// Used as owner of the modal dialogs, to show the empty-list message and to close via
        /// DialogResult.
        /// </summary>
        private Window_LikeMain _parentWin;
        /// <summary>
        /// 销售订单信息
        /// </summary>
        private tbl_OrderInfo _orderInfo;
        /// <summary>
        /// 订单详细ID
        /// </summary>
        private int orderDetailId;

        protected DateTime lastDateTime;
        protected bool isFirst = true;

        /// <summary>
        /// Standard Win32 message and virtual-key codes.
        /// </summary>
        public static int WM_KEYUP = 0x0101; //WM_KEYUP
        static readonly int WM_SYSKEYDOWN = 0x0104; //WM_SYSKEYDOWN
        static readonly int VK_F4 = 0x0073; //VK_F4

        System.Windows.Interop.HwndSourceHook hook = null;

        System.Windows.Interop.HwndSource source;
        private bool isLoaded = false;

        private Page_Back_Order PAGE_BACK_ORDER = null;
        private int lastSelectdIndex = -1;

        public void doSearchBarcode(String barcode)
        {
        }

        /// <summary>
        /// Needs a full-row DataGrid and an index within 0..Items.Count-1, otherwise it throws
        /// ArgumentException; with 5 items, index 5 throws. It clears any multi-selection, selects
        /// the item, gets its row container and then focuses the first cell.
        /// </summary>
        public void SelectRowByIndex(DataGrid dataGrid, int rowIndex)
        {
            if (!dataGrid.SelectionUnit.Equals(DataGridSelectionUnit.FullRow))
            {
                throw new ArgumentException("The SelectionUnit of the DataGrid must be set to FullRow.");
            }

            if (rowIndex < 0 || rowIndex > (dataGrid.Items.Count - 1))
            {
                throw new ArgumentException(string.Format("{0} is an invalid row index.", rowIndex));
            }

            dataGrid.SelectedItems.Clear();
            /* set the SelectedItem property */
            object item = dataGrid.Items[rowIndex];
            dataGrid.SelectedItem = item;

            // ContainerFromIndex returns null for a row that has been virtualized away, so the
            // grid scrolls to the item and asks again. If the row is still null, GetCell returns
            // null and no cell gets focus.
            DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            if (row == null)
            {
                dataGrid.ScrollIntoView(item);
                row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            }

            DataGridCell cell = GetCell(dataGrid, row, 0);
            if (cell != null)
            {
                cell.Focus();
            }
        }

        /// <summary>
        /// Returns null when the row is null or when no cells presenter can be found even after
        /// ApplyTemplate. Otherwise it returns the cell container for the column index, which may
        /// still be null if scrolling did not realize it.
        /// </summary>
        public static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    /* if the row has been virtualized away, call its ApplyTemplate() method
                     * to build its visual tree in order for the DataGridCellsPresenter
                     * and the DataGridCells to be created */
                    rowContainer.ApplyTemplate();
                    presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                if (presenter != null)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    if (cell == null)
                    {
                        /* bring the column into view
                         * in case it has been virtualized away */
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own descendants, and the
        /// first match is returned. Returns null when the subtree holds no T.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Only keywords of exactly 8 or 13 characters reach the barcode search; any other length,
        /// such as 12, is ignored without a message.
        /// </summary>
        private void searchBoxEnterProc(String keyword)
        {
            if (keyword.Length == 8 || keyword.Length == 13)
            {
                doSearchBarcode(keyword);
            }
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public Page_Plu()
        {
            this.InitializeComponent();
            ShowsNavigationUI = false;

            // A DataContext of any type other than SettlePluVM makes this cast throw, and the page
            // then fails during construction.
            vm = (SettlePluVM)DataContext;

            // Finds the Backspace-without-modifiers gesture of BrowseBack and removes it, so
            // Backspace does not navigate the frame back. BrowseBack is a static command, so the
            // change applies across the whole process.
            KeyGesture kgBack = null;
            foreach (var ig in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture kg = ig as KeyGesture;
                if (kg != null && kg.Key == Key.Back && kg.Modifiers == ModifierKeys.None)
                    kgBack = kg;
            }
            if (kgBack != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(kgBack);
            }
            // The list is loaded from Loaded rather than from the constructor, so the first page
            // is fetched only once the page is shown.
            Loaded += new RoutedEventHandler(myDg_Loaded);
        }

        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the page re-enters the visual tree; the flag keeps
            // the values from being read more than once and keeps the first page from loading
            // again.
            if (!isLoaded)
            {
                isLoaded = true;

                mShopId = Utils.GetLocalVal("SHOP_ID");
                Utils.ShowDebug("mShopId:" + mShopId);
                mUserId = Utils.GetTmpVal("USER_ID");
                Utils.ShowDebug("mUserId:" + mUserId);
                mUserNm = Utils.GetTmpVal("USER_NM");
                Utils.ShowDebug("mUserNm:" + mUserNm);
                // mPageNum is still 1 here, so this first load also computes mTotalPage. The load
                // is asynchronous, so mTotalPage stays 0 and next/last paging does nothing until
                // it completes.
                LoadPluList();
            }
        }

        public Window_LikeMain ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// Builds a fresh order for the shop and clerk, gets its id from the DAO and stamps it with
        /// the current time. It then refreshes the order panel and saves synchronously on the
        /// calling thread, unlike the task-based saves below.
        /// </summary>
        private void createNewOrderInfo(String shopId, String clerkId)
        {
            _orderInfo = new tbl_OrderInfo();
            _orderInfo.clerkId = clerkId;
            _orderInfo.shopId = shopId;
            _orderInfo.orderId = caldeLixDao.GetNextOrderId(shopId, clerkId);
            Utils.ShowDebug("_orderInfo.orderId " + _orderInfo.orderId);
            _orderInfo.orderTime = DateTime.Now;

            updateOrderInfoUI(_orderInfo);

            caldeLixDao.UpdateOrderInfo(_orderInfo);
        }

        public bool hasOrderInfo()
        {
            return false;
        }

        /// <summary>
        /// Changes the shared _orderInfo in place, then queues a background save of that object.
        /// </summary>
        private void UpdateOrderInfo(String goodsName, Double price)
        {

            _orderInfo.orderPicName = goodsName;
            _orderInfo.saleAmount = price;

            UpdateOrderInfoTask(_orderInfo);
        }

        private void UpdateOrderInfoTask(tbl_OrderInfo orderInfo)
        {
            // Started with Start and never awaited: the caller continues at once and sees no
            // exception raised by the DAO.
            Task t = new Task(() => { UpdateOrderInfoTaskFunc(orderInfo); });
            t.Start();
        }

        private void UpdateOrderInfoTaskFunc(tbl_OrderInfo orderInfo)
        {
            caldeLixDao.UpdateOrderInfo(orderInfo);
        }

        private void scanExisted(String barcode)
        {
        }

        private void scanNew(tbl_GoodsInfo goodsInfo)
        {
        }

        private void UpdateOrderDetailInfoTask(OrderDetailInfo orderDetail)
        {
            Task t = new Task(() => { UpdateOrderDetailInfoFunc(orderDetail); });
            t.Start();
        }

        private void UpdateOrderDetailInfoFunc(OrderDetailInfo orderDetail)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetail);
        }

        private void CloseMe(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 增加商品按钮事件
        /// </summary>
        private void ClickAddGoods(object sender, RoutedEventArgs e)
        {
            ShowSearchDlg();
        }

        private void ShowUiMsg(String msg)
        {
            // The WinForms message box runs on a background task, so it does not block the UI
            // thread, but it has no owner window.
            Task t = new Task(() => { ShowUiMsgTask(msg); });
            t.Start();
        }

        private void ShowUiMsgTask(String msg)
        {
            System.Windows.Forms.MessageBox.Show(msg);
        }

        private void LoadPluList()
        {
            Task t = new Task(() => { LoadPluListTask(); });
            t.Start();
        }

        /// <summary>
        /// Runs off the UI thread. The page count is recomputed only when page 1 is requested, as a
        /// ceiling division by 12: 25 goods give 2 + 1 = 3 pages, and 24 give 2 + 0 = 2.
        /// </summary>
        private void LoadPluListTask()
        {
            if (mPageNum == 1)
            {
                int goodsCount = caldeLixDao.GetPluListCount(mShopId);
                mTotalPage = (goodsCount / 12) + (goodsCount % 12 == 0 ? 0 : 1);
            }

            // The page size here must match the divisor of 12 above, or the page count and the
            // fetched pages disagree.
            List<tbl_GoodsInfo> _pluList = caldeLixDao.GetPluList(mShopId, 12, mPageNum);

            // Invoke is synchronous, so this worker waits until LoadPluListFunc has finished on
            // the UI thread.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new DelLoadPluListFunc(LoadPluListFunc), _pluList);
        }


        public delegate void DelLoadPluListFunc(List<tbl_GoodsInfo> _pluList);

        /// <summary>
        /// On a null or empty result it shows a message and returns, leaving the previous page and
        /// page counters on screen. Otherwise it refills the same bound ObservableCollection in
        /// place, selects the first row, scrolls to it and publishes the page numbers.
        /// </summary>
        public void LoadPluListFunc(List<tbl_GoodsInfo> _pluList)
        {
            if (_pluList == null || _pluList.Count == 0)
            {
                ParentWindow.ShowMessage("还没有录入散称商品。", 1);
                return;
            }

            this.GetPluList().Clear();
            foreach (tbl_GoodsInfo item in _pluList)
            {
                this.GetPluList().Add(item);
            }

            if (_pluList.Count > 0)
            {
                this.plulist.SelectedIndex = 0;
                this.plulist.ScrollIntoView(this.plulist.SelectedItem);
                SetPageNum();
            }
        }

        /// <summary>
        /// 退出确认
        /// </summary>
        private void QuitConfirm()
        {
            // Setting DialogResult to true closes ParentWindow, which only works if that window
            // was opened with ShowDialog.
            ConfirmDialogWindow msgConfirm = new ConfirmDialogWindow("确定退出吗");
            if (msgConfirm.ShowDialog() == true)
            {
                ParentWindow.DialogResult = true;
            }
        }

        /// <summary>
        /// The hang-up window is owned by the parent window's owner, not by the parent window. The
        /// Select overload that runs is chosen at compile time from the declared type of
        /// win.orderInfo.
        /// </summary>
        private void NavigateBackOrder()
        {
            Windows_HangUp win = new Windows_HangUp();
            win.Owner = ParentWindow.Owner;
            if (win.ShowDialog() == true)
            {
                Select(win.orderInfo);
            }

        }

        public void Pay()
        {
        }

        public void Select(tbl_GoodsInfo orderInfo)
        {
        }

        /// <summary>
        /// A null order clears all four panel fields. Otherwise the time is shown only when the
        /// order id is non-empty, in the format "yyyy年MM月dd HH:mm". The clerk shown is always the
        /// logged-in user name, not the order's clerkId. Payment codes "01", "02" and "03" map to
        /// labels, and any other code shows an empty string.
        /// </summary>
        private void updateOrderInfoUI(tbl_OrderInfo orderInfo)
        {

            if (orderInfo == null)
            {
                ((SettleVM)this.DataContext).model.ORDER_ID = "";
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
                ((SettleVM)this.DataContext).model.CLERK_ID = "";
                return;
            }

            ((SettleVM)this.DataContext).model.ORDER_ID = orderInfo.orderId;
            if (String.IsNullOrEmpty(orderInfo.orderId))
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
            }
            else
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = orderInfo.orderTime.ToString("yyyy年MM月dd HH:mm");
            }
            ((SettleVM)this.DataContext).model.CLERK_ID = mUserNm;
            if (orderInfo.paymentMode == "01")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "现金";
            }
            else if (orderInfo.paymentMode == "02")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "支付宝";
            }
            else if (orderInfo.paymentMode == "03")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "微信";
            }
            else
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
            }
        }

        /// <summary>
        /// Same mapping as the tbl_OrderInfo overload but reads orderDateTime; the two must be
        /// changed together.
        /// </summary>
        private void updateOrderInfoUI(OrderInfo orderInfo)
        {

            if (orderInfo == null)
            {
                ((SettleVM)this.DataContext).model.ORDER_ID = "";
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
                ((SettleVM)this.DataContext).model.CLERK_ID = "";
                return;
            }

            ((SettleVM)this.DataContext).model.ORDER_ID = orderInfo.orderId;
            if (String.IsNullOrEmpty(orderInfo.orderId))
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = "";
            }
            else
            {
                ((SettleVM)this.DataContext).model.ORDER_TIME = orderInfo.orderDateTime.ToString("yyyy年MM月dd HH:mm");
            }
            ((SettleVM)this.DataContext).model.CLERK_ID = mUserNm;
            if (orderInfo.paymentMode == "01")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "现金";
            }
            else if (orderInfo.paymentMode == "02")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "支付宝";
            }
            else if (orderInfo.paymentMode == "03")
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "微信";
            }
            else
            {
                ((SettleVM)this.DataContext).model.PAYMENT_MODE = "";
            }
        }

        /// <summary>
        /// Refreshes the panel, then starts loading the order's detail lines in the background,
        /// then copies the order field by field into a new _orderInfo and sets fetchTime to now.
        /// The task captures only the caller's object, so it does not depend on the copy made
        /// afterwards.
        /// </summary>
        public void Select(tbl_OrderInfo orderInfo)
        {
            updateOrderInfoUI(orderInfo);
            Task t = new Task(() => { Begin(orderInfo.orderId); });
            t.Start();
            _orderInfo = new tbl_OrderInfo();
            _orderInfo.orderId = orderInfo.orderId;
            _orderInfo.shopId = orderInfo.shopId;
            _orderInfo.saleAmount = orderInfo.saleAmount;
            _orderInfo.orderStatus = orderInfo.orderStatus;
            _orderInfo.clerkId = orderInfo.clerkId;
            _orderInfo.orderPicName = orderInfo.orderPicName;
            _orderInfo.orderTime = orderInfo.orderTime;
            _orderInfo.insertDatetime = orderInfo.insertDatetime;
            _orderInfo.updateDatetime = orderInfo.updateDatetime;
            _orderInfo.delFlg = orderInfo.delFlg;
            _orderInfo.fetchTime = DateTime.Now;
        }

        /// <summary>
        /// OrderInfo has no shop or clerk to copy, so these come from this page's logged-in shop
        /// and user. insertDatetime, updateDatetime and fetchTime all share one timestamp, and
        /// delFlg is set to "0".
        /// </summary>
        public void Select(OrderInfo orderInfo)
        {
            updateOrderInfoUI(orderInfo);
            Task t = new Task(() => { Begin(orderInfo.orderId); });
            t.Start();
            _orderInfo = new tbl_OrderInfo();
            _orderInfo.orderId = orderInfo.orderId;
            _orderInfo.shopId = mShopId;
            _orderInfo.saleAmount = orderInfo.saleAmount;
            _orderInfo.orderStatus = orderInfo.orderStatus;
            _orderInfo.clerkId = mUserId;
            _orderInfo.orderPicName = orderInfo.orderPicName;
            _orderInfo.orderTime = orderInfo.orderDateTime;
            _orderInfo.insertDatetime = DateTime.Now;
            _orderInfo.updateDatetime = _orderInfo.insertDatetime;
            _orderInfo.delFlg = "0";
            _orderInfo.fetchTime = _orderInfo.insertDatetime;
        }

        public delegate void DelInitFunc(List<tbl_OrderDetailInfo> list);

        /// <summary>
        /// 初始化
        /// </summary>
        private void Begin(String orderId)
        {
            // Runs on a background task. A null list skips the UI update; any list, including an
            // empty one, is handed to InitFunc on the UI thread through a synchronous Invoke.
            List<tbl_OrderDetailInfo> list = caldeLixDao.GetOrderDetailInfoList(orderId);
            if (list != null)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new DelInitFunc(InitFunc), list);
            }
        }

        public void InitFunc(List<tbl_OrderDetailInfo> list)
        {
        }

        private void btnRefund_Click(object sender, RoutedEventArgs e)
        {
        }

        private void updateSummy(double price, double flag)
        {
        }
        /// <summary>
        /// 合计
        /// </summary>
        private void clearSummy()
        {
            ((SettleVM)DataContext).model.COUNT = 0;
            ((SettleVM)DataContext).model.COUNT_PRICE = 0;
        }

        /// <summary>
        /// 更新订单明细中检索到的数值
        /// </summary>
        /// <param name="orderDetailId">订单明细ID</param>
        /// <param name="goodsQuantity">商品数量</param>
        /// <param name="del">是否删除</param>
        private void UpdateOrderList_DetailInfo(String orderDetailId, Double goodsQuantity, bool del)
        {
            // Passes the detail id, quantity and delete flag unchanged to the three-argument Begin
            // on an unawaited task.
            Task t = new Task(() => { Begin(orderDetailId, goodsQuantity, del); });
            t.Start();
        }

        /// <summary>
        /// Shares its name with the order-loading Begin; the three arguments select this overload.
        /// </summary>
        private void Begin(String orderDetailId, Double goodsQuantity, bool del)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetailId, goodsQuantity, del);
        }

        private void ResetCurrentOrderInfo()
        {
        }

        private void ShowUIConfirm()
        {
            // Runs ShowUIConfirmFunc on the UI thread and waits for it to finish, so it can be
            // called from a worker thread.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new DelShowUIConfirm(ShowUIConfirmFunc));
        }
        public delegate void DelShowUIConfirm();
        public void ShowUIConfirmFunc()
        {
        }

        private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            kh.UnHook();
        }

        public void ShowSearchDlg()
        {
            // The dialog is modal and owned by the parent window; its result is not read.
            SearchGoodsWindow win = new SearchGoodsWindow();
            win.Owner = this.ParentWindow;
            win.ShowDialog();
        }

        public void ShowAddGoodsDlg(String barcode)
        {
            Window_InsertGoods win = new Window_InsertGoods(barcode);
            win.Owner = this.ParentWindow;
            win.ShowDialog();
            // After the modal dialog closes, the input method is switched off so that later
            // keystrokes reach the page as plain characters.
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        private void ClickF1(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button that has a ContextMenu, otherwise this line throws. The
            // menu is opened before the payment step runs.
            Button btn = (sender as Button);
            btn.ContextMenu.IsOpen = true;
            DoCashPay();
        }

        private void DoCashPay()
        {
            hasOrderInfo();
        }

        private void ClickF2(object sender, RoutedEventArgs e)
        {
            DoAliPay();
        }

        private void DoAliPay()
        {
            hasOrderInfo();
        }

        private void ClickF3(object sender, RoutedEventArgs e)
        {
            DoWeixinPay();
        }

        private void DoWeixinPay()
        {
            hasOrderInfo();
        }

        private void ClickUp(object sender, RoutedEventArgs e)
        {
            DoUp();
        }

        /// <summary>
        /// 上。
        /// </summary>
        public void DoUp()
        {
            // With no selection, the first press selects row 0 and stops there. Otherwise the
            // selection moves up one row and stays put at the top: from index 0, 0 - 1 > -1 is
            // false.
            if (GetPluList().Count > 0)
            {
                if (this.plulist.SelectedIndex == -1)
                {
                    this.plulist.SelectedIndex = 0;
                    this.plulist.ScrollIntoView(this.plulist.SelectedItem);
                    return;
                }

                if (this.plulist.SelectedIndex - 1 > -1)
                {
                    this.plulist.SelectedIndex = this.plulist.SelectedIndex - 1;
                    this.plulist.ScrollIntoView(this.plulist.SelectedItem);
                }
            }
        }

        private void ClickDown(object sender, RoutedEventArgs e)
        {
            DoDown();
        }

        /// <summary>
        /// Returns the collection bound to the list for the current page. It casts DataContext on
        /// every call instead of using the cached vm.
        /// </summary>
        ObservableCollection<tbl_GoodsInfo> GetPluList()
        {
            return ((SettlePluVM)DataContext).model.GOODS_INFO;
        }

        /// <summary>
        /// 下。
        /// </summary>
        public void DoDown()
        {
            // Same rule as DoUp, going the other way: with 12 rows, index 11 stays because 11 + 1
            // < 12 is false.
            if (GetPluList().Count > 0)
            {
                if (this.plulist.SelectedIndex == -1)
                {
                    this.plulist.SelectedIndex = 0;
                    this.plulist.ScrollIntoView(this.plulist.SelectedItem);
                    return;
                }

                if (this.plulist.SelectedIndex + 1 < GetPluList().Count)
                {
                    this.plulist.SelectedIndex = this.plulist.SelectedIndex + 1;
                    this.plulist.ScrollIntoView(this.plulist.SelectedItem);
                }
            }
        }

        private void ClickDelLine(object sender, RoutedEventArgs e)
        {
            DoDelLine();
        }

        public void DoDelLine()
        {
        }



        private void ClickF8(object sender, RoutedEventArgs e)
        {
            DoF8();
        }

        private void DoF8()
        {
        }


        private void ClickF9(object sender, RoutedEventArgs e)
        {
            DoSearchGoods();
        }

        private void DoSearchGoods()
        {
            ShowSearchDlg();
        }

        private void ClickF10(object sender, RoutedEventArgs e)
        {
            DoGetHungUpList();
        }

        private void DoGetHungUpList()
        {
        }

        /// <summary>
        /// 挂单。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickF11(object sender, RoutedEventArgs e)
        {
            DoHungUp();
        }

        private void DoHungUp()
        {
        }

        private void ClickF12(object sender, RoutedEventArgs e)
        {
        }

        private void DoDelOrder()
        {
        }


        private void ClickEsc(object sender, RoutedEventArgs e)
        {
            DoEsc();
        }
        /// <summary>
        /// 退出。
        /// </summary>
        public void DoEsc()
        {
            // Esc is handled entirely by the owning settle page.
            _page_settle.DoEsc();
        }

        private void ClickF7(object sender, RoutedEventArgs e)
        {
            DoOpenCash();
        }

        private void DoOpenCash()
        {
            openCash();
        }

        private void openCash()
        {
            // A fixed command buffer sent to the printer as-is.
            byte[] cashBoxBuffer = new byte[5] { 0x1b, 0x70, 0x00, 0x3c, 0xff };
            List<int> pageLines = new List<int>();
            // The page layout holds one line whose length equals the whole buffer (5 bytes).
            pageLines.Add(cashBoxBuffer.Length);
            EscCommand.PrintTicket(cashBoxBuffer, pageLines);
        }

        private void ClickF4(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Click_Class(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            System.Windows.Forms.MessageBox.Show(btn.Content.ToString());
        }

        private void DataGird_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab, Up and Down are marked handled so the grid does not move focus or selection on
            // its own. Return is not marked handled; it only opens the weight dialog.
            if (e.Key == Key.Tab || e.Key == Key.Up || e.Key == Key.Down)
            {
                //To prevent changing focus inside data grid
                e.Handled = true;
            }
            switch (e.Key)
            {
                case Key.Return:
                    DoEnter();
                    break;
            }
        }

        public void DoEnter()
        {
            ShowWeightDlg();
        }

        private void ShowWeightDlg()
        {
            // selectedGoods is null when nothing is selected, and it is passed on as is.
            tbl_GoodsInfo selectedGoods = plulist.SelectedItem as tbl_GoodsInfo;
            _page_settle.ShowWeightDlg(selectedGoods);
        }
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            tbl_GoodsInfo selectedGoods = plulist.SelectedItem as tbl_GoodsInfo;
            // Double-clicking empty space with nothing selected does nothing.
            if (selectedGoods != null)
            {
                DoEnter();
            }
        }

        private void ClickPrevPage(object sender, RoutedEventArgs e)
        {
            PrevPage();
        }

        public void PrevPage()
        {
            // Page 1 is the lower bound; each change reloads through the same background path.
            if (mPageNum > 1)
            {
                mPageNum--;
                LoadPluList();
            }
        }

        private void ClickNextPage(object sender, RoutedEventArgs e)
        {
            NextPage();
        }

        public void NextPage()
        {
            // mTotalPage is recomputed only when page 1 is loaded, so this bound reflects the
            // goods count as of the last load of page 1.
            if (mPageNum < mTotalPage)
            {
                mPageNum++;
                LoadPluList();
            }
        }

        private void ClickLastPage(object sender, RoutedEventArgs e)
        {
            // mTotalPage is 0 before the first load finishes or when the shop has no goods, and
            // then nothing happens. The page is not reloaded if it is already shown; with 3 pages,
            // going from page 1 loads page 3.
            if (mTotalPage > 0 && mPageNum != mTotalPage)
            {
                mPageNum = mTotalPage;
                LoadPluList();
            }
        }

        private void ClickFirstPage(object sender, RoutedEventArgs e)
        {
            // Loading page 1 also recounts the goods and so refreshes mTotalPage.
            if (mTotalPage > 0 && mPageNum != 1)
            {
                mPageNum = 1;
                LoadPluList();
            }
        }

        private void SetPageNum()
        {
            // Called only after a non-empty page has been shown, so the counters never point at a
            // page that failed to load.
            vm.model.curPage = mPageNum;
            vm.model.totalPage = mTotalPage;
        }
    }

}
