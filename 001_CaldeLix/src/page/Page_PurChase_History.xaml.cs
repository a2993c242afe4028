/*
 * Shows a shop's purchase orders from the server twelve at a time. When one is clicked, it loads
 * that order's detail lines into STOCK_GOODS_INFO_LIST, which then feeds an .xls export, a paged
 * XPS print preview and a resubmission as a new order. Each RestSharp reply is marshalled back
 * with Dispatcher.Invoke to NetFunc or DetailNetFunc, which rebuild the bound collections in vm.
 * The isRunning flag is shared by the list and detail downloads, so only one of them can be in
 * flight; mPageNum and mLastLoadedSize drive the paging. ParentWindow must be assigned before the
 * page loads, because Loaded hands it the key hook and most actions show their dialogs through it.
 */
using CaldeLix.bean;
using CaldeLix.bean.db;
using CaldeLix.bean.request;
using CaldeLix.bean.response;
using CaldeLix.utils;
using CaldeLix.modelv;
using CaldeLix.page.settle;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using CaldeLix.ui;
using CaldeLix.control;
using FontFamily = System.Windows.Media.FontFamily;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace CaldeLix.page
{
    /// <summary>
    /// 库存界面
    /// </summary>
    public partial class Page_PurChase_History : Page
    {
        /// <summary>
        /// Distinct powers of two, so these states can be combined and tested as bit flags.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 1;
        public const int WIN_STATUS_PAGE_HANGUP = 2;
        public const int WIN_STATUS_PAGE_PAY = 4;
        public const int WIN_STATUS_DLG_PAY = 16;

        /// <summary>
        /// Shared by TextOut, the label helpers and TextBlockOut; being static, a change applies to
        /// every page instance and every later print.
        /// </summary>
        public static string PRINT_FONT_FAMILY = "微软雅黑";
        /// <summary>
        /// Row heights used by DataOut: the taller one when the goods name is measured wider than
        /// its column and wraps, the normal one otherwise.
        /// </summary>
        public static int DATA_ROW_HEIGHT = 35;
        public static int DATA_ROW_HEIGHT_NORMAL = 26;
        /// <summary>
        /// 794 x 1123 device-independent pixels is A4 (210 x 297 mm) at 96 per inch, the size given
        /// to the FixedDocument and its pages.
        /// </summary>
        private const int WIDTH = 794;
        private const int HEIGHT = 1123;
        /// <summary>
        /// A 27-pixel margin, about 7 mm, on each side; PrintPage offsets the canvas by the left
        /// and top values and shrinks it by 27 on both sides, giving a 740 x 1069 drawing area.
        /// </summary>
        private const int MARGIN_LEFT = 27;
        private const int MARGIN_TOP = 27;
        private const int MARGIN_RIGHT = 27;
        private const int MARGIN_BOTTOM = 27;
        private int vOffset = 0;
        private int hOffset = 0;

        private int mPageCount = 0;
        private int mTicketCount = 0; //小票の枚数
        private PurchaseHistoryVM vm = null;
        private bool isAdd;
        private bool isAddGoods;
        private GoodsInfo mCurGoodsInfo;
        private KeyboardHook kh = null;
        private bool isLoaded = false;
        private int mTotalCount;

        public bool isActived = false;
        private TabButton lastSelect;
        private double mPurchaseOrderQuantity;
        private double mTotalPurchasePrice;
        private double mGoodsType;
        private Window_LikeMain _parentWin;
        private bool isRunning;

        /// <summary>
        /// Detail lines of the order picked in AddItem; DetailNetFunc replaces them, UpdateSummy
        /// totals them, and the export, print and submit paths all read them in list order.
        /// </summary>
        public ObservableCollection<PurchaseOrderDetailInfo> STOCK_GOODS_INFO_LIST
        {
            get
            {
                return _stockGoodsInfoList;
            }
            set
            {
                _stockGoodsInfoList = value;
            }
        }
        private ObservableCollection<PurchaseOrderDetailInfo> _stockGoodsInfoList =
    new ObservableCollection<PurchaseOrderDetailInfo>();

        private String mShopId = "";
        private String mUserId = "";
        private String mUserNm = "";
        private StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Copies the shop id, user id and user name from App once, so a later change in App is not
        /// seen by an existing page.
        /// </summary>
        public Page_PurChase_History()
        {
            InitializeComponent();

            ShowsNavigationUI = false;

            mShopId = App.mShopId;
            Utils.ShowDebug("mShopId:" + mShopId);

            mUserId = App.mUserId;
            Utils.ShowDebug("mUserId:" + mUserId);

            mUserNm = App.mUserNm;
            Utils.ShowDebug("mUserNm:" + mUserNm);
            // DataContext is expected to be a PurchaseHistoryVM set up by InitializeComponent, so
            // this cast must follow that call; any other type throws InvalidCastException here.
            vm = (PurchaseHistoryVM)this.DataContext;


            // Looks for the plain Backspace gesture of BrowseBack; gestures with modifier keys are
            // left alone.
            KeyGesture backGesture = null;
            foreach (var item in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture gesture = item as KeyGesture;
                if (gesture != null && gesture.Key == Key.Back && gesture.Modifiers == ModifierKeys.None)
                {
                    backGesture = gesture;
                }
            }
            if (backGesture != null)
            {
                // BrowseBack is a static command, so removing the gesture stops Backspace from
                // navigating back anywhere in the application, and a later page instance simply
                // finds nothing to remove.
                NavigationCommands.BrowseBack.InputGestures.Remove(backGesture);
            }

            // Loaded can fire again each time the page is shown, and each time it re-registers the
            // key hook and reloads the order list.
            this.Loaded += myDg_Loaded;

            // A preview handler runs before the ListBox changes its selection, so clicking the
            // order that is already selected still loads its details.
            listbox_goods.PreviewMouseLeftButtonDown += listbox_goods_PreviewMouseLeftButtonDown;

        }
        /// <summary>
        /// Key hook installed on ParentWindow in myDg_Loaded; nCode is the key code and nAction the
        /// message. It returns 0 for the handled codes and for the listed ones, and -1 for any
        /// other code.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            int result = 0;
            switch (nCode)
            {
                case 27:
                    // esc
                    ParentWindow.DoEsc();
                    break;
                case 37:
                    // Only the key-down message turns the page, so the matching key-up does not
                    // move a second page.
                    if (nAction != Window_LikeMain.WM_KEYDOWN) { break; }

                    PrePage();
                    break;
                case 39:
                    if (nAction != Window_LikeMain.WM_KEYDOWN) { break; }
                    NextPage();
                    break;
                // These codes do nothing on this page but still return 0 instead of -1.
                case 13:
                case 16:
                case 38:
                case 40:
                case 45:
                case 46:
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
                case 76:
                case 80:
                case 106:
                case 107:
                case 109:
                case 114:
                case 115:
                case 116:
                case 117:
                case 118:
                case 119:
                case 120:
                case 121:
                case 122:
                case 123:
                    break;

                default:
                    result = -1;
                    break;
            }
            return result;
        }
        /// <summary>
        /// True while no more than Consts.SCAN_ONE_INTERVAL_MSC milliseconds have passed since
        /// lastDateTime, which is set when the page is created.
        /// </summary>
        private bool IsInScaning()
        {
            return (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <=
                Consts.SCAN_ONE_INTERVAL_MSC);
        }
        protected DateTime lastDateTime = DateTime.Now;

        /// <summary>
        /// Marks the page active so MouseLeftButtonDownClassHandler starts responding, routes keys
        /// here and fetches the orders for the current mPageNum, which keeps its value across
        /// reloads.
        /// </summary>
        void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            isActived = true;

            // ParentWindow must already be set, otherwise this line throws NullReferenceException.
            ParentWindow.keyHookProc = KeyHookProcFunc;

            downloadPurchaseOrderInfo();

            if (!isLoaded)
            {
                isLoaded = true;
            }
        }

        /// <summary>
        /// Loads the shop's class menu, numbers each entry by its position and attaches an icon
        /// from App.iconMap when one is keyed by the class name. Entries are appended to
        /// mGoodsInfoList and, in the completion step, copied into vm.model.CLASS_INFO before the
        /// goods count is fetched.
        /// </summary>
        private void init()
        {
            new LikeTask(() =>
            {
                try
                {
                    List<ClassInfo> list = Page_Settle.GetClassMenu(mShopId, false);
                    int i = 0;
                    foreach (ClassInfo c in list)
                    {
                        c.Index = i;
                        if (App.iconMap.ContainsKey(c.className))
                        {
                            c.Icon = App.iconMap[c.className];
                        }

                        ++i;
                        mGoodsInfoList.Add(c);
                    }

                    return 0;
                }
                catch (Exception e)
                {
                    // Any exception becomes -1, but the completion step does not look at ret and
                    // copies whatever was gathered up to that point.
                    return -1;
                }
            }, (ret) =>
            {

                // Runs whatever ret holds, then starts the goods count for the current search type
                // and class.
                foreach (ClassInfo c in mGoodsInfoList)
                {
                    vm.model.CLASS_INFO.Add(c);
                }
                initGoosList();

            }).Run();
        }

        private List<GoodsInfo> mTmpGoodsList = new List<GoodsInfo>();
        private List<ClassInfo> mGoodsInfoList = new List<ClassInfo>();
        private int lastIndex = -1;
        private String mLastClassId = "";

        /// <summary>
        /// Resets to page 1 and stores the search type and class id that initGoosList and
        /// LoadRecentGoods read from fields.
        /// </summary>
        private void DoSeach(int searchType, String classId, String key)
        {
            mSearchType = searchType;
            mLastClassId = classId;
            mPageNum = 1;
            initGoosList();
        }
        /// <summary>
        /// Counts the matching goods, then derives the page total and, when there is at least one
        /// match, loads page mPageNum with an empty key.
        /// </summary>
        private void initGoosList()
        {
            new LikeTask(() =>
            {
                try
                {
                    mTotalCount = CaldeLix.dao.caldeLixDao.GetGoodsCount(
                        mShopId, mSearchType, mLastClassId);

                    return 0;
                }
                catch (Exception e)
                {
                    return -1;
                }
            }, (ret) =>
            {
                vm.model.curPage = 0;
                // Ceiling division: 25 goods at 12 per page give 2 + 1 = 3 pages, 24 give exactly
                // 2, and 0 gives 0 with curPage left at 0.
                vm.model.totalPage = mTotalCount / mPageSize +
                    (mTotalCount % mPageSize > 0 ? 1 : 0);

                if (mTotalCount > 0)
                {
                     vm.model.curPage = 1;
                    vm.model.isPlucodeOnly = false;
                    LoadRecentGoods(mSearchType, mLastClassId, 
                        mPageNum,"");
                }

                isAdd = true;

            }).Run();
        }
        
        int mSearchType = 1;
        int mPageNum = 1;

        String mFirstGoodsName = "";
        private int mPageSize = 12;
        /// <summary>
        /// 扫一扫
        /// </summary>
        /// <param name="barcode"></param>
        private void ScanBarcode(string barcode)
        {

        }

        /// <summary>
        /// 最近のアイテム
        /// </summary>
        private void LoadRecentGoods(int searchType, string classId, int pageNum, String key)
        {
            // Reads one page of goods from the local dao and wraps each tbl_GoodsInfo row in a
            // GoodsInfo in mTmpGoodsList; the completion step then rebuilds vm.model.GOODS_LIST
            // from that list in full.
            new LikeTask(() =>
            {
                try
                {

                    List<tbl_GoodsInfo> list = CaldeLix.dao.caldeLixDao.GetGoodsListAll(mShopId,
                        searchType, classId, mPageSize, pageNum, key);

                    // mTmpGoodsList is cleared only when a list comes back, so a null result
                    // leaves the previous page's goods to be shown again.
                    if (list != null)
                    {
                        mTmpGoodsList.Clear();
                        foreach (tbl_GoodsInfo c in list)
                        {
                            GoodsInfo goods = new GoodsInfo(c);
                            mTmpGoodsList.Add(goods);
                        }
                    }


                    return 0;
                }
                catch (Exception e)
                {
                    return -1;

                }
            }, (ret) =>
            {
                vm.model.GOODS_LIST.Clear();

                foreach (GoodsInfo c in mTmpGoodsList)
                {
                    vm.model.GOODS_LIST.Add(c);
                }

            }).Run();

        }
        /// <summary>
        /// Assigned from outside through this setter; dialogs use it as their Owner and messages
        /// are shown through it.
        /// </summary>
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
        /// Picks the settings dialog by the button's Tag text; a Tag that matches none of the three
        /// cases does nothing.
        /// </summary>
        private void Click_Setting(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            switch (btn.Tag.ToString())
            {
                case "电子秤设置":
                    ShowWeightSettingDlg();
                    break;

                case "小票打印机设置":
                    ShowTicketSettingDlg();
                    break;

                case "客显设置":
                    ShowGuestDisPlaySettingDlg();
                    break;

            }

        }
        /// <summary>
        /// Shows the scale settings dialog modally, owned by ParentWindow so it stays above it;
        /// neither result changes anything on this page.
        /// </summary>
        public void ShowWeightSettingDlg()
        {
            bool retDlg;
            SettingPluWeightWindow dlg = new SettingPluWeightWindow();
            dlg.Owner = ParentWindow;
            retDlg = (bool)dlg.ShowDialog();
            if (retDlg == true)
            {
                return;

            }
            else
            {

            }
        }

        /// <summary>
        /// Same modal pattern for the receipt printer settings.
        /// </summary>
        public void ShowTicketSettingDlg()
        {
            bool retDlg;

            SettingTicketWindow dlg = new SettingTicketWindow();
            dlg.Owner = ParentWindow;
            retDlg = (bool)dlg.ShowDialog();
            if (retDlg == true)
            {
                return;

            }
            else
            {

            }
        }
        /// <summary>
        /// Same modal pattern for the customer display settings.
        /// </summary>
        public void ShowGuestDisPlaySettingDlg()
        {
            bool retDlg;
            SettingGuestDisPlayWindow dlg = new SettingGuestDisPlayWindow();
            dlg.Owner = ParentWindow;
            retDlg = (bool)dlg.ShowDialog();
            if (retDlg == true)
            {
                return;

            }
            else
            {

            }
        }

        /// <summary>
        /// Opens Window_Goods modally over ParentWindow; nothing on this page is refreshed when it
        /// closes.
        /// </summary>
        private void Click_All_Goods(Object sender, RoutedEventArgs e)
        {
            bool retDlg;
            Window_Goods dlg = new Window_Goods();

            dlg.Owner = ParentWindow;
            retDlg = (bool)dlg.ShowDialog();
            if (retDlg == true)
            {
                return;

            }
            else
            {

            }
        }

        private void Click_Print(object sender, RoutedEventArgs e)
        {
            DoPrint();
        }

        private void ClickPrePage(object sender, RoutedEventArgs e)
        {
            PrePage();
        }

        private void ClickLastPage(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reloads only when not already on page 1; curPage is set from mPageNum by NetFunc.
        /// </summary>
        private void ClickFirstPage(object sender, RoutedEventArgs e)
        {
            if (vm.model.curPage != 1)
            {
                mPageNum = 1;
                downloadPurchaseOrderInfo();
            }
        }

        private void ClickNextPage(object sender, RoutedEventArgs e)
        {
            NextPage();
            
        }
        /// <summary>
        /// A full page (mLastLoadedSize equal to mPageSize, 12) is taken to mean more rows may
        /// follow, so page n + 1 is requested; a shorter page shows the last-page notice instead.
        /// When the total is an exact multiple of 12, the step past the end comes back as an empty
        /// page.
        /// </summary>
        private void NextPage()
        {
            if (mLastLoadedSize == mPageSize)
            {
                ++ mPageNum;
                downloadPurchaseOrderInfo();
                return;
            }

            ParentWindow.ShowMessage("已经到最后一页了", 0);

        }

        /// <summary>
        /// Row count of the last order page NetFunc received; it is 0 after a failed request, which
        /// also stops NextPage from advancing.
        /// </summary>
        private int mLastLoadedSize = 0;
        /// <summary>
        /// Pages are 1-based; on page 1 nothing happens.
        /// </summary>
        private void PrePage()
        {
            if (mPageNum > 1)
            {
                --mPageNum;
                downloadPurchaseOrderInfo();

            }
        }

        //商品选中的触发事件
        private void listbox_goods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, for instance after the list is cleared, returns without showing
            // anything; otherwise the order's first goods name goes into a WinForms message box.
            var goodsItem = listbox_goods.SelectedItem;
            PurchaseOrderInfo goods = (PurchaseOrderInfo)goodsItem;
            if (goods == null) return;

            System.Windows.Forms.MessageBox.Show(goods.firstGoodsName);
        }

        private void listbox_goods_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ContainerFromElement walks up from the clicked element to its ListBoxItem; clicks on
            // empty space or the scroll bar give null and are ignored.
            var item = (listbox_goods.ContainerFromElement(e.OriginalSource as DependencyObject) as ListBoxItem);
            if (item != null)
            {
                PurchaseOrderInfo info = (PurchaseOrderInfo)item.Content;
                if (info != null)
                {
                AddItem(info);
                }
            }
        }

        /// <summary>
        /// 分类的键盘点击触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeftButtonDownClassHandler(object sender, RoutedEventArgs e)
        {
            // Ignores clicks until myDg_Loaded has set isActived.
            if (!isActived)
            {
                return;
            }

            var item = ((ListBoxItem)sender).Content;

            // Exact type comparison, so content of a type derived from PurchaseOrderInfo is
            // ignored.
            if (item.GetType() == typeof(PurchaseOrderInfo))
            {
                PurchaseOrderInfo info = (PurchaseOrderInfo)item;

                if (info == null) return;

                AddItem(info);

            }
        }

        /// <summary>
        /// When a row with this barcode exists, adds 1 to the quantity of the first match, selects
        /// and scrolls to it and returns true; otherwise it returns false and changes nothing.
        /// </summary>
        private bool IsAdded(String barcode)
        {
            PurchaseOrderDetailInfo goodsItem = null;

            //现有商品购物车表中存在此商品
            if (STOCK_GOODS_INFO_LIST.Any(c => c.goodsBarCode == barcode))
            {
                goodsItem = STOCK_GOODS_INFO_LIST.First(c => c.goodsBarCode == barcode);
                goodsItem.purchaseOrderQuantity += 1;
                int index = STOCK_GOODS_INFO_LIST.IndexOf(goodsItem);
                SelectStockItem(index);
                return true;
            }

            return false;

        }


        /// <summary>
        /// Copies the clicked order's header into vm.model and into the fields DoPurchaseOrder
        /// later reuses, then fetches the order's detail lines.
        /// </summary>
        private void AddItem(PurchaseOrderInfo item)
        {

            vm.model.PURCHASE_ORDER_ID = item.PurchaseOrderId;
            vm.model.CREATOR = item.creator;
            vm.model.CREATE_DATETIME = item._createDateTime;
            mFirstGoodsName = item.firstGoodsName;
            mPurchaseOrderQuantity = item.purchaseOrderQuantity;
            mTotalPurchasePrice = item.totalPurchasePrice;
            mGoodsType = item.goodsType;

            // Shares isRunning with the list download, so while a page of orders is still loading
            // this returns without fetching and the earlier detail lines stay in place.
            downloadPurchaseOrderDetailInfo(item.PurchaseOrderId);

            // Enabled as soon as an order is chosen, without waiting for DetailNetFunc.
            btnExportExcel.IsEnabled = true;
            btnPrint.IsEnabled = true;
        }

        /// <summary>
        /// Selects the row and scrolls it into view on the first column, so stockList must have at
        /// least one column.
        /// </summary>
        private void SelectStockItem(int index)
        {
            stockList.SelectedIndex = index;
            stockList.ScrollIntoView(stockList.SelectedItem, stockList.Columns[0]);
        }

        private void ClickPurchaseOrder(Object sender, RoutedEventArgs e)
        {

            // The dialog warns that goods information can no longer be changed after submission;
            // only a confirmed answer continues.
            bool ret = ParentWindow.ShowConfirmDialog("进货单提交后商品信息无法修改，确定提交吗？");
            if (ret)
            {
                DoPurchaseOrder();
            }
        }
        /// <summary>
        /// Builds an upload request from the current header fields and detail lines and sends it
        /// with PurchaseOrderService. The comment and mail entered in PurchaseSettingWindow are
        /// read after it closes and go into remark and mailTo.
        /// </summary>
        private void DoPurchaseOrder()
        {
            // Dims the main window only while the modal settings dialog is open.
            ParentWindow.ShowDarkBg(true);


            PurchaseSettingWindow dlg = new PurchaseSettingWindow();

            dlg.Owner = ParentWindow;
            dlg.ShowDialog();

            ParentWindow.ShowDarkBg(false);

            // The shop id is set both on the request and on its order header.
            UploadPurchaseOrderReq req = new UploadPurchaseOrderReq(mShopId);
            req.purchaseOrderInfo.shopId = mShopId;
            // The new id is the shop id followed by today's date in the current culture's long
            // date format, so it carries no time of day.
            req.purchaseOrderInfo.PurchaseOrderId = mShopId + DateTime.Now.ToLongDateString();
            // These totals come from the list row picked in AddItem, not from UpdateSummy's
            // recount of the detail lines.
            req.purchaseOrderInfo.goodsType = mGoodsType;
            req.purchaseOrderInfo.purchaseOrderQuantity = mPurchaseOrderQuantity;
            req.purchaseOrderInfo.totalPurchasePrice = mTotalPurchasePrice;
            req.purchaseOrderInfo.supplier = "";
            req.purchaseOrderInfo.remark = dlg.comment;
            req.purchaseOrderInfo.mailTo = dlg.mail;
            req.purchaseOrderInfo.myMail = "";
            req.purchaseOrderInfo.firstGoodsName = mFirstGoodsName;
            req.purchaseOrderInfo.purchaseOrderState = "0";
            req.purchaseOrderInfo.creator = mUserId;
            req.purchaseOrderInfo._createDateTime = DateTime.Now;
            req.purchaseOrderInfo._submitDateTime = DateTime.Now;
            req.purchaseOrderInfo._insertDatetime = DateTime.Now;
            req.purchaseOrderInfo._updateDatetime = DateTime.Now;
            req.purchaseOrderInfo.delFlg = "0";

            int purchaseOrderDetailId = 1;

            // The detail objects in STOCK_GOODS_INFO_LIST are updated in place with the new order
            // id before being added, so the rows on screen carry the new ids afterwards.
            foreach (PurchaseOrderDetailInfo value in STOCK_GOODS_INFO_LIST)
            {
                // 分单号
                value.PurchaseOrderId = req.purchaseOrderInfo.PurchaseOrderId;

                // The detail id is a 5-digit running number in list order, placed before the order
                // id: the 1st line gets 00001 + id and the 12th gets 00012 + id. From 100000 on,
                // PadLeft adds nothing and the number grows past 5 digits.
                value.PurchaseOrderDetailId = purchaseOrderDetailId.ToString()
                    .PadLeft(5, '0') + value.PurchaseOrderId;

                purchaseOrderDetailId++;

                req.purchaseOrderDetailInfoList.Add(value);
            }

            PurchaseOrderService(req);

        }

        /// <summary>
        /// Posts the request as JSON to the shop's doPurchaseOrder endpoint and reports the outcome
        /// on the UI thread.
        /// </summary>
        private void PurchaseOrderService(UploadPurchaseOrderReq uploadPurchaseOrderReq)
        {
                    // RestClient
                    var client = new RestClient(Consts.HOST);

                    // The {shopId} token in the resource path is filled from the request's shopId
                    // by AddUrlSegment below.
                    var request = new RestRequest(
                        "/likeServer/purchase/doPurchaseOrder/{shopId}", Method.POST);

                    request.AddUrlSegment("shopId", uploadPurchaseOrderReq.shopId);    // replaces matching token in request.Resource

                    request.AddJsonBody(uploadPurchaseOrderReq);
                    request.AddHeader("Content-Type", "application/json; charset=utf-8");
                    request.AddHeader("Accept", "application/json");

                    // The callback runs off the UI thread, which is why the message dialogs are
                    // invoked through the Dispatcher below.
                    client.ExecuteAsync<UploadPurchaseOrderRes>(request, response =>
                    {
                        // 处理结果
                        int iCode;
                        int iRet;
                        _PurchaseOrderInfo purchaseOrderInfo = null;
                        UploadPurchaseOrderRes result = response.Data;
                        // A non-200 status or a body that did not deserialize gives iRet -1 and
                        // the network failure message; otherwise the server's returnCode decides,
                        // with 0 meaning success.
                        if (response.StatusCode != System.Net.HttpStatusCode.OK || result == null)
                        {
                            iRet = -1;
                            iCode = 0;
                        }
                        else
                        {
                            iRet = result.returnCode;
                            iCode = result.returnCode;
                            purchaseOrderInfo = result.purchaseOrderInfo;                               
                        }
                        // The outcome is shown as Page_Stock.NetFunc shows it, on the UI thread.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (iRet == -1) ParentWindow.ShowConfirmDialog("进货单提交失败，请检查网络", false);
                            else if (iCode != 0) ParentWindow.ShowConfirmDialog("进货单发送失败，请重新发送", false);
                            else ParentWindow.ShowMessage("发送成功", 0);
                        }));
                    });
                }

        /// <summary>
        /// Requests one page of order headers for the shop; it returns at once if a list or detail
        /// request is already running.
        /// </summary>
        private void downloadPurchaseOrderInfo()
        {
                    // isRunning is cleared only in NetFunc or DetailNetFunc, so every request that
                    // starts must reach one of them.
                    if (isRunning)
                    {
                        return;
                    }
                    isRunning = true;

                    String shopid = mShopId;

                    // RestClient
                    var client = new RestClient(Consts.HOST);

                    var request = new RestRequest(
                        "/likeServer/purchase/getPurchaseOrderInfoList/{shopid}", Method.GET);

                    // startIndex is the zero-based row offset: page 3 with 12 per page asks for
                    // rows from 24, with dataSize 12.
                    request.AddParameter("startIndex", (mPageNum - 1) * mPageSize); // adds to POST or URL querystring based on Method
                    request.AddParameter("dataSize", mPageSize); // adds to POST or URL querystring based on Method
                    request.AddHeader("Content-Type", "application/json; charset=utf-8");
                    request.AddHeader("Accept", "application/json");
                    request.AddUrlSegment("shopid", shopid);    // replaces matching token in request.Resource

                    // response.Data is null when the call fails or cannot be deserialized; NetFunc
                    // still runs then, and that is what clears isRunning.
                    client.ExecuteAsync<GetPurchaseOrderInfoList>(request, response =>
                    {

                        // 处理结果
                        GetPurchaseOrderInfoList result = response.Data;

                                // Invoke blocks the callback thread until NetFunc finishes on the
                                // UI thread, where the bound collections may be changed.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleNetFunc(NetFunc), result);
                    });

        }


        /// <summary>
        /// Delegate type matching NetFunc so it can be passed to Dispatcher.Invoke with its
        /// argument.
        /// </summary>
        public delegate void DeleNetFunc(GetPurchaseOrderInfoList res);
        // 主线程调用的更新界面的方法
        public void NetFunc(GetPurchaseOrderInfoList res)
        {
            // Clearing isRunning first lets the next download start once this reply is handled,
            // whatever the reply contains.
            isRunning = false;
            // The list is always cleared, so a failed request leaves an empty page and
            // mLastLoadedSize 0.
            vm.model.PURCHASE_ORDER_INFO_LIST.Clear();

            if (res != null && res.purchaseOrderInfoList != null)
            {
                foreach(_PurchaseOrderInfo purChaseOrder in res.purchaseOrderInfoList)
                {
                    vm.model.PURCHASE_ORDER_INFO_LIST.Add(purChaseOrder.convert());
                }
            }

            // This count is what NextPage compares with mPageSize.
            mLastLoadedSize = vm.model.PURCHASE_ORDER_INFO_LIST.Count();
            // curPage follows mPageNum only after a reply, so the shown page number changes when
            // data arrives.
            vm.model.curPage = mPageNum;

        }


        /// <summary>
        /// Fetches the detail lines of one order by id; it uses the same guard and reply path as
        /// the list download and ends in DetailNetFunc.
        /// </summary>
        private void downloadPurchaseOrderDetailInfo(String purchaseOrderId)
        {
            if (isRunning)
            {
                return;
            }
            isRunning = true;

            String shopid = mShopId;

            // RestClient
            var client = new RestClient(Consts.HOST);

            var request = new RestRequest(
                "/likeServer/purchase/getPurchaseOrderDetailInfoList/{shopid}", Method.GET);

            // For a GET request the order id goes into the query string.
            request.AddParameter("purchaseOrderId", purchaseOrderId); // adds to POST or URL querystring based on Method
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            request.AddUrlSegment("shopid", shopid);    // replaces matching token in request.Resource

            client.ExecuteAsync<GetPurchaseOrderDetailInfoList>(request, response =>
            {

                // 处理结果
                GetPurchaseOrderDetailInfoList result = response.Data;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleDetailNetFunc(DetailNetFunc), result);
            });

        }


        public delegate void DeleDetailNetFunc(GetPurchaseOrderDetailInfoList res);
        /// <summary>
        /// Runs on the UI thread: clears isRunning, replaces the detail lines with the converted
        /// server rows (an empty list on failure) and recomputes the totals.
        /// </summary>
        public void DetailNetFunc(GetPurchaseOrderDetailInfoList res)
        {
            isRunning = false;
            STOCK_GOODS_INFO_LIST.Clear();

            if (res != null && res.purchaseOrderDetailInfoList != null)
            {
                foreach (_PurchaseOrderDetailInfo purChaseOrderDetail in res.purchaseOrderDetailInfoList)
                {
                    STOCK_GOODS_INFO_LIST.Add(purChaseOrderDetail.convert());
                }
            }

            // Totals are recomputed after every replacement, so the summary, the empty hint and
            // the submit state always match the loaded lines.
            UpdateSummy();

        }

        /// <summary>
        /// goodsType is the number of detail lines and purchaseOrderQuantity the sum of their
        /// quantities: lines of 2 and 3.5 give 2 and 5.5. With no lines the empty hint shows and
        /// submission is disabled.
        /// </summary>
        private void UpdateSummy()
        {
            double count = 0;
            foreach (PurchaseOrderDetailInfo value in STOCK_GOODS_INFO_LIST)
            {
                count += value.purchaseOrderQuantity;
            }

            vm.model.goodsType = STOCK_GOODS_INFO_LIST.Count();
            vm.model.purchaseOrderQuantity = count;
            vm.model.emptyDetailVisibility = (vm.model.goodsType) == 0 ? Visibility.Visible : Visibility.Collapsed;
            vm.model.submitEnable = (vm.model.goodsType) > 0;
        }

        /// <summary>
        /// explorer.exe with /select expects backslashes, so forward slashes from the built path
        /// are replaced before the folder opens with the file highlighted.
        /// </summary>
        private void OpenFolderAndSelectFile(string fileFullName)
        {
            string tmpPath = fileFullName.Replace('/', '\\');
            Process.Start("explorer.exe", "/select," + tmpPath);
        }
        /// <summary>
        /// Writes the selected order's header and detail lines to excel/&lt;order id&gt;.xls under
        /// the current directory, then reports the result and opens the folder.
        /// </summary>
        private void Click_Excel(object sender, RoutedEventArgs e)
        {
            // Creates the folder relative to the current directory, the same place filePath points
            // to; an existing folder is left as it is.
            Directory.CreateDirectory("excel");

            // The order id is used as the file name, so exporting the same order again replaces
            // the earlier file.
            string filePath = Environment.CurrentDirectory + "/excel/" +vm.model.PURCHASE_ORDER_ID + ".xls";

            int filterIndex = 1;

            new LikeTask(() =>
            {
                bool ret = true;
                try
                {
                    IWorkbook workbook = null;
                    // filterIndex is set to 1 above, which gives an HSSF workbook, the binary .xls
                    // format that matches the file extension.
                    if (filterIndex == 1)
                    {
                        workbook = new HSSFWorkbook();
                    }
                    else
                    {
                        workbook = new XSSFWorkbook();
                    }

                    ISheet sheet = workbook.CreateSheet("进货单");

                    // Bold 12 point for header cells, normal 12 point for body text, and normal 14
                    // point for the shop and order title rows.
                    IFont font1 = workbook.CreateFont();//创建一个字体样式对象
                    font1.FontHeightInPoints = 12; //字体大小
                    font1.Boldweight = (short)FontBoldWeight.Bold; //字体加粗
                    font1.FontName = "微软雅黑";

                    IFont font2 = workbook.CreateFont();//创建一个字体样式对象
                    font2.FontHeightInPoints = 12; //字体大小
                    font2.Boldweight = (short)FontBoldWeight.Normal;
                    font2.FontName = "微软雅黑";

                    IFont font3 = workbook.CreateFont();//创建一个字体样式对象
                    font3.FontHeightInPoints = 14; //字体大小
                    font3.Boldweight = (short)FontBoldWeight.Normal;
                    font3.FontName = "微软雅黑";

                    ICellStyle style_normal = workbook.CreateCellStyle();
                    style_normal.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                    style_normal.SetFont(font2);

                    // Row 1 holds the service line in column B and a contact line in column G,
                    // right-aligned and centred vertically.
                    IRow firstRow = sheet.CreateRow(0);
                     ICell cell1=firstRow.CreateCell(1);
                    cell1.SetCellValue("示例科技.立刻收银 为您服务");
                    cell1.CellStyle = style_normal;

                    ICell cell3 = firstRow.CreateCell(6);
                    cell3.SetCellValue("咨询电话：000-00000000");
                    ICellStyle style_cell = workbook.CreateCellStyle();
                    style_cell.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Right;
                        style_cell.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    style_cell.SetFont(font2);
                    cell3.CellStyle = style_cell;



                     //第3行
                    sheet.AddMergedRegion(new CellRangeAddress(2, 2, 1, 6));
                    // Row 3 (index 2) is merged across columns B to G so the shop name can be
                    // centred over the table.
                    IRow secondRow = sheet.CreateRow(2);

                    // Read from the local dao on the task's thread; a null result makes the next
                    // line throw, which the catch turns into the failure message.
                    tbl_ShopInfo mShopInfo = CaldeLix.dao.caldeLixDao.GetShopInfo(mShopId);

                    ICell shopNameRow = secondRow.CreateCell(1);
                    shopNameRow.SetCellValue("店铺名称：" + mShopInfo.shopName);
                    shopNameRow.CellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                        shopNameRow.CellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    shopNameRow.CellStyle.SetFont(font3);

                     //第4行
                    IRow thirdRow = sheet.CreateRow(3);
                    // Row 4 (index 3) is merged the same way for the order number.
                    sheet.AddMergedRegion(new CellRangeAddress(3, 3, 1, 6));
                    ICell orderRow = thirdRow.CreateCell(1);
                    orderRow.SetCellValue("进货单号：" + vm.model.PURCHASE_ORDER_ID);
                    orderRow.CellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                        orderRow.CellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    orderRow.CellStyle.SetFont(font3);


                    // Data starts at zero-based row 7, Excel row 8, with the header one row above;
                    // Excel rows 5 and 6 stay empty.
                    int rowindex = 7;

                    IRow rowheader = sheet.CreateRow(rowindex - 1);

                    // Widths are in 1/256 of a character: 1.48 / 0.212 * 256 gives 1787 for column
                    // B. The 1.48 : 7.34 : 4.3 : 2.58 proportions match the 148 : 734 : 430 : 258
                    // star columns of the printed grid.
                    double px_one = 0.212;
                    sheet.SetColumnWidth( 0, (int)(0.53/ px_one * 256));
                    sheet.SetColumnWidth( 1, (int)(1.48 / px_one * 256));
                    sheet.SetColumnWidth( 2, (int)(7.34 / px_one * 256));
                    sheet.SetColumnWidth( 3,  (int)(4.3 / px_one * 256));
                    sheet.SetColumnWidth( 4, (int)(2.58 / px_one * 256));
                    sheet.SetColumnWidth( 5, (int)(2.58 / px_one * 256));
                    sheet.SetColumnWidth( 6,  (int)(2.58 / px_one * 256));

                    // Six headers go into columns B to G: line number, goods name, barcode, price,
                    // quantity and line total.
                    string[] strHea = {"行号","商品名称","商品条码","进价(￥)","商品数量","总价(￥)"}; //列名称构建excel头

                    ICellStyle style_right = workbook.CreateCellStyle();
                    style_right.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Right;
                    style_right.SetFont(font2);

                    ICellStyle style_name = workbook.CreateCellStyle();
                    style_name.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                    style_name.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    style_name.WrapText = true;
                    style_name.SetFont(font2);
                    style_name.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_name.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_name.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_name.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                    // Two-decimal numeric format for price, quantity and the totals.
                    ICellStyle style_number = workbook.CreateCellStyle();
                    style_number.DataFormat = HSSFDataFormat.GetBuiltinFormat("0.00");
                        style_number.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    style_number.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Right;
                    style_number.SetFont(font2);
                    style_number.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_number.BorderLeft = NPOI.SS.UserModel.BorderStyle.
                    Thin;
                    style_number.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_number.BorderTop = NPOI.SS.UserModel.BorderStyle.
                    Thin;

                    ICellStyle style_center = workbook.CreateCellStyle();
                    style_center.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                    style_center.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    style_center.SetFont(font2);
                    style_center.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_center.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_center.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_center.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                    ICellStyle style_text = workbook.CreateCellStyle();
                    style_text.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                        style_text.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    style_text.SetFont(font2);
                    style_text.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                        style_text.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_text.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                    style_text.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                    // Text data format for the barcode column, so the cell is treated as text when
                    // it is edited in Excel.
                    style_text.DataFormat = workbook.CreateDataFormat().GetFormat("text");

                    // Grey 25% solid fill with the bold font, for the header row and the total
                    // label.
                    ICellStyle tabletitle = workbook.CreateCellStyle();
                    tabletitle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                    tabletitle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    tabletitle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                    tabletitle.FillPattern = FillPattern.SolidForeground;
                    tabletitle.SetFont(font1);
                    tabletitle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                    tabletitle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                    tabletitle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                    tabletitle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                    ICell cell;

                    // Columns start at B (index 1); column A stays a narrow blank margin.
                    int colIndex = 1;
                    foreach (string header in strHea)
                    {

                        cell = rowheader.CreateCell(colIndex);
                        cell.SetCellType(CellType.String);
                        cell.SetCellValue(header);
                        cell.CellStyle = tabletitle;
                        colIndex++;
                    }

                    //写入数据到excel
                double t = 0;
                double total = 0;
                int i = 1;
                double px_normal = 0.176;
                int indx = 0;
                // One sheet row per detail line, in list order.
                for (int j = 0; j < STOCK_GOODS_INFO_LIST.Count; j++)
                {
                    PurchaseOrderDetailInfo item = STOCK_GOODS_INFO_LIST[j];

                    t += item.purchaseOrderQuantity;


                    total += item.purchaseOrderQuantity * item.purchasePrice;

                    // Line j goes to zero-based row j + 7, so the first line is Excel row 8.
                    indx = j + rowindex;
                    rowheader = sheet.CreateRow(indx);
                    // Height is in twentieths of a point: 100 * 1.27 / 0.176 gives 721, about 36
                    // points.
                    rowheader.Height = (short)(100 * (1.27 / px_normal));

                    //创建
                    cell = rowheader.CreateCell(1);
                    cell.SetCellType(CellType.String);
                    // The 1-based line number is written as a numeric value.
                    cell.SetCellValue((double)((j + 1)));

                    cell.CellStyle = style_center;

                    cell = rowheader.CreateCell(2);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue(item.goodsName);
                    cell.CellStyle = style_name;

                    cell = rowheader.CreateCell(3);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue(item.goodsBarCode);
                    cell.CellStyle = style_text;

                    //创建
                    cell = rowheader.CreateCell(4);
                    cell.SetCellValue(item.purchasePrice);
                    cell.CellStyle = style_number;

                    cell = rowheader.CreateCell(5);
                cell.SetCellType(CellType.Numeric); //设置类型为数字

                    cell.SetCellValue(item.purchaseOrderQuantity);

                    cell.CellStyle = style_number;

                    cell = rowheader.CreateCell(6);
                    cell.CellStyle = style_number;
                    // The line total is a formula of price in E times quantity in F on the same
                    // Excel row; for the first line, row index 7, that is E8*F8.
                    cell.CellFormula = "E" + (indx + 1) + "*F" + (indx + 1) + "";

                }

                    // Totals go two rows below the last line, leaving one blank row: with 3 lines
                    // the data fills Excel rows 8 to 10 and the totals row is index 11, Excel row
                    // 12.
                    rowheader = sheet.CreateRow(rowindex + STOCK_GOODS_INFO_LIST.Count+1);
                    cell = rowheader.CreateCell(4);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue("合计");
                    cell.CellStyle = tabletitle;
                    cell = rowheader.CreateCell(5);
                    cell.CellStyle = style_number;
                    // Sums over Excel rows rowindex + 1 to rowindex + Count, exactly the data
                    // rows: F8:F10 for 3 lines, and G8:G10 in the next cell.
                    cell.CellFormula = "sum(F"+(rowindex+1)+":F"+(rowindex + STOCK_GOODS_INFO_LIST.Count)+")";
                    cell = rowheader.CreateCell(6);
                    cell.CellStyle = style_number;
                    cell.CellFormula = "sum(G" + (rowindex+1) + ":G" + (rowindex + STOCK_GOODS_INFO_LIST.Count) + ")";

                        // A link cell sits two rows under the totals in column G and reuses the
                        // right-aligned style_cell.
                        rowheader = sheet.CreateRow(rowindex + STOCK_GOODS_INFO_LIST.Count +3);
                        cell = rowheader.CreateCell(6);
                        cell.SetCellValue("官网：http://www.shop.example");
                        var Link = new HSSFHyperlink(NPOI.SS.UserModel.HyperlinkType.Url);
                        Link.Address = "http://www.shop.example";
                        cell.Hyperlink = Link;
                        cell.CellStyle = style_cell;

                    // Marks the sheet so its formula cells are computed when the file is opened.
                    sheet.ForceFormulaRecalculation = true;

                    // The workbook is written to memory first and the bytes are then copied to the
                    // file; the finally block closes the file even if the write fails.
                    MemoryStream ms = new MemoryStream();
                    //将表格对象写入流中
                    workbook.Write(ms);
                    workbook = null;


                    // FileMode.Create replaces an existing file; if the file is held open by
                    // another program this throws and the export reports failure.
                    FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                    byte[] bytes;
                    try
                    {
                        bytes = ms.ToArray();
                        file.Write(bytes, 0, bytes.Length);

                        file.Flush();
                    }
                    finally
                    {
                        if (file != null) file.Dispose();
                    }
                    ms.Close();
                    ms.Dispose();

                }
                catch (Exception ex)
                {
                    // Any exception, whether from the dao, NPOI or the file system, ends as -1 and
                    // the failure message.
                    ret = false;
                }

                if (ret)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }, (ret) =>
            {
                // On success a message is shown and Explorer opens with the file selected.
                if (ret == 0)
                {
                    ParentWindow.ShowMessage("进货单Excel导出成功", 0);
                    OpenFolderAndSelectFile(filePath);
                }
                else
                {
                    ParentWindow.ShowMessage("进货单Excel导出失败", 2);
                }
            }

            ).Run();

        }

        /// <summary>
        /// Lays out the detail lines on A4 FixedPages through PrintPage, saves them as print.xps in
        /// the current directory and shows them in Window_Print_Preview while the main window is
        /// dimmed.
        /// </summary>
        private void DoPrint()
        {
            // Disabled for the whole run so a second click cannot start another layout; it is
            // re-enabled after the preview closes.
            btnPrint.IsEnabled = false;
            var fd = new FixedDocument();
            fd.DocumentPaginator.PageSize = new Size(WIDTH, HEIGHT);


            //開始位置
            int offSet = 0;

            int pageNo = 0;
            //out put
            do
            {
                // PrintPage returns the index after the last line it placed, and the loop stops
                // when that reaches the line count or is 0. With no lines, a single page with
                // titles and the header row only is produced.
                ++pageNo;

                offSet = PrintPage(fd, STOCK_GOODS_INFO_LIST, offSet,pageNo);
            } while (offSet > 0 && offSet < STOCK_GOODS_INFO_LIST.Count);


            // FileMode.Create overwrites print.xps each time; the document and then the package
            // are closed so the file is complete before it is read back.
            var package = Package.Open("print.xps", FileMode.Create);
            var doc = new XpsDocument(package);
            var writer = XpsDocument.CreateXpsDocumentWriter(doc);
            writer.Write(fd.DocumentPaginator);
            doc.Close();
            package.Close();

            // The saved file is reopened and its FixedDocumentSequence is handed to the preview's
            // viewer.
            XpsDocument previewDoc = new XpsDocument("print.xps", FileAccess.ReadWrite);
ParentWindow.ShowDarkBg(true);

            Window_Print_Preview dlg = new Window_Print_Preview();
            dlg.doc.Document = previewDoc.GetFixedDocumentSequence();
            previewDoc.Close();
            dlg.ShowDialog();

            ParentWindow.ShowDarkBg(false);

            btnPrint.IsEnabled = true;
        }

        #region 根据内容生成TextOut
        /// <summary>
        /// Places a text block at an absolute canvas position in the print font.
        /// </summary>
        public static TextBlock TextOut(int left, int top, String text)
        {
            //描画テキスト設定
            TextBlock txt = new TextBlock();
            txt.Text = text;
            txt.FontFamily = new FontFamily(PRINT_FONT_FAMILY);
            Canvas.SetLeft(txt, left);
            Canvas.SetTop(txt, top);

            return txt;
        }
        /// <summary>
        /// Right-aligns by measuring the text and using the returned Size as its rendered width.
        /// </summary>
        public static TextBlock TextOutAlianRight(Canvas canvas, int right, int top, String text)
        {
            //描画テキスト設定
            TextBlock txt = new TextBlock();
            txt.Text = text;
            txt.FontFamily = new FontFamily(PRINT_FONT_FAMILY);

            Size size = BarCode.MeasureString(text, txt);

            // On the 740-wide canvas, a 150-wide text with right 20 gets left 740 - 150 - 20 =
            // 570.
            Canvas.SetLeft(txt, canvas.Width - size.Width - right);
            Canvas.SetTop(txt, top);

            return txt;
        }
        /// <summary>
        /// Centres horizontally at the given font size, measuring after the size is set so the
        /// width matches.
        /// </summary>
        public static TextBlock TextOutAlianCenter(Canvas canvas, int top, String text, int fontSize)
        {
            //描画テキスト設定
            TextBlock txt = new TextBlock();
            txt.Text = text;
            txt.FontFamily = new FontFamily(PRINT_FONT_FAMILY);
            txt.FontSize= fontSize;
            Size size = BarCode.MeasureString(text, txt);

            // A 200-wide text on the 740-wide canvas starts at (740 - 200) / 2 = 270.
            Canvas.SetLeft(txt, (canvas.Width - size.Width)/2 );
            Canvas.SetTop(txt, top);

            return txt;
        }

            /// <summary>
            /// 表头显示
            /// </summary>
            /// <returns></returns>
            private Grid HeaderOut(Canvas canvas)
        {
            // Builds the grey table header row with the same six proportional columns as DataOut
            // and PrintSummy, spanning the canvas less 20 on each side.
            Grid gridHeader = new Grid();
            gridHeader.Width = canvas.Width-40;
            gridHeader.Height = 30;

            // Star widths are in the ratio 148 : 734 : 430 : 258 : 258 : 258, 2086 in all; on the
            // 700-wide grid the name column is about 700 * 734 / 2086 = 246.
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(148, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(734, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(430, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });


            var bgColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFAAAAAA"));
            // Only the first cell draws a left edge; the others draw top, right and bottom, so
            // neighbouring cells share a single line.
            Border border0 = new Border() { BorderThickness = new Thickness(1, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border2 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border3 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border4 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border5 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border6 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };

            gridHeader.Children.Add(border0);
            gridHeader.Children.Add(border2);
            gridHeader.Children.Add(border3);
            gridHeader.Children.Add(border4);
            gridHeader.Children.Add(border5);
            gridHeader.Children.Add(border6);

            Grid.SetColumn(border0, 0);
            Grid.SetColumn(border2, 1);
            Grid.SetColumn(border3, 2);
            Grid.SetColumn(border4, 3);
            Grid.SetColumn(border5, 4);
            Grid.SetColumn(border6, 5);

            Label label0 = LabelOut("行号");
            Label label1 = LabelOut("商品名称");
            Label label2 = LabelOut("商品条码");
            Label label3 = LabelOut("进价(￥)");
            Label label4 = LabelOut("商品数量");
            Label label5 = LabelOut("总价(￥)");

            Grid.SetColumn(label0, 0);
            gridHeader.Children.Add(label0);
            Grid.SetColumn(label1, 1);
            gridHeader.Children.Add(label1);
            Grid.SetColumn(label2, 2);
            gridHeader.Children.Add(label2);
            Grid.SetColumn(label3, 3);
            gridHeader.Children.Add(label3);
            Grid.SetColumn(label4, 4);
            gridHeader.Children.Add(label4);
            Grid.SetColumn(label5, 5);
            gridHeader.Children.Add(label5);

            // Fixed at y 90, below the title lines at 42 and 62; data rows start at y 120, right
            // under this 30-high header.
            Canvas.SetLeft(gridHeader, 20);
            Canvas.SetTop(gridHeader, 90);
            return gridHeader;
        }
        /// <summary>
        /// Builds the totals row with the same columns: the total label in the fourth column, then
        /// the line count and the quantity sum from vm.model as set by UpdateSummy.
        /// </summary>
        private Grid PrintSummy(Canvas canvas,double top)
        {
            Grid gridHeader = new Grid();
            gridHeader.Width = canvas.Width - 40;
            gridHeader.Height = 30;

            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(148, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(734, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(430, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });
            gridHeader.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });


            var bgColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFAAAAAA"));
            Border border0 = new Border() { BorderThickness = new Thickness(1, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border2 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border3 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border4 = new Border() { BorderThickness = new Thickness(1, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black), Background = bgColor };
            Border border5 = new Border() { BorderThickness = new Thickness(0, 1, 0, 1), BorderBrush = new SolidColorBrush(Colors.Black) };
            Border border6 = new Border() { BorderThickness = new Thickness(0, 1, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black) };

            // Only the last three borders are added, so the three blank leading cells print
            // without frame lines.
            gridHeader.Children.Add(border4);
            gridHeader.Children.Add(border5);
            gridHeader.Children.Add(border6);

            Grid.SetColumn(border0, 0);
            Grid.SetColumn(border2, 1);
            Grid.SetColumn(border3, 2);
            Grid.SetColumn(border4, 3);
            Grid.SetColumn(border5, 4);
            Grid.SetColumn(border6, 5);

            Label label0 = LabelOut("");
            Label label1 = LabelOut("");
            Label label2 = LabelOut("");
            Label label3 = LabelOut("合计");
            // goodsType is the number of lines, shown with the item-kind unit, and
            // purchaseOrderQuantity is the summed quantity, shown with the piece unit.
            Label label4 = LabelOut(
                vm.model.goodsType.ToString()+" 项", FontWeights.Normal);
            Label label5 = LabelOut(vm.model.
                purchaseOrderQuantity.ToString()+ " 件", FontWeights.Normal);

            Grid.SetColumn(label0, 0);
            gridHeader.Children.Add(label0);
            Grid.SetColumn(label1, 1);
            gridHeader.Children.Add(label1);
            Grid.SetColumn(label2, 2);
            gridHeader.Children.Add(label2);
            Grid.SetColumn(label3, 3);
            gridHeader.Children.Add(label3);
            Grid.SetColumn(label4, 4);
            gridHeader.Children.Add(label4);
            Grid.SetColumn(label5, 5);
            gridHeader.Children.Add(label5);

            Canvas.SetLeft(gridHeader, 20);
            Canvas.SetTop(gridHeader, top);
            return gridHeader;
        }
        /// <summary>
        /// Header labels default to bold.
        /// </summary>
        private Label LabelOut(
            string content)
        {
            return LabelOut(
                content, FontWeights.Bold);
        }
        /// <summary>
        /// A centred label in the print font with the given weight.
        /// </summary>
        private Label LabelOut(
            string content, FontWeight weight)
        {

            return new Label
            {
                Content = content,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                FontFamily = new FontFamily(PRINT_FONT_FAMILY),
                FontWeight = weight
            };
        }
        /// <summary>
        /// Draws one detail line at y 120 + rowHeights, the running height of the lines above it on
        /// this page. It returns its own height so PrintPage can add it up.
        /// </summary>
        private double DataOut(Canvas canvas, PurchaseOrderDetailInfo detailItem, int lineNo, double rowHeights)
        {
            TextBlock txtInfo = TextBlockOut(detailItem.goodsName, TextAlignment.Left);
            Grid grid = new Grid();
            grid.Width = canvas.Width - 40;
            Size size = BarCode.MeasureString(detailItem.goodsName, txtInfo);
            // Width of the name column in the same 734/2086 proportion: (740 - 40) * 734 / 2086
            // gives 246 after truncation. A name measured wider than that wraps, so the row gets
            // DATA_ROW_HEIGHT (35) instead of 26.
            int colwidth =(int)((canvas.Width - 40) * 734 / 2086);

            if (size.Width > colwidth)
            {
                grid.Height = DATA_ROW_HEIGHT;
            }
            else
            {
                grid.Height = DATA_ROW_HEIGHT_NORMAL;
            }
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(148, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(734, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(430, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(258, GridUnitType.Star) });


            // No top edge: the header or the previous row above already draws that line.
            Border border0 = new Border() { BorderThickness = new Thickness(1, 0, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black) };
            Border border2 = new Border() { BorderThickness = new Thickness(0, 0, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black) };
            Border border3 = new Border() { BorderThickness = new Thickness(0, 0, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black) };
            Border border4 = new Border() { BorderThickness = new Thickness(0, 0, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black) };
            Border border5 = new Border() { BorderThickness = new Thickness(0, 0, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black) };
            Border border6 = new Border() { BorderThickness = new Thickness(0, 0, 1, 1), BorderBrush = new SolidColorBrush(Colors.Black) };


            grid.Children.Add(border0);
            grid.Children.Add(border2);
            grid.Children.Add(border3);
            grid.Children.Add(border4);
            grid.Children.Add(border5);
            grid.Children.Add(border6);

            Grid.SetColumn(border0, 0);
            Grid.SetColumn(border2, 1);
            Grid.SetColumn(border3, 2);
            Grid.SetColumn(border4, 3);
            Grid.SetColumn(border5, 4);
            Grid.SetColumn(border6, 5);



            // lineNo is the index in the whole list, so numbering continues across pages.
            Label label0 = LabelOut((lineNo + 1).ToString(), FontWeights.Normal);
            Label label2 = LabelOut(detailItem.goodsBarCode, FontWeights.Normal);
            // The price and line-total cells get empty labels; only line number, name, barcode and
            // quantity carry values.
            Label label3 = LabelOut("", FontWeights.Normal);
            Label label4 = LabelOut(detailItem.purchaseOrderQuantity.ToString(), FontWeights.Normal);
            Label label5 = LabelOut("", FontWeights.Normal);

            Grid.SetColumn(label0, 0);
            grid.Children.Add(label0);
            Grid.SetColumn(txtInfo, 1);
            grid.Children.Add(txtInfo);
            Grid.SetColumn(label2, 2);
            grid.Children.Add(label2);
            Grid.SetColumn(label3, 3);
            grid.Children.Add(label3);
            Grid.SetColumn(label4, 4);
            grid.Children.Add(label4);
            Grid.SetColumn(label5, 5);
            grid.Children.Add(label5);


            Canvas.SetLeft(grid, 20);
            Canvas.SetTop(grid, 120+rowHeights);

            canvas.Children.Add(grid);

            return grid.Height;
        }
        /// <summary>
        /// Wrapping, 12-point text with a 2-pixel left inset, used for goods names so long names
        /// fold inside their column.
        /// </summary>
        private TextBlock TextBlockOut(
            string context, TextAlignment textAlignment)
        {
            return new TextBlock() //nama item
            {
                Text = context,
                FontFamily = new FontFamily(PRINT_FONT_FAMILY),
                FontSize = 12,
                Margin = new Thickness(2, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch, TextAlignment = textAlignment,
                TextWrapping = TextWrapping.Wrap
            };
        }

        /// <summary>
        /// Lays out one A4 page starting at list index offSet: titles, header row, as many detail
        /// lines as fit, and the totals row if the last line lands on this page. It returns the
        /// index after the last line placed, or 0 when none were placed.
        /// </summary>
        private int PrintPage(
            FixedDocument fixedDocument, 
            ObservableCollection<PurchaseOrderDetailInfo> purChaseList, int offSet,int pageNo)
        {
            int i;
            var page = new PageContent();
            var w = new FixedPage();
            w.Width = WIDTH;
            w.Height = HEIGHT;

            var canvas = new Canvas();
            // The canvas is the page less 27 on each side: 740 x 1069.
            canvas.Width = WIDTH - (27*2);
            canvas.Height = HEIGHT - (27*2);
            FixedPage.SetLeft(canvas, MARGIN_LEFT);
            FixedPage.SetTop(canvas, MARGIN_TOP);
                // Title texts sit at y 10, the shop name and order number are centred at y 42 and
                // 62, and the footer line and page number sit at y 1043 (1069 - 26).
                canvas.Children.Add(TextOut(20, 10, "示例科技.立刻收银"));
            canvas.Children.Add(TextOutAlianRight(canvas,20,10, "咨询电话：000-00000000"));
            canvas.Children.Add(TextOutAlianRight(canvas,20,(int)(canvas.Height-26), "官网：http://www.shop.example"));

            // Shop info is read again for each page, and a null result throws here.
            tbl_ShopInfo mShopInfo = CaldeLix.dao.caldeLixDao.GetShopInfo(mShopId);

                canvas.Children.Add(TextOutAlianCenter(canvas,42, "店铺名称：" + mShopInfo.shopName,14));
                canvas.Children.Add(TextOutAlianCenter( canvas, 62, "进货单号：" + vm.model.PURCHASE_ORDER_ID,14));
                canvas.Children.Add(TextOutAlianCenter( canvas, (int)(canvas.Height-26), "第 " + pageNo.ToString() + " 页",14));

            double rowHeight = 0;

            //打印头
            canvas.Children.Add(HeaderOut(canvas));

            double rw = 0;
            int count = 0;

            // i is the index in the whole list; DataOut gets rw, the height already used on this
            // page.
            for (i = offSet; i < purChaseList.Count; i++)
            {

                PurchaseOrderDetailInfo item = purChaseList[i];
                rowHeight = DataOut(canvas, item, i, rw);
                rw = rw + rowHeight;

                // count ends as the index after the last line placed.
                count = i + 1;
                // The summary goes 20 below the last line: that line's bottom is at 120 + rw, and
                // the summary is placed at rw + 140.
                if (count == purChaseList.Count)
                {
                    canvas.Children.Add(PrintSummy(canvas, rw + 140));
                }
                // A line is placed first and the page ends once rw passes 870: 26-high rows give
                // 34 lines (34 * 26 = 884) and 35-high rows give 25 lines (875).
                if (rw > 870)
                {
                    break;
                }
            }

            // Adds this page to the document and attaches the canvas to it.
            fixedDocument.Pages.Add(page);
            w.Children.Add(canvas);
            page.Child = w;
            return count;

        }
        #endregion
    }
}
