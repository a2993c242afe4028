/*
 * Lists the goods of one class, division and search keyword in pages of 12 and lets the user move
 * through the pages and rows by button or key. LoadList counts the matches on the calling thread,
 * then fetches one page on a pool thread and hands it back to the UI thread through the dispatcher
 * to fill the bound GOODS_INFO collection. The search criteria, page number and total page count
 * live in fields shared by SetSearchInfo, LoadList, the paging handlers and the background loader,
 * and SetSearchInfo resets paging whenever the criteria change. Enter, double-click and Esc pass
 * the selected goods or the key to the containing Page_Settle. Order helpers fill the settle view
 * model with order details and write order changes through caldeLixDao on background tasks.
 */
using CaldeLix.bean.db;
using CaldeLix.dao;
using CaldeLix.modelv;
using CaldeLix.printer;
using CaldeLix.ui;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace CaldeLix.page.settle
{
    /// <summary>
    /// Page_GoodsByClass.xaml 的交互逻辑
    /// </summary>
    public partial class Page_GoodsByClass : Page
    {
        /// <summary>
        /// Starts empty and is filled from the local store on the first Loaded event; every goods
        /// count and list query is filtered by it.
        /// </summary>
        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";
        private System.Text.StringBuilder sb = new System.Text.StringBuilder();
        /// <summary>
        /// View model taken from DataContext in the constructor; its model holds the goods list,
        /// current and total page numbers and the empty-list visibility.
        /// </summary>
        private SettleGoodClassVM vm; 
        private bool isAdd;
        private KeyboardHook kh;
        /// <summary>
        /// Recomputed only when page 1 is loaded; the next, last and first page handlers use it as
        /// the upper bound.
        /// </summary>
        private int mTotalPage;

        /// <summary>
        /// Current search criteria; SetSearchInfo compares new values against these to decide
        /// whether paging must restart.
        /// </summary>
        private string mClassId = "";
        private string mDivsionId = "";
        private string mKey = "";

        /// <summary>
        /// One-based page number, sent to the list query together with the page size of 12.
        /// </summary>
        private int mPageNum = 1;

        /// <summary>
        /// Receives the selected goods in DoEnter and ShowWeightDlg and the Esc action in DoEsc.
        /// </summary>
        public Page_Settle container;
        private Window_LikeMain _parentWin;
        /// <summary>
        /// Current order, replaced as a whole by createNewOrderInfo and both Select overloads, and
        /// changed in place by UpdateOrderInfo.
        /// </summary>
        private tbl_OrderInfo _orderInfo;
        private int orderDetailId;
        protected DateTime lastDateTime;
        protected Boolean isFirst = true;
        private HwndSourceHook hook;
        private HwndSource source;
        /// <summary>
        /// Makes myDg_Loaded read the settings and load the list only once; SetSearchInfo clears it
        /// when the criteria change, so the next Loaded event loads again.
        /// </summary>
        private bool isLoaded;
        private Page_Back_Order PAGE_BACK_ORDER;

        /// <summary>
        /// Delegates that let pool-thread code call back into the UI thread through
        /// Dispatcher.Invoke.
        /// </summary>
        public delegate void DelInitFunc(List<tbl_OrderDetailInfo> list);
        public delegate void DelLoadPluListFunc(List<tbl_GoodsInfo> _pluList);
        public delegate void DelShowUIConfirm();

        public Page_GoodsByClass()
        {
            InitializeComponent();

            // The cast runs after InitializeComponent so a DataContext set in the page's XAML is
            // already in place; a DataContext of any other type makes it throw
            // InvalidCastException.
            vm = (SettleGoodClassVM)this.DataContext;
            ShowsNavigationUI = false;

            // Find the backspace binding and remove it
            KeyGesture backKey = null;
            // BrowseBack is a static command, so removing its gesture affects every page in the
            // process, and pressing Backspace no longer navigates back.
            foreach (Object gesture in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture keyGesture = gesture as KeyGesture;
                // Only the plain Backspace gesture is removed; gestures with modifiers stay bound.
                if (keyGesture != null && keyGesture.Key == Key.Back &&
                    keyGesture.Modifiers == ModifierKeys.None)
                {
                    backKey = keyGesture;
                }
            }

            if (backKey != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(backKey);
            }

            this.Loaded += myDg_Loaded;
        }

        int lastSelectdIndex = -1;
        /// <summary>
        /// Loaded can fire again each time the page re-enters the visual tree; the isLoaded guard
        /// limits the reload to the first time or to after a criteria change.
        /// </summary>
        void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {
                isLoaded = true;

                // The shop id must be read before LoadList runs, because the count and list
                // queries filter by it.
                mShopId = Utils.GetLocalVal("SHOP_ID");
                Utils.ShowDebug("mShopId:" + mShopId);

                mUserId = Utils.GetTmpVal("USER_ID");
                Utils.ShowDebug("mUserId:" + mUserId);

                mUserNm = Utils.GetTmpVal("USER_NM");
                Utils.ShowDebug("mUserNm:" + mUserNm);

                // Uses the stored criteria, which a SetSearchInfo call made before the page loaded
                // may already have set.
                LoadList(mClassId, mDivsionId, mKey);
            }
        }

        /// <summary>
        /// Restarts at page 1 only when a value differs, so repeating the same criteria keeps the
        /// current page. For example, on page 3 of class A, passing class B gives page 1, while
        /// passing class A again stays on page 3. The arguments must not be null, since a stored
        /// null field would make the next Equals call on it throw.
        /// </summary>
        public void SetSearchInfo(string classId, string divsionId, string key)
        {
            if (!mClassId.Equals(classId) || !mDivsionId.Equals(divsionId) || !mKey.Equals(key))
            {
                isLoaded = false;
                mPageNum = 1;
            }
            mClassId = classId;
            mDivsionId = divsionId;
            mKey = key;
        }

        public void doSearchBarcode(string barcode)
        {
        }

        /// <summary>
        /// Selects a row in a data grid.
        /// </summary>
        /// <param name="dataGrid">The data grid.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <exception cref="System.ArgumentException">
        /// The SelectionUnit of the DataGrid must be set to FullRow.;rowIndex
        /// or
        /// {0} is an invalid row index..ExceptionMessage(rowIndex)
        /// </exception>
        public void SelectRowByIndex(DataGrid dataGrid, int rowIndex)
        {
            // Selecting a row this way only works when the whole row is the unit of selection.
            if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
            {
                throw new ArgumentException("The SelectionUnit of the DataGrid must be set to FullRow.");
            }

            // Any index outside 0 to Count-1 is rejected, which on an empty grid means every
            // index.
            if (rowIndex < 0 || rowIndex > (dataGrid.Items.Count - 1))
            {
                throw new ArgumentException(string.Format("{0} is an invalid row index.", rowIndex));
            }

            // Clearing first leaves the target as the only selected row when several could be
            // selected.
            dataGrid.SelectedItems.Clear();
            /* set the SelectedItem property */
            object item = dataGrid.Items[rowIndex];
            dataGrid.SelectedItem = item;

            // ContainerFromIndex returns null for a row that has no generated container yet, so
            // the row is scrolled into view and looked up once more; if it is still null, GetCell
            // returns null and nothing gets focus.
            DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            if (row == null)
            {
                dataGrid.ScrollIntoView(item);
                row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            }

            // Focusing the first cell moves keyboard focus onto the newly selected row.
            DataGridCell cell = GetCell(dataGrid, row, 0);
            if (cell != null)
                cell.Focus();
            
        }

        /// <summary>
        /// Returns the cell at the given column of a row container, or null when the row is null or
        /// its cells presenter cannot be found.
        /// </summary>
        public static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer != null)
            {
                System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = FindVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    /* if the row has been virtualized away, call its ApplyTemplate() method 
                     * to build its visual tree in order for the DataGridCellsPresenter
                     * and the DataGridCells to be created */
                    rowContainer.ApplyTemplate();
                    presenter = FindVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(rowContainer);
                }
                if (presenter != null)
                {
                    // The presenter generates one container per column, so the column index
                    // doubles as the cell index.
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
        /// Depth-first search in child order: each child is tested and then searched below before
        /// the next sibling is tried, so the first match in that order is returned, or null when
        /// none exists.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)
                                        where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        public static int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int VK_F4 = 0x73;

        /// <summary>
        /// Owner window for the dialogs opened here and for ShowMessage; it must be set before
        /// those paths run.
        /// </summary>
        public Window_LikeMain ParentWindow {
            get {
                return _parentWin;
            }
            set {
                _parentWin = value;
            }
        }

        /// <summary>
        /// Only keywords of exactly 8 or 13 characters are passed on as barcodes; other lengths are
        /// ignored here.
        /// </summary>
        private void searchBoxEnterProc(string keyword)
        {
            if (keyword.Length == 8 || keyword.Length == 13)
            {
                doSearchBarcode(keyword);
            }
        }

        /// <summary>
        /// Builds a new order with the next id from the DAO and the current time, shows it, then
        /// saves it on the calling thread rather than on a task.
        /// </summary>
        private void createNewOrderInfo(string shopId,string clerkId)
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

        public Boolean hasOrderInfo()
        {
            return false;
        }
        
        /// <summary>
        /// Changes the current order in place and saves it in the background, so _orderInfo must
        /// already be set. The task holds the same object, so any change made before it runs is
        /// saved too.
        /// </summary>
        private void UpdateOrderInfo(String goodsName, double price)
        {
            _orderInfo.orderPicName = goodsName;
            _orderInfo.saleAmount = price;
            UpdateOrderInfoTask(_orderInfo);
        }

        private void UpdateOrderInfoTask(tbl_OrderInfo orderInfo)
        {
            // A started Task runs on the thread pool, so the save does not hold up the UI thread.
            Task task = new Task(() => { UpdateOrderInfoTaskFunc(orderInfo); });
            task.Start();
        }

        private void UpdateOrderInfoTaskFunc(tbl_OrderInfo orderInfo)
        {
            caldeLixDao.UpdateOrderInfo(orderInfo);
        }

        private void scanExisted(string barcode)
        {
        }

        private void scanNew(tbl_GoodsInfo goodsInfo)
        {
        }

        /// <summary>
        /// Runs the detail save on the thread pool, in the same way as UpdateOrderInfoTask.
        /// </summary>
        private void UpdateOrderDetailInfoTask(OrderDetailInfo orderDetail)
        {
            Task task = new Task(() => { UpdateOrderDetailInfoFunc(orderDetail); });
            task.Start();
        }

        private void UpdateOrderDetailInfoFunc(OrderDetailInfo orderDetail)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetail);
        }
        private void CloseMe(object sender, RoutedEventArgs e)
        {
        }

        private void ClickAddGoods(object sender, RoutedEventArgs e)
        {
            ShowSearchDlg();
        }

        /// <summary>
        /// Shows the message box from a pool thread, so the caller does not wait for the user to
        /// close it.
        /// </summary>
        private void ShowUiMsg(string msg)
        {
            Task task = new Task(() => { ShowUiMsgTask(msg); });
            task.Start();
        }

        private void ShowUiMsgTask(string msg)
        {
            System.Windows.Forms.MessageBox.Show(msg);
        }

        /// <summary>
        /// Keeps the stored class and division; a key that differs from the stored one resets to
        /// page 1 inside SetSearchInfo.
        /// </summary>
        public void Search(string key)
        {
            LoadList(mClassId, mDivsionId, key);
        }

        /// <summary>
        /// SetSearchInfo runs first because it can reset mPageNum, and that value decides the
        /// branch. Page 1 counts the matches on the calling thread and recomputes the total pages;
        /// later pages reuse mTotalPage and only fetch their rows.
        /// </summary>
        public void LoadList(string classId, string divsionId, string key)
        {
            SetSearchInfo(classId, divsionId, key);
            int mBillCount = 0;
            if (mPageNum == 1)
            {
                mBillCount = caldeLixDao.GetGoodsListCountByClass(mShopId, classId, divsionId, key);
                SetTotalPage(mBillCount);
                // With no matches no fetch is started: the list is cleared, the page shows 0 and
                // the empty placeholder becomes visible.
                if (mBillCount > 0)
                {
                    vm.model.emptyVisible = Visibility.Collapsed;
                    vm.model.curPage = mPageNum;
                    // The task reads the criteria fields when it runs, not these parameters;
                    // SetSearchInfo has just stored them, so the two agree unless the fields
                    // change first.
                    Task task = new Task(() => { LoadPluListTask(); });
                    task.Start();
                }
                else
                {
                    vm.model.curPage = 0;
                    vm.model.GOODS_INFO.Clear();
                    vm.model.emptyVisible = Visibility.Visible;
                }
            }
            else
            {
                vm.model.curPage = mPageNum;
                Task task = new Task(() => { LoadPluListTask(); });
                task.Start();
            }
        }

        /// <summary>
        /// Ceiling division by the page size of 12: 25 items give 2 + 1 = 3 pages, 24 give 2, and 0
        /// gives 0.
        /// </summary>
        private void SetTotalPage(int count)
        {
            mTotalPage = (count / 12) + (count % 12 == 0 ? 0 : 1);
            vm.model.totalPage = mTotalPage;
        }

        private void LoadPluListTask()
        {
            // The page size of 12 here must match the one in SetTotalPage, or the page count and
            // the pages fetched would disagree.
            List<tbl_GoodsInfo> _pluList = caldeLixDao.GetGoodsListByClass(mShopId, mClassId, mDivsionId, mKey, 12, mPageNum);
            // Invoke blocks the pool thread until LoadPluListFunc has run on the UI thread, where
            // the bound collection may be changed.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new DelLoadPluListFunc(LoadPluListFunc),
                _pluList
                );
        }

        /// <summary>
        /// Replaces the visible list with the fetched page. A null result leaves the list empty and
        /// shows a message through ParentWindow.
        /// </summary>
        public void LoadPluListFunc(List<tbl_GoodsInfo> _pluList)
        {
            vm.model.GOODS_INFO.Clear();
            if (_pluList != null)
            {
                foreach (tbl_GoodsInfo ksInfo in _pluList)
                {
                    GetPluList().Add(ksInfo);
                }
                if (_pluList.Count > 0)
                {
                    // Selecting the first row gives DoUp, DoDown and DoEnter a starting point.
                    plulist.SelectedIndex = 0;
                }
                isLoaded = true;

            }
            else
            {
                ParentWindow.ShowMessage("没有找到商品信息", 1);
            }
        }

        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog closes it; when the user
        /// cancels, nothing changes.
        /// </summary>
        private void QuitConfirm()
        {
            ConfirmDialogWindow confirmDlg = new ConfirmDialogWindow("确定退出吗");
            if (confirmDlg.ShowDialog() == true)
            {
                ParentWindow.DialogResult = true;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// The hang-up window is owned by the parent window's owner; an order is loaded only when
        /// the dialog returns true.
        /// </summary>
        private void NavigateBackOrder()
        {
            Windows_HangUp win = new Windows_HangUp();
            win.Owner = ParentWindow.Owner; ;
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
        /// A null order clears all four display fields. The time is shown only when the order id is
        /// non-empty, the clerk field shows the logged-in user's name rather than the order's
        /// clerk, and payment codes 01, 02 and 03 map to three fixed labels while any other code
        /// gives an empty label.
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
                ((SettleVM)this.DataContext).model.ORDER_TIME = orderInfo.orderTime.ToString(@"yyyy年MM月dd HH:mm");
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
        /// Same display rules as the tbl_OrderInfo overload, but the time comes from orderDateTime.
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
                ((SettleVM)this.DataContext).model.ORDER_TIME = orderInfo.orderDateTime.ToString(@"yyyy年MM月dd HH:mm");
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
        /// Starts loading the order's details in the background, then copies the order into a fresh
        /// _orderInfo stamped with the current fetch time. The task uses only the order id, so
        /// starting it before the copy does not change what it loads.
        /// </summary>
        public void Select(tbl_OrderInfo orderInfo)
        {
            updateOrderInfoUI(orderInfo);
            Task task = new Task(() => { Begin(orderInfo.orderId); });
            task.Start();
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
        /// Shop and clerk come from the current session rather than from the order, and the insert,
        /// update and fetch times all share one timestamp taken here.
        /// </summary>
        public void Select(OrderInfo orderInfo)
        {
            updateOrderInfoUI(orderInfo);
            Task task = new Task(() => { Begin(orderInfo.orderId); });
            task.Start();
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

        /// <summary>
        /// Runs on a pool thread; a null result ends here, otherwise the list is handed to InitFunc
        /// on the UI thread.
        /// </summary>
        private void Begin(string orderId)
        {
            List<tbl_OrderDetailInfo> list = caldeLixDao.GetOrderDetailInfoList(orderId);
            if (list != null)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new DelInitFunc(InitFunc),
                    list
                    );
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
        /// Sets the item count and total price in the settle view model back to zero.
        /// </summary>
        private void clearSummy()
        {
            ((SettleVM)this.DataContext).model.COUNT = 0;
            ((SettleVM)this.DataContext).model.COUNT_PRICE = 0;
        }

        /// <summary>
        /// Sends the quantity or delete change to the DAO in the background; the three arguments
        /// select the matching Begin overload.
        /// </summary>
        private void UpdateOrderList_DetailInfo(string orderDetailId, double goodsQuantity, bool del)
        {
            Task task = new Task(() => { Begin(orderDetailId,goodsQuantity,del); });
            task.Start();
        }

        private void Begin(string orderDetailId, double goodsQuantity, bool del)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetailId, goodsQuantity, del);
        }

        private void ResetCurrentOrderInfo()
        {
        }

        /// <summary>
        /// Marshals ShowUIConfirmFunc onto the UI thread so it can be called from a background
        /// task.
        /// </summary>
        private void ShowUIConfirm()
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new DelShowUIConfirm(ShowUIConfirmFunc)
                );
        }

        public void ShowUIConfirmFunc()
        {
        }

        /// <summary>
        /// Releases the keyboard hook held in kh.
        /// </summary>
        private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            kh.UnHook();
        }

        /// <summary>
        /// Modal search dialog owned by ParentWindow; the call blocks until it closes.
        /// </summary>
        public void ShowSearchDlg() {
            SearchGoodsWindow win = new SearchGoodsWindow();
            win.Owner = ParentWindow;
            if (win.ShowDialog() == true)
            {

            }
        }

        /// <summary>
        /// The input method is switched off after the dialog closes, whatever its result.
        /// </summary>
        public void ShowAddGoodsDlg(string barcode)
        {
            Window_InsertGoods win = new Window_InsertGoods(barcode);
            win.Owner = ParentWindow;
            if (win.ShowDialog() == true)
            {
            }
            InputMethod.Current.ImeState = InputMethodState.Off;
        }


        /// <summary>
        /// The sender must be a Button that has a ContextMenu, or the cast result or its menu is
        /// null when used.
        /// </summary>
        private void ClickF1(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            btn.ContextMenu.IsOpen = true;

            DoCashPay();
        }

        private void DoCashPay()
        {
            if (hasOrderInfo())
            {
                return;
            }
            
        }

        private void ClickF2(object sender, RoutedEventArgs e)
        {
            DoAliPay();
        }

        private void DoAliPay()
        {
            if (hasOrderInfo())
            {
                return;
            }
            
        }

        private void ClickF3(object sender, RoutedEventArgs e)
        {
            DoWeixinPay();
        }

        private void DoWeixinPay()
        {
            if (hasOrderInfo())
            {
                return;
            }
            
        }

        private void ClickUp(object sender, RoutedEventArgs e)
        {
            DoUp();
        }

        /// <summary>
        /// With no selection it selects the first row; otherwise it moves up one row and stops at
        /// the top. Scrolling keeps the selected row visible.
        /// </summary>
        public void DoUp()
        {
            if (GetPluList().Count > 0)
            {
                if (plulist.SelectedIndex == -1)
                {
                    plulist.SelectedIndex = 0;
                    plulist.ScrollIntoView(plulist.SelectedItem);
                }
                else
                {
                    if (plulist.SelectedIndex - 1 > -1)
                    {
                        plulist.SelectedIndex = plulist.SelectedIndex - 1;
                        plulist.ScrollIntoView(plulist.SelectedItem);
                    }
                }
            }
        }

        private void ClickDown(object sender, RoutedEventArgs e)
        {
            DoDown();
        }

        /// <summary>
        /// Reads the collection through DataContext on each call; it is the same GOODS_INFO
        /// collection that vm.model holds.
        /// </summary>
        private ObservableCollection<tbl_GoodsInfo> GetPluList()
        {
            return ((SettleGoodClassVM)this.DataContext).model.GOODS_INFO;
        }

        /// <summary>
        /// Mirrors DoUp, stopping at the last row, Count-1.
        /// </summary>
        public void DoDown()
        {
            if (GetPluList().Count > 0)
            {
                if (plulist.SelectedIndex == -1)
                {
                    plulist.SelectedIndex = 0;
                    plulist.ScrollIntoView(plulist.SelectedItem);
                }
                else
                {
                    if (plulist.SelectedIndex + 1 < GetPluList().Count)
                    {
                        plulist.SelectedIndex = plulist.SelectedIndex + 1;
                        plulist.ScrollIntoView(plulist.SelectedItem);
                    }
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
        /// Passes Esc on to the containing settle page; without a container it does nothing.
        /// </summary>
        public void DoEsc()
        {
            if (container != null)
            {
                container.DoEsc();
            }
        }

        private void ClickF7(object sender, RoutedEventArgs e)
        {
            DoOpenCash();
        }

        private void DoOpenCash()
        {
            openCash();
        }

        /// <summary>
        /// Sends a fixed byte sequence through EscCommand.PrintTicket, with a length list holding a
        /// single entry equal to the array's length.
        /// </summary>
        private void openCash()
        {
            byte[] openPrice = { 0x1B, 0x70, 0x00, 0x3C, 0xFF };
            List<Int32> lstLen = new List<Int32>();
            lstLen.Add(openPrice.Length);
            EscCommand.PrintTicket(openPrice, lstLen);
        }

        private void ClickF4(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The button's Content must be non-null for ToString to succeed.
        /// </summary>
        private void Click_Class(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            System.Windows.Forms.MessageBox.Show(btn.Content.ToString());
        }

        /// <summary>
        /// Tab, Up and Down are marked handled in the preview stage so the grid does not act on
        /// them. Enter is not marked handled, so it still reaches the grid after the message box.
        /// </summary>
        private void DataGird_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab) { e.Handled = true; return; }
            if (e.Key == Key.Up) { e.Handled = true; return; }
            if (e.Key == Key.Down) { e.Handled = true; return; }
            switch (e.Key)
            {
                case Key.Return:
                    System.Windows.Forms.MessageBox.Show("Enter");
                    break;
            }
        }
        /// <summary>
        /// Adds the selected goods to the container's order; with a selection present, container
        /// must be set.
        /// </summary>
        public void DoEnter()
        {
            tbl_GoodsInfo tInfo = plulist.SelectedItem as tbl_GoodsInfo;
            if (tInfo != null)
            {
                container.addOrderDetail(tInfo);
            }
        }

        /// <summary>
        /// Passes the current selection, which may be null, to the container's weight dialog.
        /// </summary>
        private void ShowWeightDlg()
        {
            tbl_GoodsInfo tInfo = plulist.SelectedItem as tbl_GoodsInfo;
            container.ShowWeightDlg(tInfo);
        }

        private void ClickPrevPage(object sender, RoutedEventArgs e)
        {
            PrevPage();
        }
        /// <summary>
        /// On page 1 this does nothing. The criteria stay the same, so SetSearchInfo keeps the
        /// lowered page number and no recount happens unless that page is 1.
        /// </summary>
        public void PrevPage()
        {
            if (mPageNum > 1)
            {
                mPageNum--;
                LoadList(mClassId, mDivsionId, mKey);
            }
        }

        private void ClickNextPage(object sender, RoutedEventArgs e)
        {
            NextPage();
        }

        /// <summary>
        /// Bounded by the total page count from the last page-1 load; with 3 pages, page 3 stays
        /// put.
        /// </summary>
        public void NextPage()
        {
            if (mPageNum < mTotalPage)
            {
                mPageNum++;
                LoadList(mClassId, mDivsionId, mKey);
            }
        }

        /// <summary>
        /// Does nothing when there are no results (0 pages) or when already on the last page.
        /// </summary>
        private void ClickLastPage(object sender, RoutedEventArgs e)
        {
            if (mTotalPage > 0 && mPageNum != mTotalPage)
            {
                mPageNum = mTotalPage;
                LoadList(mClassId, mDivsionId, mKey);
            }
        }

        /// <summary>
        /// Reloading page 1 recounts the matches, so this also refreshes the total page count.
        /// </summary>
        private void ClickFirstPage(object sender, RoutedEventArgs e)
        {
            if (mTotalPage > 0 && mPageNum != 1)
            {
                mPageNum = 1;
                LoadList(mClassId, mDivsionId, mKey);
            }
        }

        /// <summary>
        /// Acts only when a row is selected, then adds it through DoEnter.
        /// </summary>
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            tbl_GoodsInfo tInfo = plulist.SelectedItem as tbl_GoodsInfo;
            if (tInfo != null)
            {
                DoEnter();
            }
        }
    }
}
