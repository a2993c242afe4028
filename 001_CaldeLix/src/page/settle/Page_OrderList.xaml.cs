/*
 * Runs the checkout page of a point-of-sale register. Scanned or typed codes are routed by
 * doBarcodeOneEventBeanOpt to a weighed-goods, multi-code or plain lookup, and the result is added
 * to or merged into the OrderDetailInfo rows shown in orderList. Every row change ends in
 * updateSummy, which rebuilds the counts and the normal, VIP and discounted totals on the SettleVM
 * model, copies them into the in-memory _orderInfo and shows the amount due on the pole display.
 * The first added row creates and stores a new order. Hanging up and paying copy the rows and
 * write them through caldeLixDao on background tasks; deleting destroys the order; each of the
 * three then resets the page with ClearOrderInfo. Background database work hands its results back
 * to the UI thread through Application.Current.Dispatcher.Invoke.
 */
using CaldeLix.bean.db;
using CaldeLix.control;
using CaldeLix.printer;
using CaldeLix.ui;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using CaldeLix.dao;
using CaldeLix.modelv;
using CaldeLix.bean;
using CaldeLix.bean.koubei;

namespace CaldeLix.page.settle
{
    /// <summary>
    /// Page_OrderList.xaml 的交互逻辑
    /// </summary>
    public partial class Page_OrderList : System.Windows.Controls.Page
    {
        /// <summary>
        /// Distinct power-of-two status values (1, 2, 4, 0x10), so they can be combined and tested
        /// as bit flags.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 1;
        public const int WIN_STATUS_PAGE_HANGUP = 2;
        public const int WIN_STATUS_PAGE_PAY = 4;
        public const int WIN_STATUS_DLG_PAY = 0x10;


        /// <summary>
        /// Windows message ids and the virtual-key code read by WndProc; WM_SYSKEYDOWN together
        /// with VK_F4 is the one combination WndProc swallows before its general key handling.
        /// </summary>
        public static int WM_KEYUP = 0x0101;
        private static readonly int WM_SYSKEYDOWN = 0x0104;
        private static readonly int VK_F4 = 0x73;

        /// <summary>
        /// Owning settle page. NavigateBackOrder and DoHangUp write its hang-up counter
        /// vm.model.CORNER_NUM, so it must be assigned before either runs.
        /// </summary>
        public Page_Settle container;

        /// <summary>
        /// Session values filled in myDg_Loaded: the shop id from local storage, the user id and
        /// name from temporary storage. They key every goods lookup and every new order.
        /// </summary>
        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";

        private bool isAdd = false;

        /// <summary>
        /// lastPrintData holds the bytes of the most recent receipt, built in ResetCurrentOrderInfo
        /// at payment. It stays null until the first payment, and until then DoF8 and DoPrintTicket
        /// do nothing. lastPrintDataIndex is passed along with it unchanged.
        /// </summary>
        private List<int> lastPrintDataIndex = new List<int>();
        private byte[] lastPrintData = null;

        /// <summary>
        /// Keystroke timing for WndProc: lastDateTime is the time of the previous key, and isFirst
        /// makes the very first key only start the clock.
        /// </summary>
        protected DateTime lastDateTime = DateTime.Now;

        /// <summary>
        /// 本单的商品list
        /// </summary>
        private ObservableCollection<OrderDetailInfo> _orderDetailInfo = new ObservableCollection<OrderDetailInfo>();

        /// <summary>
        /// Buffer for the characters of one scan. WndProc clears it whenever the gap since the
        /// previous key exceeds Consts.SCAN_ONE_INTERVAL_MSC.
        /// </summary>
        private StringBuilder sb = new StringBuilder();
        protected bool isFirst = true;

        /// <summary>
        /// 扫码枪输入监听
        /// </summary>
        private KeyboardHook kh;
        /// <summary>
        /// Row index remembered before a deletion, so DelConfirm can reselect the row that slides
        /// into its place; -1 until one is recorded.
        /// </summary>
        private int lastSelectdIndex = -1;
        /// <summary>
        /// View model taken from DataContext in the constructor; every total and header label is
        /// written to vm.model.
        /// </summary>
        private SettleVM vm;
        /// <summary>
        /// Shop record loaded in myDg_Loaded and passed to the receipt builder at payment.
        /// </summary>
        private tbl_ShopInfo shopInfo;

        /// <summary>
        /// Rows of the order being rung up. orderList shows them, and updateSummy derives every
        /// total from them. The setter assigns the field without raising any notification.
        /// </summary>
        public ObservableCollection<OrderDetailInfo> OrderDetailInfo
        {
            get { return _orderDetailInfo; }
            set { _orderDetailInfo = value; }
        }

        /// <summary>
        /// Maps each order row to a GoodsDetail. The bar code serves as goodsId and the price is
        /// the string form of the sell price. The quantity is cast to long, which truncates weighed
        /// amounts: 0.5 becomes 0 and 2.0 becomes 2. VIP and discount prices are not used.
        /// </summary>
        public GoodsDetailWrapList getGoodsDetailForKoubei()
        {
            GoodsDetailWrapList goodsDetailWrapList = new GoodsDetailWrapList();
            goodsDetailWrapList.goods_detail = new List<GoodsDetail>();
            foreach (OrderDetailInfo orderDetailInfo in OrderDetailInfo)
            {
                GoodsDetail goodsDetail = new GoodsDetail();
                goodsDetail.alipayGoodsId = "";
                goodsDetail.goodsId = orderDetailInfo.goodsBarCode;
                goodsDetail.goodsName = orderDetailInfo.goodsName;
                goodsDetail.price = orderDetailInfo.goodsSellPrice.ToString();
                goodsDetail.quantity = (long)orderDetailInfo.goodsQuantity;
                goodsDetail.body = "";
                goodsDetail.showUrl = "";

                goodsDetailWrapList.goods_detail.Add(goodsDetail);
            }

            return goodsDetailWrapList;
        }

        public Page_OrderList()
        {
            InitializeComponent();
            this.ShowsNavigationUI = false;

            // DataContext must already be a SettleVM once InitializeComponent has run; otherwise
            // the cast throws.
            vm = (SettleVM)this.DataContext;

            // Removes the plain Backspace gesture from the static BrowseBack command so that
            // Backspace no longer navigates back. The command is shared, so the change applies to
            // every page in the application, not only this one.
            KeyGesture backGesture = null;
            foreach (var item in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture keygesture = item as KeyGesture;
                if (keygesture != null)
                {
                    if (keygesture.Key == Key.Back && keygesture.Modifiers == ModifierKeys.None)
                    {
                        backGesture = keygesture;
                    }
                }
            }
            if (backGesture != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(backGesture);
            }

            // Session data and shop info are read on Loaded rather than in the constructor. WPF
            // can raise Loaded again when the page is shown again, and the reads then repeat.
            this.Loaded += myDg_Loaded;
        }


        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            mUserId = Utils.GetTmpVal("USER_ID");
            Utils.ShowDebug("mUserId:" + mUserId);
            mUserNm = Utils.GetTmpVal("USER_NM");
            Utils.ShowDebug("mUserNm:" + mUserNm);


            // With deferred scrolling the grid updates only when the scroll thumb is released,
            // which keeps dragging cheap on long orders.
            ScrollViewer.SetIsDeferredScrollingEnabled(orderList, true);


            // shopInfo is kept for receipt printing. GetShopInfo must return a record here,
            // because shopName is read from it without a check.
            shopInfo = caldeLixDao.GetShopInfo(mShopId);
            App.mShopName = shopInfo.shopName;

            DoPermission();
        }

        /// <summary>
        /// Toggles buttons by permission. With "003" the hang-up button gives way to quick pay, and
        /// without it the reverse; "015" alone decides whether the discount button shows.
        /// </summary>
        private void DoPermission()
        {
            //挂单
            if (App.permissionManager.HasPermission("003"))
            {
                btnHangUp.Visibility = Visibility.Collapsed;
                btnQuickPay.Visibility = Visibility.Visible;
            }
            else
            {
                btnHangUp.Visibility = Visibility.Visible;
                btnQuickPay.Visibility = Visibility.Collapsed;
            }

            //会员打折
            if (App.permissionManager.HasPermission("015"))
            {
                btnDisCount.Visibility = Visibility.Visible;
            }
            else
            {
                btnDisCount.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Host window that owns the dialogs and shows messages. Most flows use it without a null
        /// check, so it must be assigned before any user action.
        /// </summary>
        private Window_LikeMain _parentWin;

        public Window_LikeMain ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// The current order, or null when there is none. The first added row creates it and
        /// ClearOrderInfo resets it; once it exists, its vipId decides IsVip.
        /// </summary>
        public tbl_OrderInfo _orderInfo;
        private int orderDetailId;

        /// <summary>
        /// Creates an unpaid order for the session, takes the next order id from caldeLixDao, shows
        /// it in the header and stores it synchronously. A member picked while no order existed is
        /// carried over from mVipId.
        /// </summary>
        private void createNewOrderInfo(string shopId, string clerkId)
        {
            _orderInfo = new tbl_OrderInfo();
            _orderInfo.vipId = mVipId;
            _orderInfo.clerkId = clerkId;
            _orderInfo.shopId = shopId;
            _orderInfo.orderStatus = caldeLixDao.ORDER_STATUS_UN_PAY;
            _orderInfo.orderId = caldeLixDao.GetNextOrderId(shopId, clerkId);
            Utils.ShowDebug("_orderInfo.orderId " + _orderInfo.orderId);
            _orderInfo.orderTime = DateTime.Now;
            updateOrderInfoUI(_orderInfo);

            caldeLixDao.UpdateOrderInfo(_orderInfo);
        }

        /// <summary>
        /// True only when an order exists and holds at least one row. The payment shortcuts and the
        /// discount use it, so an empty order cannot be paid from them.
        /// </summary>
        public bool hasOrderInfo()
        {
            if (_orderInfo != null)
            {
                if (OrderDetailInfo.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Changes only the in-memory order; nothing is written to the database here. updateSummy
        /// passes the first row's name, the undiscounted total and the discounted total, which is 0
        /// when no discount applies.
        /// </summary>
        private void UpdateOrderInfo(string goodsName, double price, double discountedTotalPrice)
        {
            _orderInfo.orderPicName = goodsName;
            _orderInfo.saleAmount = price;
            _orderInfo.discountedTotalPrice = discountedTotalPrice;
        }

        private System.Windows.Interop.HwndSourceHook hook;

        private System.Windows.Interop.HwndSource source;

        Page_Sub_Pay PAGE_SUB_PAY;


        /// <summary>
        /// Stores an order on a new task and returns at once; callers get no signal when it
        /// completes.
        /// </summary>
        private void UpdateOrderInfoTask(tbl_OrderInfo orderInfo)
        {
            Task task = new Task(() =>
            {
                UpdateOrderInfoTaskFunc(orderInfo);
            });
            task.Start();
        }

        private void UpdateOrderInfoTaskFunc(tbl_OrderInfo orderInfo)
        {
            caldeLixDao.UpdateOrderInfo(orderInfo);
        }


        /// <summary>
        /// 扫码
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public bool doSearchBarcode(string barcode)
        {
            // Both overloads end in doBarcodeOneEventBeanOpt, which picks the handling from the
            // code's prefix and length.
            return doSearchBarcode(barcode, false);
        }
        
        /// <summary>
        /// 扫码
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="isSearchBox"></param>
        /// <returns></returns>
        public bool doSearchBarcode(string barcode, bool isSearchBox)
        {
            return doBarcodeOneEventBeanOpt(barcode, isSearchBox);
        }

        /// <summary>
        /// Shortcut that treats the code as scanned rather than typed.
        /// </summary>
        public bool insertByBarcode(string barcode)
        {
            return insertByBarcode(barcode, false);
        }

        /// <summary>
        /// 条码扫描：一品多码的条码按主码(vid)合并到同一行并用主码价格，其他条码按条码合并。
        /// 本地没有的条码打开新商品录入窗口；录入成功后由 ShowAddGoodsDlg 重新扫描。
        /// Typed (isSearchBox) and scanned codes are looked up alike.
        /// </summary>
        public bool insertByBarcode(string barcode, bool isSearchBox)
        {
            // vid stays empty unless the bar code is an active multi-code entry for this shop. It
            // then holds the virtual goods id shared by all codes of that product.
            string vid = "";
            using (var dao = new likedbEntities())
            {
                var multiCode = dao.tbl_MultiCodeAssociationInfo.Where(c => c.goodsBarCode == barcode && c.shopId == this.mShopId && c.delFlg == "0");
                if (multiCode.Any())
                {
                    vid = multiCode.First().virtualGoodsId;
                }
            }

            // Multi-code goods merge by vid, so a second code of the same product adds to the
            // existing row; plain codes merge by bar code instead. In both cases the existing row
            // grows by one and no goods lookup is made.
            if (vid != "" && OrderDetailInfo.Any(c => vid.Equals(c.vid)))
            {
                scanExistedVid(vid);
                return true;
            }
            if (vid == "" && OrderDetailInfo.Any(c => barcode.Equals(c.goodsBarCode)))
            {
                scanExisted(barcode);
                return true;
            }

            // Unknown locally: the new-goods dialog opens and, if the entry succeeds, rescans the
            // code itself. This call still returns false.
            tbl_GoodsInfo goodsInfo = caldeLixDao.ScanBarcode(barcode, mShopId);
            if (goodsInfo == null)
            {
                ShowAddGoodsDlg(barcode);
                return false;
            }
            // For multi-code goods the row takes the virtual product's name, prices and bid, so
            // every associated bar code sells at the same price. If the virtual record is missing
            // or deleted, the scanned goods keeps its own values.
            if (vid != "")
            {
                using (var dao = new likedbEntities())
                {
                    var virtualGoods = dao.tbl_VirtualGoodsInfo.Where(c => c.virtualGoodsId == vid && c.shopId == this.mShopId && c.delFlg == "0").FirstOrDefault();
                    if (virtualGoods != null)
                    {
                        goodsInfo.goodsName = virtualGoods.virtualGoodsName;
                        goodsInfo.goodsSellPrice = virtualGoods.virtualGoodsSellPrice;
                        goodsInfo.goodsVipSelPrice = virtualGoods.virtualGoodsVipSelPrice;
                        goodsInfo.goodsBid = virtualGoods.virtualGoodsBid;
                    }
                }
            }
            // goodsQuantity of tbl_GoodsInfo is the stock; a scan sells one.
            goodsInfo.goodsQuantity = 1;
            // Creates a new row that carries the vid, which later scans use for merging.
            scanNew(goodsInfo, vid);
            return true;
        }

        
        #region 扫描已经存在订单详细
        /// <summary>
        /// Adds one to the first row with this bar code, then selects and scrolls to it and
        /// refreshes the totals. The new quantity is written on a background task through
        /// UpdateOrderList_DetailInfo, which also counts as a pending write for DoEnter. Rows added
        /// by scanNew keep an empty orderDetailId until the order is hung up or paid.
        /// </summary>
        private void scanExisted(string barcode)
        {
            int index = 0;
            foreach (var item in OrderDetailInfo)
            {
                //这里还需要判断商品是不是一致，一致的话 增加数量并且记录下位置
                if (item.goodsBarCode.Equals(barcode))
                {
                    item.goodsQuantity++;
                    orderList.SelectedIndex = index;
                    updateSummy(item.goodsSellPrice, 1);


                    UpdateOrderList_DetailInfo(item.orderDetailId, item.goodsQuantity, false);
                    orderList.ScrollIntoView(orderList.SelectedItem, orderList.Columns[0]);
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Shown for codes longer than 14 characters that match no other routing rule.
        /// </summary>
        private void ShowErrorBarcode(string barcode)
        {
            ParentWindow.ShowMessage("条码识别错误,请重新扫码。[" + barcode + "]", 1);
        }

        /// <summary>
        /// Reads a 13-character weighed-goods code. Characters 5 to 7 are the PLU code and
        /// characters 8 to 12 the price in hundredths. For 2110042001507 the PLU is 042 and the
        /// price is 150 / 100 = 1.50; at a sell price of 3.00 the quantity becomes 0.5. Non-numeric
        /// characters in either part make double.Parse throw, since there is no catch here.
        /// </summary>
        public bool insertByPluCode13(string barcode)
        {
            bool flag = false;
            string pluCode = barcode.Substring(4, 3);
            string countInfo = barcode.Substring(7, 5);

            double pluCodeD = double.Parse(pluCode);

            double price = double.Parse(countInfo) / 100;
            using (var dao = new likedbEntities())
            {
                // Only active goods of this shop that are sold by weight and carry this PLU code
                // match; the first match is used.
                var goodsInfoBean = from c in dao.tbl_GoodsInfo
                                    where c.pluCode == pluCode && c.shopId == this.mShopId && c.goodsUnit == Consts.GOODS_UNIT_WEIGHT_DB
                                    where c.delFlg.Equals("0")
                                    select c;

                if (goodsInfoBean.Any())
                {
                    //找到对应散称商品
                    var goodsInfo = goodsInfoBean.First();
                    goodsInfo.goodsQuantity = price / goodsInfo.goodsSellPrice;
                    scanNew(goodsInfo, "");
                    flag = true;
                }
                else
                {
                    //没找到对应散称商品
                    ParentWindow.ShowMessage("未找到此散称商品", 2);
                    flag = false;
                }
            }
            return flag;
        }


        /// <summary>
        /// Member chosen while no order exists. IsVip and createNewOrderInfo fall back to it, and
        /// ClearOrderInfo empties it.
        /// </summary>
        private String mVipId = "";

        /// <summary>
        /// Adds a weighed goods record as a new row, keeping the quantity already set on it;
        /// nothing is merged.
        /// </summary>
        public void addPluOrderDetail(tbl_GoodsInfo goodsInfo)
        {
            scanNew(goodsInfo, "");
        }

        /// <summary>
        /// Selects one row and focuses its first cell. The grid must use full-row selection and the
        /// index must be in range, otherwise an ArgumentException is thrown. If virtualization has
        /// not created the row yet, the grid scrolls to the item and the container is fetched
        /// again.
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
            object item = dataGrid.Items[rowIndex];
            dataGrid.SelectedItem = item;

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
        /// Finds a column's cell inside a row. It searches the row's visual tree for the cells
        /// presenter and applies the template first if the presenter is not there yet. A missing
        /// cell is scrolled into view before a second try. Returns null when the row or the
        /// presenter is missing.
        /// </summary>
        public static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    rowContainer.ApplyTemplate();
                    presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                if (presenter != null)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    if (cell == null)
                    {
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T in
        /// pre-order, or null when there is none. The starting object itself is not tested.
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
                T childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Only 8- and 13-character entries are treated as bar codes; anything else is ignored.
        /// Focus returns to the grid in both cases.
        /// </summary>
        private void searchBoxEnterProc(string keyword)
        {
            if (keyword.Length == 8 || keyword.Length == 13)
            {
                doSearchBarcode(keyword);
            }
            orderList.Focus();
        }

        /// <summary>
        /// Adds goods chosen in the search or quick-cash dialogs. Unlike scanNew, rows merge by
        /// goodsId, except for id 000000, which FinishTmpCashConfirm gives to items without a bar
        /// code, so each such amount stays a separate row. A merged row does not have its new
        /// quantity written to the database here.
        /// </summary>
        public void addOrderDetail(tbl_GoodsInfo goodsInfo)
        {
            if (_orderInfo == null || string.IsNullOrEmpty(_orderInfo.orderId))
            {
                //新订单
                orderDetailId = 0;
                //null 订单生成
                createNewOrderInfo(mShopId, mUserId);
            }

            OrderDetailInfo orderDetailInfo = new OrderDetailInfo();
            orderDetailInfo.goodsId = goodsInfo.goodsId;
            orderDetailInfo.orderId = _orderInfo.orderId;

            bool isExisted = false;
            int index = 0;

            if (!orderDetailInfo.goodsId.Equals("000000"))
            {
                foreach (var item in OrderDetailInfo)
                {
                    if (item.goodsId.Equals(orderDetailInfo.goodsId))
                    {
                        item.goodsQuantity++;
                        isExisted = true;
                        orderList.SelectedIndex = index;
                        updateSummy(item.goodsSellPrice, 1);
                        break;
                    }
                    index += 1;
                }
            }

            if (!isExisted)
            {
                orderDetailInfo.orderDetailId = "";
                orderDetailInfo.goodsName = goodsInfo.goodsName;
                orderDetailInfo.goodsQuantity = 1;
                orderDetailInfo.goodsBarCode = goodsInfo.goodsBarCode;
                // The VIP price falls back to the normal price when none above 0 is set, so an
                // item without a VIP price is not counted as free in VIP totals.
                double goodsVipSellPrice = goodsInfo.goodsVipSelPrice > 0 ? goodsInfo.goodsVipSelPrice : goodsInfo.goodsSellPrice;
                orderDetailInfo.goodsVipSellPrice = goodsVipSellPrice;
                orderDetailInfo.goodsSellPrice = goodsInfo.goodsSellPrice;
                orderDetailInfo.goodsBid = goodsInfo.goodsBid;
                orderDetailInfo.orderId = _orderInfo.orderId;
                orderDetailInfo.goodsUnit = goodsInfo.goodsUnit;
                orderDetailInfo.delFlg = "0";
                orderDetailInfo.discountPrice = 0;

                orderList.Focus();
                OrderDetailInfo.Add(orderDetailInfo);
                updateSummy(orderDetailInfo.goodsSellPrice, 1);
                orderList.SelectedIndex = OrderDetailInfo.Count - 1;

            }
            // Scrolls to whichever row was selected above: the merged row or the new last row.
            orderList.ScrollIntoView(orderList.SelectedItem, orderList.Columns[0]);
        }

        private bool doBarcodeOneEventBeanOpt(string barcode)
        {
            return doBarcodeOneEventBeanOpt(barcode, false);
        }

        /// <summary>
        /// Routes a code by prefix and length; the checks run in order and the first match wins. A
        /// 13-character code starting 211 goes to insertByPluCode13. A 13-character code starting
        /// 2400 or 2500 only shows a message, and so do 18-character codes starting 0000000 or 211.
        /// Any other code of up to 14 characters goes to insertByBarcode, and longer ones show the
        /// error message. Returns true only when a row was added or merged.
        /// </summary>
        private bool doBarcodeOneEventBeanOpt(string barcode, bool isSearchBox)
        {
            bool flg = false;
            //0000000方短开头的为临时商品 24 开头 补零
            string prefix3 = "";
            // The prefixes stay empty for codes too short to contain them, so short codes fall
            // through to the length checks.
            if (barcode.Length > 3)
            {
                prefix3 = barcode.Substring(0, 3);
            }

            string prefix7 = "";
            if (barcode.Length > 7)
            {
                prefix7 = barcode.Substring(0, 7);
            }
            Console.Out.WriteLine(prefix3);
            if (prefix7.Equals("0000000") && barcode.Length == 18)
            {
                ParentWindow.ShowMessage("临时散称商品，无法识别。", 1);
            }
            else if (prefix3.Equals("211") && barcode.Length == 18)
            {
                //这个是18位编码器生成的散称码，需要特殊处理
                ParentWindow.ShowMessage("18位散称商品，无法识别。", 1);
            }
            else if (prefix3.Equals("211") && barcode.Length == 13)
            {
                //散称码处理
                flg = insertByPluCode13(barcode);
            }
            else if (barcode.Length == 13 &&
                (barcode.StartsWith("2400") || barcode.StartsWith("2500")))
            {
                ParentWindow.ShowMessage("24，25开头临时散称商品，无法识别。", 1);
            }
            else if (prefix7.Equals("0000000") && (barcode.Length == 13 || barcode.Length == 12))
            {
                ParentWindow.ShowMessage("临时散称商品，无法识别。", 1);
            }
            else if (barcode.Length <= 14)
            {
                //扫码入库
                flg = insertByBarcode(barcode, isSearchBox);
            }
            else
            {
                ShowErrorBarcode(barcode);
            }

            return flg;
        }

        #endregion

        /// <summary>
        /// Same as scanExisted, but the row is found by vid and selected by item. Any exception,
        /// including none of the rows having this vid, is swallowed, and the order stays as it was
        /// up to that point.
        /// </summary>
        private void scanExistedVid(string vid)
        {
            try
            {
                OrderDetailInfo _tmp_orderDetailInfo = OrderDetailInfo.Where(c => c.vid == vid).First();
                _tmp_orderDetailInfo.goodsQuantity++;
                orderList.SelectedItem = _tmp_orderDetailInfo;
                updateSummy(_tmp_orderDetailInfo.goodsSellPrice, 1);

                UpdateOrderList_DetailInfo(_tmp_orderDetailInfo.orderDetailId, _tmp_orderDetailInfo.goodsQuantity, false);

                orderList.ScrollIntoView(orderList.SelectedItem, orderList.Columns[0]);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Appends a new row, creating the order first if there is none. orderDetailId stays empty
        /// until hang-up or payment assigns one. The quantity comes from the goods record: 1 for
        /// scans, computed for weighed goods.
        /// </summary>
        private void scanNew(tbl_GoodsInfo goodsInfo, string vid)
        {
            if (_orderInfo == null || string.IsNullOrEmpty(_orderInfo.orderId))
            {
                //新订单
                orderDetailId = 0;
                //null 订单生成
                createNewOrderInfo(mShopId, mUserId);
            }

            OrderDetailInfo orderDetailInfo = new OrderDetailInfo();
            orderDetailInfo.vid = vid;
            orderDetailInfo.goodsId = goodsInfo.goodsId;
            orderDetailInfo.orderId = _orderInfo.orderId;
            //没有找到一样的
            orderDetailInfo.orderDetailId = "";
            double goodsVipSellPrice = goodsInfo.goodsVipSelPrice > 0 ? goodsInfo.goodsVipSelPrice : goodsInfo.goodsSellPrice;
            orderDetailInfo.goodsVipSellPrice = goodsVipSellPrice;
            //订单详情
            orderDetailInfo.goodsName = goodsInfo.goodsName;
            orderDetailInfo.goodsQuantity = goodsInfo.goodsQuantity;
            orderDetailInfo.goodsBarCode = goodsInfo.goodsBarCode;
            orderDetailInfo.goodsSellPrice = goodsInfo.goodsSellPrice;
            orderDetailInfo.goodsBid = goodsInfo.goodsBid;
            orderDetailInfo.orderId = _orderInfo.orderId;
            orderDetailInfo.goodsUnit = goodsInfo.goodsUnit;
            //"购物车删除flg(0-正常 1-已删除)  条码扫描进来的全部为0",
            orderDetailInfo.delFlg = "0";
            OrderDetailInfo.Add(orderDetailInfo);
            updateSummy(orderDetailInfo.goodsSellPrice, 1);
            orderList.SelectedIndex = OrderDetailInfo.Count - 1;
            orderList.ScrollIntoView(orderList.SelectedItem, orderList.Columns[0]);
        }

        /// <summary>
        /// Writes one row on a new task and returns at once.
        /// </summary>
        private void UpdateOrderDetailInfoTask(CaldeLix.bean.db.OrderDetailInfo orderDetail)
        {
            Task task = new Task(() =>
            {
                UpdateOrderDetailInfoFunc(orderDetail);
            });
            task.Start();
        }

        private void UpdateOrderDetailInfoFunc(CaldeLix.bean.db.OrderDetailInfo orderDetail)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetail);
        }


        /// <summary>
        /// Window message hook. It logs every message except the listed paint, erase, activation
        /// and similar ones, and it swallows Alt+F4 and every key-down or system key-down message.
        /// It returns zero in every case, and handled is set only for those key messages.
        /// </summary>
        public nint WndProc(nint hwnd, int msg, IntPtr wParam, nint lParam, ref bool handled)
        {
            Console.Out.WriteLine("WndProc:msg[" + msg + "] [" + wParam.ToInt32() + "]");
            switch (msg)
            {
                case 0x000f:   // WM_PAINT
                case 0x0014:   // 20  WM_ERASEBKGND Sent when the window background must be erased (for example, when a window is resized).
                case 0x001c:   // 28  WM_ACTIVATEAPP Sent when a window belonging to a different application than the active window is about to be activated.
                case 0x0046:
                case 0x0047:
                case 0x007f:
                case 0x0080:
                case 0x0085://WM_NCPAINT
                case 0x0088:
                    break;
                default:
                    CaldeLix.utils.Utils.ShowDebug("WndProc" + msg.ToString());
                    break;
            }
            // Alt+F4 arrives as WM_SYSKEYDOWN with VK_F4; marking it handled stops the default
            // close.
            if (msg == WM_SYSKEYDOWN && wParam.ToInt32() == VK_F4)
            {
                handled = true;
                return IntPtr.Zero;
            }

            if (msg == Consts.WM_KEYDOWN || msg == WM_SYSKEYDOWN)
            {
                CaldeLix.utils.Utils.ShowDebug("msg");
                // The first key only starts the clock, so the buffer is not cleared on it.
                if (isFirst)
                {
                    lastDateTime = DateTime.Now;
                    isFirst = false;
                }
                // Key codes 48 to 57 are converted by Utils.getInputCode and appended. A gap
                // longer than Consts.SCAN_ONE_INTERVAL_MSC since the previous key starts a fresh
                // buffer, which separates a fast scanner burst from earlier input.
                if (48 <= wParam.ToInt32() && wParam.ToInt32() <= 57)
                {
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        sb.Clear();
                    }
                    sb.Append(CaldeLix.utils.Utils.getInputCode(wParam.ToInt32()));
                }
                else if (13 == wParam.ToInt32())
                {
                    //扫码回车が入力される場合
                }
                // Every key-down that reaches this point is consumed here.
                handled = true;
                lastDateTime = DateTime.Now;
                return IntPtr.Zero;
            }
            return IntPtr.Zero;
        }

        private void StartWndProcHandler()
        {
        }

        private void CloseMe(object sender, RoutedEventArgs e)
        {
        }

        /***
         * 增加商品
         */
        private void ClickAddGoods(object sender, RoutedEventArgs e)
        {
            ShowSearchDlg();
        }

        /// <summary>
        /// 取单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_BtnGetList(object sender, RoutedEventArgs e)
        {
            DoPickUp();
        }

        /// <summary>
        /// 挂单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_BtnHangUp(object sender, RoutedEventArgs e)
        {
            DoHangUp();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_BtnDelOrder(object sender, RoutedEventArgs e)
        {
            _Click_BtnDelOrder();
        }

        /// <summary>
        /// 删除单
        /// </summary>
        public void _Click_BtnDelOrder()
        {
            if (_orderInfo != null)
            {
                DelOrderConfirm();
            }
        }

        /// <summary>
        /// 删除下单
        /// </summary>
        public void DelOrderConfirm()
        {
            string msg = "确定删除当前订单吗？";
            bool? dr = new ConfirmDialogWindow(msg) { Owner = ParentWindow }.ShowDialog();
            if (dr == true)
            {
                if (_orderInfo != null)
                {
                    // The order is destroyed synchronously on the UI thread. Then the hang-up list
                    // page, if set, drops it, the page resets and the pole display goes back to 0.
                    caldeLixDao.DestoryOrderInfo(_orderInfo.orderId);
                    if (PAGE_BACK_ORDER != null)
                    {
                        PAGE_BACK_ORDER.UpdateTmpHangUpList(_orderInfo, true);
                    }
                    ClearOrderInfo();
                    _parentWin.ShowMessage("订单已成功删除。", 0);
                    PoleDisplayer.Display(0, PoleDisplayType.Total);
                }
            }
        }

        private void DoAddTmpGoods()
        {
            FinishTmpCashConfirm();
        }

        /// <summary>
        /// Quick sale of an item without a bar code. It requires the same permission that shows the
        /// quick-pay button. The dialog is seeded with the current total, and the amount entered
        /// becomes one count-unit row under goods id 000000, with a bid of 80 percent of that
        /// amount.
        /// </summary>
        private void FinishTmpCashConfirm()
        {
            if (!App.permissionManager.HasPermission("003"))
            {
                return;
            }

            QuickCashPayWindow dialog = new QuickCashPayWindow(((SettleVM)this.DataContext).model.COUNT_PRICE);
            dialog.Owner = _parentWin;

            bool? dr = dialog.ShowDialog();
            if (dr == true)
            {
                try
                {
                    tbl_GoodsInfo goodsInfo = new tbl_GoodsInfo();
                    goodsInfo.goodsName = "无条码商品";
                    goodsInfo.goodsId = "000000";
                    goodsInfo.goodsUnit = Consts.GOODS_UNIT_COUNT_DB;
                    goodsInfo.goodsQuantity = 1;
                    goodsInfo.goodsSellPrice = double.Parse(dialog.cash.Text);
                    // The bid is rounded by formatting with F and parsing back: under the default
                    // two decimal digits, 3.33 * 0.8 = 2.664 becomes 2.66. An unreadable amount
                    // makes double.Parse throw, and the catch reports it.
                    goodsInfo.goodsBid = double.Parse(string.Format("{0:F}", goodsInfo.goodsSellPrice * 0.8));
                    goodsInfo.goodsBarCode = "";
                    addOrderDetail(goodsInfo);
                }
                catch (Exception ee)
                {
                    ParentWindow.ShowMessage("金额格式错误，请重新输入。", 1);
                }
            }
        }


        /// <summary>
        /// Opens the cash payment dialog whenever an order exists, even one with no rows.
        /// </summary>
        public void FishCashPay()
        {
            if (_orderInfo != null)
            {
                FinishCashPayOrderConfirm();
            }
        }

        /// <summary>
        /// Completes a cash payment for the current order with the received amount and the change;
        /// nothing happens when there is no order.
        /// </summary>
        public void FinishCashPay(double cashReceipt, double oddChange, double pay, double preferentialPrice)
        {
            if (_orderInfo != null)
            {
                PayFinish(_orderInfo, cashReceipt, oddChange, preferentialPrice, Consts.SET_PAY_WAY.CASH_PAY);
            }
        }

        /// <summary>
        /// Opens the line editor for the selected row, with the member flag. A discount is kept
        /// only when it is above 0 and below the dialog's goods price; anything else resets it to
        /// 0. After either case the totals are recomputed.
        /// </summary>
        public void ShowDisCountWindows()
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;

            if (orderDetailInfo == null)
            {
                return;
            }

            ChangeOrderDetailWindow dialog = new ChangeOrderDetailWindow(orderDetailInfo, this, IsVip());
            dialog.Owner = _parentWin;
            bool? dr = dialog.ShowDialog();
            if (dr == true)
            {
                if (dialog.vm.model.discountPrice > 0 && dialog.vm.model.goodsPrice > dialog.vm.model.discountPrice)
                {
                    orderDetailInfo.discountPrice = dialog.vm.model.discountPrice;
                }
                else
                {
                    orderDetailInfo.discountPrice = 0;
                }
                
                discountSave();
            }
        }

        /// <summary>
        /// Amount due: the discounted total of the active price list when it is above 0, otherwise
        /// the plain total. updateSummy stores 0 as the discounted total when no discount changes
        /// the sum, so 0 means no discount. Example: two rows at 5.00 with one discounted to 4.00
        /// give a plain total of 10 and an amount due of 9; without the discount the amount due is
        /// 10.
        /// </summary>
        private double getShouldPay()
        {
            double shouldPay = 0;
            if (IsVip())
            {
                if (vm.model.discountedTotalVipPrice > 0)
                {
                    shouldPay = vm.model.discountedTotalVipPrice;
                }
                else
                {
                    shouldPay = vm.model.COUNT_VIP_PRICE;
                }
            }
            else
            {
                if (vm.model.discountedTotalPrice > 0)
                {
                    shouldPay = vm.model.discountedTotalPrice;
                }
                else
                {
                    shouldPay = vm.model.COUNT_PRICE;
                }
            }
            return shouldPay;
        }

        /// <summary>
        /// Lays the dialog over the parent with a 1-pixel inset and a 30-pixel strip left at the
        /// top. A parent at (100, 50) sized 1024x768 gives a dialog at (101, 81) sized 1022x736.
        /// </summary>
        private void MovePayWindow(Window dialog, Window main)
        {
            int topMargin = 30;
            dialog.Left = main.Left + 1;
            dialog.Top = main.Top + topMargin + 1;
            dialog.Width = main.Width - 2;
            dialog.Height = main.Height - topMargin - 2;
        }

        /// <summary>
        /// Enter-key payment: shows the cash dialog for the amount due. If the dialog returns true
        /// with a bar code, that code is added to the order through the normal routing. If it
        /// returns false, the amount due goes back on the pole display.
        /// </summary>
        public void FinishPayConfirm()
        {
            vm.model.PAYMENT_MODE = "现金";
            double pay = getShouldPay();

            PayWindow dialog = new PayWindow(Consts.SET_PAY_WAY.CASH_PAY, pay, this);
            dialog.Owner = _parentWin;
            MovePayWindow(dialog, _parentWin);
            bool? dr = dialog.ShowDialog();

            string barcode = dialog.barcode;
            if (dr == true)
            {
                if (!string.IsNullOrEmpty(barcode))
                {
                    Console.WriteLine("条码： " + barcode);

                    this.doBarcodeOneEventBeanOpt(barcode);
                }
            }
            else if (dr == false)
            {
                PoleDisplayer.Display(pay, PoleDisplayType.Total);
            }
        }

        /// <summary>
        /// Cash payment dialog used by F1 and other entry points; the result is handled as in
        /// FinishPayConfirm.
        /// </summary>
        public void FinishCashPayOrderConfirm()
        {
            vm.model.PAYMENT_MODE = "现金";
            double pay = getShouldPay();

            PayWindow dialog = new PayWindow(Consts.SET_PAY_WAY.CASH_PAY, pay, this);
            dialog.Owner = _parentWin;
            MovePayWindow(dialog, _parentWin);


            bool? dr = dialog.ShowDialog();
            if (dr == true && !string.IsNullOrEmpty(dialog.barcode))
            {
                this.doBarcodeOneEventBeanOpt(dialog.barcode);
            }
            if (dr == false)
            {
                PoleDisplayer.Display(pay, PoleDisplayType.Total);
            }
        }

        /// <summary>
        /// Alipay dialog; only the payment way and the mode label differ from the cash flow.
        /// </summary>
        public void FinishAliPayOrderConfirm()
        {
            vm.model.PAYMENT_MODE = "支付宝";
            double pay = getShouldPay();

            PayWindow dialog = new PayWindow(Consts.SET_PAY_WAY.ALI_PAY, pay, this);
            dialog.Owner = _parentWin;


            MovePayWindow(dialog, _parentWin);


            bool? dr = dialog.ShowDialog();
            string barcode = dialog.barcode;

            if (dr == true)
            {
                if (!string.IsNullOrEmpty(barcode))
                {
                    Console.WriteLine("条码： " + barcode);

                    this.doBarcodeOneEventBeanOpt(barcode);
                }
            }
            else if (dr == false)
            {
                PoleDisplayer.Display(pay, PoleDisplayType.Total);
            }
        }

        /// <summary>
        /// Completes an Alipay payment with no cash received and no change.
        /// </summary>
        public void FinishAliPay(double preferentialPrice)
        {
            if (_orderInfo != null)
            {
                PayFinish(_orderInfo, 0, 0, preferentialPrice, Consts.SET_PAY_WAY.ALI_PAY);
            }
        }


        /// <summary>
        /// WeChat dialog; the result is handled as in the cash and Alipay flows.
        /// </summary>
        public void FinishWxPayOrderConfirm()
        {
            vm.model.PAYMENT_MODE = "微信";
            double pay = getShouldPay();


            PayWindow dialog = new PayWindow(Consts.SET_PAY_WAY.WEINXIN_PAY, pay, this);
            dialog.Owner = _parentWin;
            MovePayWindow(dialog, _parentWin);

            bool? dr = dialog.ShowDialog();


            string barcode = dialog.barcode;

            if (dr == true)
            {
                if (!string.IsNullOrEmpty(barcode))
                {
                    Console.WriteLine("条码： " + barcode);

                    this.doBarcodeOneEventBeanOpt(barcode);
                }
            }
            else if (dr == false)
            {
                PoleDisplayer.Display(pay, PoleDisplayType.Total);
            }
        }

        public void FinishWxPay(double preferentialPrice)
        {
            if (_orderInfo != null)
            {
                PayFinish(_orderInfo, 0, 0, preferentialPrice, Consts.SET_PAY_WAY.WEINXIN_PAY);
            }
        }

        /// <summary>
        /// Signature of PayFinishFunc, so PayFinishTask can marshal it onto the UI thread.
        /// </summary>
        public delegate void DelPayFinish(CaldeLix.printer.OrderInfoPrint orderInfoPrint, tbl_OrderInfo orderInfo, List<OrderDetailInfo> tmpDetailList, double preferentialPrice);

        /// <summary>
        /// Shows a WinForms message box from a new task, so the caller is not blocked while the box
        /// is open.
        /// </summary>
        private void ShowUiMsg(string msg)
        {
            Task task = new Task(() =>
            {
                ShowUiMsgTask(msg);
            });
            task.Start();
        }

        private void ShowUiMsgTask(string msg)
        {
            System.Windows.Forms.MessageBox.Show(msg);
        }

        public delegate void DelUpLinkFunc(string[] obj);

        /// <summary>
        /// Default upload callback. When the first element equals Consts.HTTP_OK, the current time
        /// is stored as the last upload time; other results are ignored.
        /// </summary>
        public void EmptyUpLinkFunc(string[] obj)
        {
            if (Consts.HTTP_OK == obj[0])
            {
                Utils.SetLocalVal("LAST_UPLOAD_SYN_TIME", Utils.ConvertDateTimeToInt(DateTime.Now).ToString());
            }
        }

        /// <summary>
        /// Optional upload callback; when set, UpLinkTask uses it instead of EmptyUpLinkFunc.
        /// </summary>
        public Page_OrderList.DelUpLinkFunc callback;

        /// <summary>
        /// Hang-up list page notified when an order is deleted or paid; when it is null, the
        /// notification is skipped.
        /// </summary>
        private Page_Back_Order PAGE_BACK_ORDER;

        private Window_InsertGoods PAGE_ADD_GOODS;

        /// <summary>
        /// Finishes a payment in a fixed order. The order and every row are copied, the receipt is
        /// built and the drawer opened from those copies, storage runs on a task, and only then is
        /// the page cleared. The copies are needed because ClearOrderInfo empties the live rows and
        /// nulls _orderInfo while the task is still working. TotalPrice is read through
        /// getShouldPay before the clear, because clearSummy zeroes the totals.
        /// </summary>
        private void PayFinish(tbl_OrderInfo orderInfo, double cashReceipt, double oddChange, double preferentialPrice, Consts.SET_PAY_WAY payType)
        {

            tbl_OrderInfo tmpOrderInfo = new tbl_OrderInfo();
            caldeLixDao.Copy(tmpOrderInfo, orderInfo);

            tmpOrderInfo.cashReceipt = cashReceipt;
            tmpOrderInfo.oddChange = oddChange;
            tmpOrderInfo.preferentialPrice = preferentialPrice;

            // For members the stored amounts are the VIP totals; the discounted VIP total is 0
            // when no discount applies.
            if (IsVip())
            {
                tmpOrderInfo.saleAmount = vm.model.COUNT_VIP_PRICE;
                tmpOrderInfo.discountedTotalPrice = vm.model.discountedTotalVipPrice;
                tmpOrderInfo.vipId = _orderInfo.vipId;
            }
            
            List<OrderDetailInfo> tmpDetailList = new List<OrderDetailInfo>();
            foreach (var item in this.OrderDetailInfo)
            {
                // Each row is copied, so the background task owns its own objects.
                OrderDetailInfo tmp = new OrderDetailInfo(item);
                //将vip价格，转化给售价
                if (IsVip())
                {
                    tmp.goodsSellPrice = tmp.goodsVipSellPrice;
                }
                tmpDetailList.Add(tmp);
            }

            OrderInfoPrint orderInfoPrint = new OrderInfoPrint();
            orderInfoPrint.OrderCreateTime = vm.model.ORDER_TIME;
            orderInfoPrint.cashReceipt = cashReceipt;
            orderInfoPrint.oddChange = oddChange;
            orderInfoPrint.PreferentialPrice = preferentialPrice;
            orderInfoPrint.TotalPrice = getShouldPay();
            orderInfoPrint.Crashier = vm.model.CLERK_ID;
            orderInfoPrint.PayMode = payType;

            ResetCurrentOrderInfo(orderInfoPrint, orderInfo, tmpDetailList, true, true, false);

            Task task = new Task(() =>
            {
                PayFinishTask(orderInfoPrint, tmpOrderInfo, tmpDetailList, preferentialPrice, payType);
            });
            task.Start();

            ClearOrderInfo();

            _parentWin.ShowMessage("结账完成。", 0);
        }

        public delegate void DelShowUIConfirm();

        /// <summary>
        /// Runs on a background task. New rows get the order id plus a three-digit sequence that
        /// continues from the value caldeLixDao returns: a return of 2 gives the suffixes 003, 004
        /// and so on. The order is then marked finished and paid with code 01, 02 or 03 for cash,
        /// Alipay or WeChat, 01 for any other way. Finally PayFinishFunc runs on the UI thread.
        /// </summary>
        private void PayFinishTask(OrderInfoPrint orderInfoPrint, tbl_OrderInfo orderInfo, List<OrderDetailInfo> tmpDetailList, double preferentialPrice, Consts.SET_PAY_WAY payType)
        {
            //设置orderDetailId
            int orderDetailId = caldeLixDao.GetOrderDetailInfoList(orderInfo.orderId, true) + 1;
            foreach (var tmpDetail in tmpDetailList)
            {
                if (string.IsNullOrEmpty(tmpDetail.orderDetailId))
                {
                    tmpDetail.orderDetailId = tmpDetail.orderId + orderDetailId.ToString("D3");
                    orderDetailId++;
                }
                //修改订单
                caldeLixDao.UpdateOrderDetailInfo(tmpDetail);
            }

            caldeLixDao.UpdateOrderInfoFinish(orderInfo);

            string payTp = "01";
            if (Consts.SET_PAY_WAY.CASH_PAY == payType)
            {
                payTp = "01";
            }
            else if (Consts.SET_PAY_WAY.ALI_PAY == payType)
            {
                payTp = "02";
            }
            else if (Consts.SET_PAY_WAY.WEINXIN_PAY == payType)
            {
                payTp = "03";
            }

            caldeLixDao.UpdateOrderStatus(orderInfo.vipId, orderInfo.orderId, caldeLixDao.ORDER_STATUS_OK, orderInfo.orderPicName, payTp);

            //刷新挂单页面
            DelPayFinish df = new DelPayFinish(PayFinishFunc);
            // Invoke blocks this task until the UI thread has run PayFinishFunc.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, df, orderInfoPrint,  orderInfo, tmpDetailList, preferentialPrice);
        }


        /// <summary>
        /// UI-thread part of a payment: refreshes the hang-up list page if one is set, then starts
        /// the upload.
        /// </summary>
        public void PayFinishFunc(CaldeLix.printer.OrderInfoPrint orderInfoPrint, tbl_OrderInfo orderInfo, List<OrderDetailInfo> tmpDetailList, double preferentialPrice)
        {
            if (PAGE_BACK_ORDER != null)
            {
                PAGE_BACK_ORDER.UpdateTmpHangUpList(orderInfo, true);
            }

            UpLink();
        }

        /***
         * 上传服务器
         */
        private void UpLink()
        {
            // The upload runs off the UI thread, and nothing waits for it.
            Task task = new Task(() =>
            {
                UpLinkTask();
            });
            task.Start();
        }

        /// <summary>
        /// 上传服务器
        /// </summary>
        private void UpLinkTask()
        {
            // The request is filled from the local shop record, then stamped with the shop id and
            // the stored tablet serial number before sending.
            CaldeLix.bean.request.UploadShopInfoReq uploadShopInfoReq = new CaldeLix.bean.request.UploadShopInfoReq();

            caldeLixDao.GetShopInfo(uploadShopInfoReq, mShopId);

            uploadShopInfoReq.shopId = mShopId;
            uploadShopInfoReq.tabletSerialnNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            //上传数据
            Uplink uplink = new Uplink();
            if (callback != null)
            {
                uplink.doUpLink(uploadShopInfoReq, callback);
            }
            else
            {
                uplink.doUpLink(uploadShopInfoReq, new DelUpLinkFunc(EmptyUpLinkFunc));
            }
        }

        /***
         * 退出
         */
        private void QuitConfirm()
        {
            // Setting DialogResult closes the parent window; this is valid only when the parent
            // was opened with ShowDialog.
            ConfirmDialogWindow dialog = new ConfirmDialogWindow("确定退出吗");
            bool? dr = dialog.ShowDialog();
            if (dr == true)
            {
                ParentWindow.DialogResult = true;
            }
        }


        /// <summary>
        /// Opens the hang-up list. On OK the chosen order is loaded and the page's hang-up counter
        /// goes down by one but never below 0, so 3 becomes 2 and 0 stays 0. CORNER_NUM must hold
        /// an integer for int.Parse. The local window is separate from the PAGE_BACK_ORDER field.
        /// </summary>
        private void NavigateBackOrder()
        {
            Windows_HangUp PAGE_BACK_ORDER = new Windows_HangUp();
            PAGE_BACK_ORDER.Owner = _parentWin;
            bool? dr = PAGE_BACK_ORDER.ShowDialog();
            if (dr == true)
            {
                Select(PAGE_BACK_ORDER.orderInfo);
                container.vm.model.CORNER_NUM = Math.Max(0, int.Parse(container.vm.model.CORNER_NUM) - 1).ToString();
            }
        }


        private void NavigateAddGoods()
        {
        }

        private void kemyFrame_ContentRendered(object sender, EventArgs e)
        {
        }

        public void Pay()
        {
        }

        /// <summary>
        /// Adds one goods record through addOrderDetail, which merges by goodsId.
        /// </summary>
        public void Select(tbl_GoodsInfo orderInfo)
        {
            addOrderDetail(orderInfo);
        }

        /// <summary>
        /// Fills the header from an order record. It sets the id and the time in the form
        /// yyyy年MM月dd HH:mm, or an empty time when the id is empty. The clerk is the session user's
        /// name, and payment codes 01, 02 and 03 get their labels. A null order blanks every field.
        /// </summary>
        private void updateOrderInfoUI(tbl_OrderInfo orderInfo)
        {
            if (orderInfo == null)
            {
                vm.model.ORDER_ID = "";
                vm.model.ORDER_TIME = "";
                vm.model.PAYMENT_MODE = "";
                vm.model.CLERK_ID = "";
                return;
            }

            vm.model.ORDER_ID = orderInfo.orderId;
            if (string.IsNullOrEmpty(orderInfo.orderId))
            {
                vm.model.ORDER_TIME = "";
            }
            else
            {
                vm.model.ORDER_TIME = orderInfo.orderTime.ToString("yyyy年MM月dd HH:mm");
            }
            vm.model.CLERK_ID = mUserNm;

            if (orderInfo.paymentMode == "01")
            {
                vm.model.PAYMENT_MODE = "现金";
            }
            else if (orderInfo.paymentMode == "02")
            {
                vm.model.PAYMENT_MODE = "支付宝";
            }
            else if (orderInfo.paymentMode == "03")
            {
                vm.model.PAYMENT_MODE = "微信";
            }
            else
            {
                vm.model.PAYMENT_MODE = "";
            }
        }

        /// <summary>
        /// Same header fill for the other order type, which keeps its time in orderDateTime.
        /// ClearOrderInfo calls it with null to blank the header.
        /// </summary>
        private void updateOrderInfoUI(CaldeLix.bean.db.OrderInfo orderInfo)
        {
            if (orderInfo == null)
            {
                vm.model.ORDER_ID = "";
                vm.model.ORDER_TIME = "";
                vm.model.PAYMENT_MODE = "";
                vm.model.CLERK_ID = "";
                return;
            }

            vm.model.ORDER_ID = orderInfo.orderId;
            if (string.IsNullOrEmpty(orderInfo.orderId))
            {
                vm.model.ORDER_TIME = "";
            }
            else
            {
                vm.model.ORDER_TIME = orderInfo.orderDateTime.ToString("yyyy年MM月dd HH:mm");
            }
            vm.model.CLERK_ID = mUserNm;

            if (orderInfo.paymentMode == "01")
            {
                vm.model.PAYMENT_MODE = "现金";
            }
            else if (orderInfo.paymentMode == "02")
            {
                vm.model.PAYMENT_MODE = "支付宝";
            }
            else if (orderInfo.paymentMode == "03")
            {
                vm.model.PAYMENT_MODE = "微信";
            }
            else
            {
                vm.model.PAYMENT_MODE = "";
            }
        }


        /// <summary>
        /// Loads a hung-up order. The header updates at once, the rows load on a task, and a new
        /// copy of the order, with fetchTime set to now, becomes the current one.
        /// </summary>
        public void Select(tbl_OrderInfo orderInfo)
        {
            updateOrderInfoUI(orderInfo);

            // The task starts before _orderInfo is replaced; the rows reach the grid later through
            // InitFunc on the UI thread.
            Task task = new Task(() =>
            {
                Begin(orderInfo.orderId);
            });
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
        /// Loads an order record into the page. The shop and clerk come from the current session,
        /// the timestamps from now, and the delete flag is 0. Because _orderInfo is set first,
        /// IsVip reads this order's vipId and reloads the member; the rows then load on a task.
        /// </summary>
        public void Select(CaldeLix.bean.db.OrderInfo orderInfo)
        {
            updateOrderInfoUI(orderInfo);

            //订单保存
            _orderInfo = new tbl_OrderInfo();
            _orderInfo.orderId = orderInfo.orderId;
            _orderInfo.vipId = orderInfo.vipId;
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


            if (IsVip())
            {
                LoadMember(orderInfo.vipId);
            }

            Task task = new Task(() =>
            {
                Begin(orderInfo.orderId);
            });
            task.Start();
        }

        /// <summary>
        /// Loads the rows off the UI thread and passes a non-null list to InitFunc through a
        /// blocking Dispatcher.Invoke. A null list leaves the grid as it was.
        /// </summary>
        private void Begin(string orderId)
        {
            List<tbl_OrderDetailInfo> infoList = caldeLixDao.GetOrderDetailInfoList(orderId);

            //无论哪种情况，都需要将订单详细表里的FetchData全部清除。
            caldeLixDao.UpdateOrderPickUpStatus(orderId);

            if (infoList != null)
            {
                DelInitFunc d = new DelInitFunc(InitFunc);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d, infoList);
            }
        }

        public delegate void DelInitFunc(List<tbl_OrderDetailInfo> list);

        /// <summary>
        /// Replaces all rows with the stored ones and recomputes the totals. A stored row holds a
        /// single price, so it fills both the normal and the VIP price; for member orders DoHangUp
        /// stores the VIP price there. backQuantity is read with .Value, so each stored row must
        /// have it set. The first row is selected when any exist.
        /// </summary>
        public void InitFunc(List<tbl_OrderDetailInfo> list)
        {
            OrderDetailInfo.Clear();
            clearSummy();

            foreach (var item in list)
            {
                OrderDetailInfo tmp = new OrderDetailInfo();
                tmp.goodsSellPrice = item.goodsSellPrice;
                tmp.goodsVipSellPrice = item.goodsSellPrice;
                tmp.goodsQuantity = item.goodsQuantity;
                tmp.orderDetailId = item.orderDetailId;
                tmp.orderId = item.orderId;
                tmp.goodsId = item.goodsId;
                tmp.goodsBarCode = item.goodsBarCode;
                tmp.goodsName = item.goodsName;
                tmp.goodsUnit = item.goodsUnit;
                tmp.goodsBid = item.goodsBid;
                tmp.backQuantity = item.backQuantity.Value;
                tmp.returnRefundFlg = item.returnRefundFlg;
                tmp.discountPrice = item.discountPrice;
                tmp.delFlg = item.delFlg;
                OrderDetailInfo.Add(tmp);
            }
            updateSummy();
            if (OrderDetailInfo.Count > 0)
            {
                orderList.SelectedIndex = 0;
            }

            //Pay状态
            NavigateAddGoods();
        }

        private void btnRefund_Click(object sender, RoutedEventArgs e)
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
        }

        /// <summary>
        /// Delegates to the parameterless overload, which rebuilds every total from all rows.
        /// </summary>
        private void updateSummy(double price, double flag)
        {
            updateSummy();
        }

        /// <summary>
        /// Recomputes everything from the rows. The count adds the whole quantity of count-unit
        /// rows and 1 for each weighed row, so 3 pieces plus a 0.5 weighed line count as 4. A
        /// discount counts only when it is above 0 and below the sell price, and then it replaces
        /// both the normal and the VIP price of that row. Discounted totals equal to the plain ones
        /// are stored as 0 and their labels are hidden, which getShouldPay relies on.
        /// </summary>
        private void updateSummy()
        {
            int count = 0;
            double countPrice = 0;
            double countVipPrice = 0;
            double discountedTotalPrice = 0;
            double discountedTotalVipPrice = 0;
            bool isVip = IsVip();
            foreach (var item in OrderDetailInfo)
            {

                if (isVip)
                {
                    // The per-row VIP column follows the current member state.
                    item.vipVisiable = Visibility.Visible;
                }
                else
                {
                    item.vipVisiable = Visibility.Collapsed;
                }

                if (item.goodsUnit.Equals(Consts.GOODS_UNIT_COUNT_DB))
                {
                    count += (int)item.goodsQuantity;
                    countPrice += item.goodsQuantity * item.goodsSellPrice;
                    countVipPrice += item.goodsQuantity * item.goodsVipSellPrice;
                }
                else
                {
                    count++;
                    countPrice += item.goodsQuantity * item.goodsSellPrice;
                    countVipPrice += item.goodsQuantity * item.goodsVipSellPrice;
                }

                if (item.discountPrice > 0 && item.discountPrice < item.goodsSellPrice)
                {
                    discountedTotalPrice += item.goodsQuantity * item.discountPrice;
                    discountedTotalVipPrice += item.goodsQuantity * item.discountPrice;
                }
                else
                {
                    discountedTotalPrice += item.goodsQuantity * item.goodsSellPrice;
                    discountedTotalVipPrice += item.goodsQuantity * item.goodsVipSellPrice;
                }
            }
            

            // The pole display shows the discounted total before it can be zeroed below, so it
            // shows the full amount due even when there is no discount.
            vm.model.COUNT = count;
            vm.model.COUNT_PRICE = countPrice;
            vm.model.COUNT_VIP_PRICE = countVipPrice;
            if (IsVip())
            {
                PoleDisplayer.Display(discountedTotalVipPrice, PoleDisplayType.Total);
            }
            else
            {
                PoleDisplayer.Display(discountedTotalPrice, PoleDisplayType.Total);
            }

            string lastGoodsName;

            // The order's picture name is the first row's goods name, or 空 when there are no rows.
            if (OrderDetailInfo.Count > 0)
            {
                lastGoodsName = OrderDetailInfo.First().goodsName;
            }
            else
            {
                lastGoodsName = "空";
            }

            if (discountedTotalPrice == countPrice)
            {
                discountedTotalPrice = 0;
                vm.model.discountVisiable = Visibility.Collapsed;
            }
            else
            {
                vm.model.discountVisiable = Visibility.Visible;
            }
            vm.model.discountedTotalPrice = discountedTotalPrice;

            if (discountedTotalVipPrice == countVipPrice)
            {
                discountedTotalVipPrice = 0;
                vm.model.discountVipVisiable = Visibility.Collapsed;
            }
            else
            {
                vm.model.discountVipVisiable = Visibility.Visible;
            }
            vm.model.discountedTotalVipPrice = discountedTotalVipPrice;
            

            //更新内容
            if (_orderInfo != null)
            {
                if (IsVip())
                {
                    //全局订单
                    UpdateOrderInfo(lastGoodsName, vm.model.COUNT_VIP_PRICE, discountedTotalVipPrice);
                }
                else
                {
                    //全局订单
                    UpdateOrderInfo(lastGoodsName, vm.model.COUNT_PRICE, discountedTotalPrice);
                }
            }
        }

        /// <summary>
        /// Member state: the current order's vipId once an order exists, otherwise the pending
        /// mVipId. A null or empty id means no member.
        /// </summary>
        private bool IsVip()
        {
            if (_orderInfo != null)
            {
                return !string.IsNullOrEmpty(_orderInfo.vipId);
            } else
            {
                return !string.IsNullOrEmpty(mVipId);
            }
        }

        /// <summary>
        /// Zeroes the totals on the view model and hides the discount labels; the rows are
        /// untouched.
        /// </summary>
        private void clearSummy()
        {
            vm.model.COUNT = 0;
            vm.model.COUNT_PRICE = 0;
            vm.model.COUNT_VIP_PRICE = 0;

            vm.model.discountedTotalPrice = 0;
            vm.model.discountedTotalVipPrice = 0;
            vm.model.discountVisiable = Visibility.Collapsed;
            vm.model.discountVipVisiable = Visibility.Collapsed;
        }

        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            plus();
        }

        /// <summary>
        /// Raises the selected row by 1 for count units or by 0.01 for weighed goods. Weighed
        /// amounts are rounded to two decimals, away from zero, so repeated floating-point steps
        /// stay on the grid: 0.35 + 0.01 gives 0.36. The new quantity is not written to the
        /// database here.
        /// </summary>
        public void plus()
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
            if (orderDetailInfo != null)
            {
                double count = 0;
                if (orderDetailInfo.goodsUnit.Equals(Consts.GOODS_UNIT_COUNT_DB))
                {
                    count = 1;
                }
                else
                {
                    count = 0.01;
                }

                if (orderDetailInfo.goodsUnit.Equals(Consts.GOODS_UNIT_COUNT_DB))
                {
                    orderDetailInfo.goodsQuantity += count;
                }
                else
                {
                    orderDetailInfo.goodsQuantity = Math.Round(orderDetailInfo.goodsQuantity + count, 2, MidpointRounding.AwayFromZero);
                }
                updateSummy(orderDetailInfo.goodsSellPrice, 1);
            }
        }

        /// <summary>
        /// Recomputes the totals after a discount change when a row is selected; does nothing on an
        /// empty order or when nothing is selected.
        /// </summary>
        public void discountSave()
        {
            if (OrderDetailInfo.Count > 0)
            {
                if (orderList.SelectedIndex != -1)
                {
                    OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
                    if (orderDetailInfo != null)
                    {
                        updateSummy(orderDetailInfo.goodsSellPrice, 1);
                    }
                }
            }
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            minus();
        }

        /// <summary>
        /// Lowers the selected row by one step, 1 or 0.01. If the result would fall below 0.01, the
        /// row is removed instead: 1 piece minus 1 gives 0, so the row goes to DelConfirm with the
        /// current index recorded for reselection.
        /// </summary>
        public void minus()
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
            if (orderDetailInfo != null)
            {
                double count = 0;
                if (orderDetailInfo.goodsUnit.Equals(Consts.GOODS_UNIT_COUNT_DB))
                {
                    count = 1;
                }
                else
                {
                    count = 0.01;
                }

                if (orderDetailInfo.goodsQuantity - count < 0.01)
                {
                    lastSelectdIndex = orderList.SelectedIndex;
                    DelConfirm(orderDetailInfo);
                }
                else
                {
                    if (orderDetailInfo.goodsUnit.Equals(Consts.GOODS_UNIT_COUNT_DB))
                    {
                        orderDetailInfo.goodsQuantity -= count;
                    }
                    else
                    {
                        orderDetailInfo.goodsQuantity = Math.Round(orderDetailInfo.goodsQuantity - count, 2, MidpointRounding.AwayFromZero);
                    }
                    updateSummy(orderDetailInfo.goodsSellPrice, -count);
                }
            }
        }

        /// <summary>
        /// Removes a row and writes the deletion on a background task, which counts as a pending
        /// write for DoEnter.
        /// </summary>
        public void StepConfirm(OrderDetailInfo orderDetailInfo)
        {
            UpdateOrderList_DetailInfo(orderDetailInfo.orderDetailId, orderDetailInfo.goodsQuantity, true);
            OrderDetailInfo.Remove(orderDetailInfo);


            updateSummy(orderDetailInfo.goodsSellPrice, -1 * orderDetailInfo.goodsQuantity);
        }

        /// <summary>
        /// Removes a row from the grid at once. Rows already stored, with a non-empty
        /// orderDetailId, are marked deleted in the database on a LikeTask; unsaved rows need no
        /// write.
        /// </summary>
        public void DelConfirm(OrderDetailInfo orderDetailInfo)
        {
            OrderDetailInfo.Remove(orderDetailInfo);

            string curOrderDetailId = orderDetailInfo.orderDetailId;

            if (!string.IsNullOrEmpty(curOrderDetailId))
            {
                double quantity = orderDetailInfo.goodsQuantity;
                LikeTask likeTask = new LikeTask(() =>
                {
                    caldeLixDao.UpdateOrderDetailInfo(curOrderDetailId, quantity, true);
                    return 0;
                }, (ret) =>
                {
                });
                likeTask.Run();
            }

            updateSummy(orderDetailInfo.goodsSellPrice, -1 * orderDetailInfo.goodsQuantity);

            // Reselection uses lastSelectdIndex as last recorded, for example by minus or
            // DoDelLine. With 3 rows and row 1 deleted, 2 rows remain and index 1 stays selected.
            // With row 2 deleted, the count equals the index, so index 1 is chosen. An emptied
            // grid gets no selection.
            if (OrderDetailInfo.Count > lastSelectdIndex)
            {
                orderList.SelectedIndex = lastSelectdIndex;
            }
            else if (OrderDetailInfo.Count == lastSelectdIndex && OrderDetailInfo.Count > 0)
            {
                orderList.SelectedIndex = lastSelectdIndex - 1;
            }
        }


        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
            if (orderDetailInfo != null)
            {
                DelConfirm(orderDetailInfo);
            }
        }

        public void DoRemoveSelected()
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
            if (orderDetailInfo != null)
            {
                DelConfirm(orderDetailInfo);
            }
        }

        /// <summary>
        /// Writes a row's discount price on a new task.
        /// </summary>
        private void UpdateOrderList_DetailInfo(string orderDetailId, double discountPrice)
        {
            Task task = new Task(() =>
            {
                BeginDisCount(orderDetailId, discountPrice);
            });
            task.Start();
        }

        private void BeginDisCount(string orderDetailId, double discountPrice)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetailId, discountPrice);
        }

        /// <summary>
        /// Counts the write as pending before starting it. Begin decrements the counter through the
        /// dispatcher once the write is done, so both changes run on the UI thread when this method
        /// is called from it. DoEnter refuses to open payment while the counter is not 0.
        /// </summary>
        private void UpdateOrderList_DetailInfo(string orderDetailId, double goodsQuantity, bool del)
        {
            isChangingOrderDetail = isChangingOrderDetail + 1;
            Task task = new Task(() =>
            {
                Begin(orderDetailId, goodsQuantity, del);
            });
            task.Start();
        }

        private void Begin(string orderDetailId, double goodsQuantity, bool del)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetailId, goodsQuantity, del);

            DelUpdateOrderDetailFuc d = new DelUpdateOrderDetailFuc(UpdateOrderDetailFuc);
            // Invoke waits until the UI thread has run the decrement.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d);
        }

        /// <summary>
        /// Number of row writes still in flight; see UpdateOrderList_DetailInfo.
        /// </summary>
        private int isChangingOrderDetail = 0;
        private void UpdateOrderDetailFuc()
        {
            isChangingOrderDetail = isChangingOrderDetail - 1;
        }

        private delegate void DelUpdateOrderDetailFuc();

        /// <summary>
        /// Attaches the rows and the order number to the receipt. On payment the ticket bytes are
        /// built with shopInfo and kept in lastPrintData for reprints, with isPrint passed through
        /// to the builder. The cash drawer opens only when isCashOpen is set and the payment way is
        /// cash.
        /// </summary>
        public void ResetCurrentOrderInfo(CaldeLix.printer.OrderInfoPrint orderInfoPrint, tbl_OrderInfo orderInfo
            , List<OrderDetailInfo> tmpDetailList, bool isPay, bool isCashOpen, bool isPrint)
        {
            orderInfoPrint.OrderItems = tmpDetailList;
            orderInfoPrint.OrderNo = orderInfo.orderId;

            if (isPay)
            {
                lastPrintData = CaldeLix.printer.EscCommand.PrintTicket(orderInfoPrint, shopInfo, isPrint);
            }

            if (isPay)
            {
                if (isCashOpen)
                {
                    if (Consts.SET_PAY_WAY.CASH_PAY == orderInfoPrint.PayMode)
                    {
                        //现金支付打开钱箱
                        openCash();
                    }
                }
            }
        }
        
        /// <summary>
        /// 清除订单信息
        /// </summary>
        private void ClearOrderInfo()
        {
            // Returns the page to the no-order state: the member is cleared and the visuals switch
            // to non-member, the rows are emptied, the totals zeroed, the header blanked and the
            // pole display set to 0.
            _orderInfo = null;
            mVipId = "";
            vm.model.MEMBER_VISIBILITY = Visibility.Collapsed;
            vm.model.vipVisiable = Visibility.Collapsed;
            vm.model.noVipVisiable = Visibility.Visible;

            OrderDetailInfo.Clear();
            clearSummy();
            updateOrderInfoUI((CaldeLix.bean.db.OrderInfo)null);
            PoleDisplayer.Display(0, PoleDisplayType.Total);
        }

        /// <summary>
        /// Keyboard hook handler. The A key opens the cash payment dialog through the UI
        /// dispatcher; the control combinations only write to the console.
        /// </summary>
        private void kh_OnKeyDownEvent(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.A)
            {
                ShowUIConfirm();
                Console.Out.WriteLine("1111111111111111111111111");
            }

            if (e.KeyData == (System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control))
            {
                Console.Out.WriteLine("2");
            }
            if (e.KeyData == (System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control))
            {
                Console.Out.WriteLine("3");
            }
            if (e.KeyData == (System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt))
            {
                Console.Out.WriteLine("4");
            }

        }

        /// <summary>
        /// Invoke runs FinishCashPayOrderConfirm on the UI thread and blocks the caller until the
        /// dialog closes.
        /// </summary>
        private void ShowUIConfirm()
        {
            DelShowUIConfirm d = new DelShowUIConfirm(ShowUIConfirmFunc);
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d);
        }

        public void ShowUIConfirmFunc()
        {
            FinishCashPayOrderConfirm();
        }

        private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            kh.UnHook();
        }

        /// <summary>
        /// Goods search dialog; the chosen goods is added through addOrderDetail and merges by
        /// goodsId.
        /// </summary>
        public void ShowSearchDlg()
        {
            SearchGoodsWindow search = new SearchGoodsWindow();
            search.Owner = _parentWin;
            bool? dr = search.ShowDialog();
            if (dr == true)
            {
                addOrderDetail(search.goodsInfo);
            }
        }

        /// <summary>
        /// New-goods entry for an unknown code. On success the code runs through doSearchBarcode
        /// again, so the newly stored goods is added; a second miss would open this dialog once
        /// more. The input method is switched off afterwards in every case.
        /// </summary>
        public void ShowAddGoodsDlg(string barcode)
        {
            Window_InsertGoods dialog = new Window_InsertGoods(barcode);
            dialog.Owner = _parentWin;
            bool? dr = dialog.ShowDialog();
            if (dr == true)
            {
                this.doSearchBarcode(barcode);
            } 
            System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
        }

        /// <summary>
        /// End opens the hang-up list; marking it handled keeps the grid from jumping to its last
        /// row.
        /// </summary>
        private void orderList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.End:
                    DoGetHungUpList();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// The button must have a ContextMenu; it is opened before the cash flow starts.
        /// </summary>
        private void ClickF1(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.ContextMenu.IsOpen = true;
            DoCashPay();
        }
        
        private void DoCashPay()
        {
            // The payment shortcuts require an order with at least one row.
            if (hasOrderInfo())
            {
                FinishCashPayOrderConfirm();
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
                FinishAliPayOrderConfirm();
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
                FinishWxPayOrderConfirm();
            }
        }

        private void ClickUp(object sender, RoutedEventArgs e)
        {
            DoUp();
        }

        /// <summary>
        /// Moves the selection up one row, or selects the first row when nothing is selected; at
        /// the top the selection stays where it is.
        /// </summary>
        public void DoUp()
        {
            if (OrderDetailInfo.Count > 0)
            {
                if (orderList.SelectedIndex == -1)
                {
                    orderList.SelectedIndex = 0;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
                else if (orderList.SelectedIndex - 1 > -1)
                {
                    orderList.SelectedIndex = orderList.SelectedIndex - 1;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
            }
        }
        
        private void ClickDown(object sender, RoutedEventArgs e)
        {
            DoDown();
        }

        /// <summary>
        /// Moves the selection down one row, or selects the first row when nothing is selected; at
        /// the last row the selection stays where it is.
        /// </summary>
        public void DoDown()
        {
            if (OrderDetailInfo.Count > 0)
            {
                if (orderList.SelectedIndex == -1)
                {
                    orderList.SelectedIndex = 0;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
                else if (orderList.SelectedIndex + 1 < OrderDetailInfo.Count)
                {
                    orderList.SelectedIndex = orderList.SelectedIndex + 1;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
            }
        }

        private void ClickDelLine(object sender, RoutedEventArgs e)
        {
            DoDelLine();
        }

        /// <summary>
        /// Records the index before deleting, so DelConfirm can select the row that follows.
        /// </summary>
        public void DoDelLine()
        {
            lastSelectdIndex = orderList.SelectedIndex;

            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
            if (orderDetailInfo != null)
            {
                DelConfirm(orderDetailInfo);
            }
        }

        private void ClickF8(object sender, RoutedEventArgs e)
        {
            DoF8();
        }

        /// <summary>
        /// Reprints the last receipt; before the first payment nothing happens.
        /// </summary>
        private void DoF8()
        {
            if (lastPrintData != null)
            {
                CaldeLix.printer.EscCommand.PrintTicket(lastPrintData, lastPrintDataIndex);
            }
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
            DoPickUp();
        }

        private void ClickF11(object sender, RoutedEventArgs e)
        {
            DoHangUp();
        }

        private void ClickF12(object sender, RoutedEventArgs e)
        {

        }
        
        private void DoDelOrder()
        {
            _Click_BtnDelOrder();
        }

        private void ClickF7(object sender, RoutedEventArgs e)
        {
            DoOpenCash();
        }

        private void ClickF4(object sender, RoutedEventArgs e)
        {
            DoAddTmpGoods();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Shows the clicked button's caption in a message box.
        /// </summary>
        private void Click_Class(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            System.Windows.Forms.MessageBox.Show(btn.Content.ToString());
        }

        private void Click_Other(object sender, RoutedEventArgs e)
        {
            DoOtherPopup(sender as Button);
        }

        /// <summary>
        /// 其他菜单打开
        /// </summary>
        /// <param name="btn"></param>
        private void DoOtherPopup(Button btn)
        {
            // Toggles the menu: a second click closes it; otherwise it opens on the button and is
            // at least as wide as the button.
            if (OtherMenu.IsOpen)
            {
                OtherMenu.IsOpen = false;
                return;
            }
            OtherMenu.PlacementTarget = (UIElement)btn;
            OtherMenu.MinWidth = btn.ActualWidth;
            OtherMenu.IsOpen = true;
        }

        private void ClickDisCount(object sender, RoutedEventArgs e)
        {
            DoDisCount();
        }

        /// <summary>
        /// A line discount requires an order with rows and a selected row.
        /// </summary>
        public void DoDisCount()
        {
            if (hasOrderInfo())
            {
                ShowDisCountWindows();
            }
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        private void ClickPrintTicket(object sender, RoutedEventArgs e)
        {
            DoPrintTicket();
        }

        public void DoPrintTicket()
        {
            if (lastPrintData != null)
            {
                CaldeLix.printer.EscCommand.PrintTicket(lastPrintData, lastPrintDataIndex);
            }
        }

        private void ClickOpenCash(object sender, RoutedEventArgs e)
        {
            DoOpenCash();
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        public void DoOpenCash()
        {
            openCash();
        }

        /// <summary>
        /// Sends the drawer command through EscCommand on a LikeTask. Any exception becomes -1, and
        /// the result callback then shows a message about the printer connection.
        /// </summary>
        private void openCash()
        {
            LikeTask likeTask = new LikeTask(() =>
            {
                try
                {
                    byte[] command = new byte[] { 0x1b, 0x70, 0x00, 0x3C, 0xFF };
                    EscCommand.OpenCashBox(command);
                    return 0;
                }
                catch (Exception ex)
                {
                    return -1;
                }
            }, (ret) =>
            {
                if (ret != 0)
                {
                    ParentWindow.ShowMessage("打开钱箱出错了,请检查小票打印机的连接", 2);
                }
            });
            likeTask.Run();
        }

        private void ClickHangUp(object sender, RoutedEventArgs e)
        {
            DoHangUp();
        }
        
        private void ClickHangOrPickUp(object sender, RoutedEventArgs e)
        {
            DoHangOrPickUp();
        }

        /// <summary>
        /// One key for hang-up and pick-up. With no order it opens the hang-up list. With an order
        /// but no rows, the empty order is destroyed in the database, the page is cleared and the
        /// list opens. With rows, the order is hung up.
        /// </summary>
        public void DoHangOrPickUp()
        {
            if (_orderInfo == null)
            {
                DoPickUp();
            }
            else
            {
                if (_orderInfo != null && OrderDetailInfo.Count == 0)
                {
                    string curOrderId = _orderInfo.orderId;
                    LikeTask likeTask = new LikeTask(() =>
                    {
                        return caldeLixDao.DestoryOrderInfo(curOrderId);
                    }, (ret) =>
                    {
                        ClearOrderInfo();
                        DoPickUp();
                    });
                    likeTask.Run();
                }
                else
                {
                    DoHangUp();
                }
            }
        }

        /// <summary>
        /// Hangs up the current order. The order and rows are copied first, with VIP prices moved
        /// into the sell price for members, so the task works on its own data. The task marks the
        /// order as hung up, numbers unsaved rows as PayFinishTask does and stores every row. Any
        /// exception gives -1, which keeps the order on screen and shows an error; otherwise the
        /// page is cleared and the hang-up counter is reloaded from the database.
        /// </summary>
        public void DoHangUp()
        {
            if (_orderInfo != null)
            {
                string firstGoodsName = "空";

                int count = OrderDetailInfo.Count;

                if (OrderDetailInfo.Any())
                {
                    firstGoodsName = OrderDetailInfo.First().goodsName;
                }

                tbl_OrderInfo t_OrderInfo = new tbl_OrderInfo();
                caldeLixDao.Copy(t_OrderInfo, _orderInfo);
                t_OrderInfo.orderPicName = firstGoodsName;


                List<OrderDetailInfo> tOrderDetailInfoList = new List<OrderDetailInfo>();
                foreach (var item in this.OrderDetailInfo)
                {
                    OrderDetailInfo tmp = new OrderDetailInfo(item);
                    //将vip价格，转化给售价
                    if (IsVip())
                    {
                        tmp.goodsSellPrice = tmp.goodsVipSellPrice;
                    }
                    tOrderDetailInfoList.Add(tmp);
                }

                /***
			 * 获得当前挂单的具体商品，直接调取
			 */
                LikeTask likeTask = new LikeTask(() =>
                {
                    try
                    {
                        int ret = caldeLixDao.UpdateOrderStatus(t_OrderInfo.vipId, t_OrderInfo.orderId, caldeLixDao.ORDER_STATUS_HANG_UP, t_OrderInfo.orderPicName, t_OrderInfo.paymentMode);

                        int orderDetailId = caldeLixDao.GetOrderDetailInfoList(t_OrderInfo.orderId, true) + 1;
                        foreach (var item in tOrderDetailInfoList)
                        {
                            if (string.IsNullOrEmpty(item.orderDetailId))
                            {
                                item.orderDetailId = item.orderId + orderDetailId.ToString("D3");
                                orderDetailId++;
                            }
                            //修改订单
                            caldeLixDao.UpdateOrderDetailInfo(item);
                        }
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        return -1;
                    }
                }, (ret) =>
                {
                    if (ret == -1)
                    {
                        _parentWin.ShowMessage("挂单失败，请重试。", 1);
                        return;
                    }
                    ClearOrderInfo();
                    _parentWin.ShowMessage("挂单成功，请及时取单。", 0);
                    container.vm.model.CORNER_NUM = caldeLixDao.GetHangUpOrderCounts()+"";
                });
                likeTask.Run();
            }
        }

        private void ClickEsc(object sender, RoutedEventArgs e)
        {
            DoEsc();
        }
        /// <summary>
        /// Esc deletes the order, after confirmation, when it has rows; otherwise the parent window
        /// handles Esc.
        /// </summary>
        public void DoEsc()
        {
            if (_orderInfo != null && OrderDetailInfo.Count > 0)
            {
                DoDelOrder();
            }
            else
            {
                ParentWindow.DoEsc();
            }
        }

        private void Click_Enter(object sender, RoutedEventArgs e)
        {
            DoEnter();
        }

        /// <summary>
        /// Enter pays in cash, but not while row writes are pending, so the payment dialog does not
        /// open while quantities are still being stored. An empty order does nothing.
        /// </summary>
        public void DoEnter()
        {
            //现金支付
            if (isChangingOrderDetail != 0)
            {
                ParentWindow.ShowMessage("正在准备订单，请稍候", 1);
            }
            else
            {
                if (hasOrderInfo())
                {
                    FinishPayConfirm();
                }
            }
        }

        private void ClickQuickPay(object sender, RoutedEventArgs e)
        {
            DoQuickPay();
        }

        private void DoQuickPay()
        {
            FinishTmpCashConfirm();
        }

        private void ClickPickUp(object sender, RoutedEventArgs e)
        {
            DoPickUp();
        }

        public void DoPickUp()
        {
            NavigateBackOrder();
        }

        public void DoChangeOrderDetailCount(double dval)
        {
            ShowOrderDetailCount(dval);
        }
        
        /// <summary>
        /// Sets the selected row's quantity: count units keep only the integer part, so 2.7 becomes
        /// 2, and weighed goods take the value as given. The totals are recomputed, but nothing is
        /// written to the database here.
        /// </summary>
        private void ShowOrderDetailCount(double dval)
        {
            OrderDetailInfo orderDetailInfo = orderList.SelectedItem as OrderDetailInfo;
            if (orderDetailInfo == null)
            {
                return;
            }
            double count = orderDetailInfo.goodsQuantity;
            if (orderDetailInfo.goodsUnit.Equals(Consts.GOODS_UNIT_COUNT_DB))
            {
                orderDetailInfo.goodsQuantity = ((int)dval);
            }
            else
            {
                orderDetailInfo.goodsQuantity = dval;
            }
            updateSummy(orderDetailInfo.goodsSellPrice, count - orderDetailInfo.goodsQuantity);
        }

        /// <summary>
        /// Member dialog over a dimmed background. Both creating and loading a member attach that
        /// member's id to the order; any other result leaves the order as it was.
        /// </summary>
        public void ShowMemberSetting()
        {
            _parentWin.ShowDarkBg(true);
            var dialog = new MemberSettingWindow();
            dialog.Owner = _parentWin;
            dialog.ShowDialog();
            if (dialog.opt == MemberSettingWindow.Opt.CREATE_ONLY)
            {
                LoadMember(dialog.mVipId);
            }
            else if (dialog.opt == MemberSettingWindow.Opt.LOAD_MEMBER)
            {
                LoadMember(dialog.mVipId);
            }
            _parentWin.ShowDarkBg(false);
        }

        private void ClickMember(object sender, RoutedEventArgs e)
        {
            ShowMemberSetting();
        }

        /// <summary>
        /// Attaches a member to the current order, or keeps the id as pending when no order exists
        /// yet. It then switches the visuals to member mode and recomputes the totals so VIP prices
        /// apply.
        /// </summary>
        private void LoadMember(string vipId)
        {
            if (_orderInfo != null)
            {
                _orderInfo.vipId = vipId;
            }
            else
            {
                mVipId = vipId;
            }
            vm.model.vipVisiable = Visibility.Visible;
            vm.model.noVipVisiable = Visibility.Collapsed;

            updateSummy();
        }
    }
}
