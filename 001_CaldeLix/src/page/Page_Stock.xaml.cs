/*
 * Runs the stock-purchase page: it browses goods by class in pages of twelve, builds a purchase
 * order list from clicks, barcode scans and keypad keys, and posts the finished order to the
 * server. On each load, myDg_Loaded routes the parent window's keyboard hook into KeyHookProcFunc.
 * Only the first load fetches the class menu, then the goods count, then the first page, each
 * through a LikeTask whose first delegate produces the value handed to the second. Digits that
 * arrive quickly are gathered in sb and timed against lastDateTime, which tells scanner input
 * apart from typing. STOCK_GOODS_INFO_LIST is the shared order state: AddItem, IsAdded, DoPlus,
 * DoMinus and DoDel change it, and UpdateSummy recomputes the totals afterwards. Submission runs
 * from confirmation to the settings dialog, then request building and an async POST, and NetFunc
 * handles the result on the UI thread.
 */
using CaldeLix.control;
using CaldeLix.page.settle;
using CaldeLix.ui;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using RestSharp;
using System.Windows.Input;
using System.Windows.Threading;
using CaldeLix.bean.db;
using CaldeLix.bean.request;
using CaldeLix.bean.response;
using CaldeLix.dao;
using CaldeLix.modelv;

namespace CaldeLix.page
{
    /// <summary>
    /// Page_Stock.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Stock : Page
    {
        /// <summary>
        /// Order lines being built. Code below uses an index in this collection directly as the
        /// stockList row index, so stockList must show these items in the same order.
        /// </summary>
        public ObservableCollection<PurchaseOrderDetailInfo> STOCK_GOODS_INFO_LIST
        {
            get { return _stockGoodsInfoList; }
            set { _stockGoodsInfoList = value; }
        }
        private ObservableCollection<PurchaseOrderDetailInfo> _stockGoodsInfoList = new ObservableCollection<PurchaseOrderDetailInfo>();
        #region Constant
        public const int WIN_STATUS_PAGE_ADD_GOODS = 1;
        public const int WIN_STATUS_PAGE_HANGUP = 2;
        public const int WIN_STATUS_PAGE_PAY = 4;
        public const int WIN_STATUS_DLG_PAY = 0x10;
        #endregion
        #region Scroll position

        int vOffset;
        int hOffset;
        int mPageCount;
        int mTicketCount;

        #endregion



        #region Members

        /// <summary>
        /// Up and Down key handling reads and restores this container's focus, so it must be set
        /// before the keyboard hook delivers those keys.
        /// </summary>
        public Page_Stock_Main container;
        PageGoodsVM vm;
        /// <summary>
        /// Set on the first Loaded. MouseLeftButtonDownClassHandler ignores clicks until then.
        /// </summary>
        public Boolean isActived = false;
        Boolean isAdd = false;
        Boolean isAddGoods = false;
        /// <summary>
        /// This field is separate from ParentWindow, and every call in this page goes through
        /// ParentWindow.
        /// </summary>
        public Window_LikeMain Parent;
        String mShopId = "";
        String mUserId = "";
        String mUserNm = "";
        /// <summary>
        /// Digits of the barcode being received. It is restarted when the gap since the previous
        /// digit exceeds SCAN_ONE_INTERVAL_MSC, and cleared on Enter and on the multiply key.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Time of the last digit key. IsInScaning measures from it.
        /// </summary>
        protected DateTime lastDateTime = DateTime.Now;
        /// <summary>
        /// Time of the last Enter key-down. IsJustFinishScaning measures from it.
        /// </summary>
        protected DateTime EnterLastDateTime = DateTime.Now;
        /// <summary>
        /// Filled by the work delegate of LoadRecentGoods and copied into GOODS_LIST by its
        /// completion delegate.
        /// </summary>
        private List<GoodsInfo> mTmpGoodsList = new List<GoodsInfo>();
        private GoodsInfo mCurGoodsInfo;
        /// <summary>
        /// Holds the ClassInfo entries of the class menu, in menu order, with Index set to the
        /// position.
        /// </summary>
        private List<ClassInfo> mGoodsInfoList = new List<ClassInfo>();
        private int lastIndex = -1;
        private KeyboardHook kh;
        private bool isLoaded;
        private string mLastClassId = "";
        /// <summary>
        /// The value 1 is the ordinary search by class id, as Click_Class passes for normal
        /// categories.
        /// </summary>
        private int mSearchType = 1;
        /// <summary>
        /// One-based page number passed to GetGoodsListAll. PrePage and NextPage keep it between 1
        /// and totalPage.
        /// </summary>
        private int mPageNum = 1;
        /// <summary>
        /// Goods count for the current search. totalPage is derived from it.
        /// </summary>
        private int mTotalCount = 0;
        /// <summary>
        /// Class button that is currently checked. Click_Class unchecks it when another one is
        /// chosen.
        /// </summary>
        TabButton lastSelect = null;
        #endregion
        /// <summary>
        /// Backing field of ParentWindow. It must be assigned before Loaded fires, because
        /// myDg_Loaded dereferences it.
        /// </summary>
        private Window_LikeMain _parentWin;

        #region Constructor and InitUI

        /// <summary>
        /// 初始化
        /// </summary>
        public Page_Stock()
        {
            InitializeComponent();
            ShowsNavigationUI = false;
            // Shop id comes from local values and user id and name from temporary values. They are
            // read once here, so later changes to them do not reach this page.
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            mUserId = Utils.GetTmpVal("USER_ID");
            Utils.ShowDebug("mUserId:" + mUserId);
            mUserNm = Utils.GetTmpVal("USER_NM");
            Utils.ShowDebug("mUserNm:" + mUserNm);
            // DataContext must already be a PageGoodsVM here. Any other type makes this cast
            // throw.
            vm = (PageGoodsVM)DataContext;
            #region remove backspace
            // Finds a plain Backspace gesture on BrowseBack, keeping the last match, so that
            // Backspace no longer navigates the frame back while the user types. BrowseBack is
            // static, so the removal applies to the whole application.
            KeyGesture removeKg = null;
            foreach (var cmd in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture keyGesture = cmd as KeyGesture;
                if (keyGesture != null && keyGesture.Key == Key.Back && keyGesture.Modifiers == ModifierKeys.None)
                {
                    removeKg = keyGesture;
                }
            }

            if (removeKg != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(removeKg);
            }
            #endregion
            // Loaded may fire again when the page is shown again. The handler re-registers the key
            // hook every time but loads data only once.
            Loaded += myDg_Loaded;
            // Pressing on a goods tile adds it to the order before the list handles the selection.
            listbox_goods.PreviewMouseLeftButtonDown += listbox_goods_PreviewMouseLeftButtonDown;
            SearchBox.keywordEnterHandler += new UserSearchBox.KeyHookEnterProc(searchBoxEnterProc);

        }

        #endregion
        /// <summary>
        /// Enter inside the search box ignores the keyword and only clears the box. Barcode
        /// handling happens in the VK_ENTER branch of the hook.
        /// </summary>
        private void searchBoxEnterProc(string keyword, bool isNormalEnter)
        {
            SearchBox.Clear("");
        }
        #region Search Info

        /// <summary>
        /// Handles keys from the parent window's keyboard hook, with nCode as the virtual key and
        /// nAction as the window message. It returns 0 for each key listed, including those whose
        /// branch does nothing, and -1 for any other key.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            int ret = 0;

            switch (nCode)
            {
                case KeyboardHook.VK_ESCAPE:
                    {
                        // Escape is passed to the parent window on every action, not only on
                        // key-down.
                        ParentWindow.DoEsc();
                        break;
                    }
                case KeyboardHook.VK_LEFT:
                    {
                        // Paging acts only on key-down. Other actions of this key are consumed
                        // with a result of 0.
                        if (nAction == Window_LikeMain.WM_KEYDOWN)
                        {
                            PrePage();
                        }
                        break;
                    }
                case KeyboardHook.VK_UP:
                    {
                        // Key-down moves the selection up. For other actions, the selection moves
                        // only when the container lacks focus, and focus is then returned to it.
                        if (nAction == Window_LikeMain.WM_KEYDOWN)
                        {
                            DoUp();
                        }
                        else
                        {
                            if (container.IsContainerFocused())
                            {
                                break;
                            }
                            DoUp();
                            container.ContainerFocus();
                        }

                        break;
                    }
                case KeyboardHook.VK_RIGHT:
                    {
                        if (nAction == Window_LikeMain.WM_KEYDOWN)
                        {
                            NextPage();
                        }
                        break;
                    }
                case KeyboardHook.VK_DOWN:
                    {
                        // A Down arriving within the scan interval after an Enter is ignored, so a
                        // key that follows a scanner's Enter does not move the selection.
                        if (IsJustFinishScaning())
                        {
                            break;
                        }
                        if (nAction == Window_LikeMain.WM_KEYDOWN)
                        {
                            DoDown();
                        }
                        else
                        {
                            if (container.IsContainerFocused())
                            {
                                break;
                            }
                            DoDown();
                            container.ContainerFocus();
                        }
                        break;
                    }
                case KeyboardHook.VK_ADD:
                    {
                        if (nAction == Window_LikeMain.WM_KEYDOWN)
                        {
                            DoPlus();
                        }
                        // The search box is cleared on every action of this key, not only on key-down.
                        SearchBox.Clear("");
                        break;
                    }
                case KeyboardHook.VK_DELETE:
                    {
                        // Delete runs for every action the hook reports, without the key-down
                        // check the other keys use.
                        DoDel();
                        break;
                    }
                case KeyboardHook.VK_SUBTRACT:
                    {
                        if (nAction == Window_LikeMain.WM_KEYDOWN)
                        {
                            DoMinus();
                        }
                        SearchBox.Clear("");
                        break;
                    }
                case KeyboardHook.VK_MULTIPLY:
                    {
                        // The multiply key sets the selected line's quantity from the typed
                        // number, for example typing 2.5 then * sets it to 2.5. It is skipped
                        // while a scan is arriving. An empty box gives 0 and bad input gives -1,
                        // and neither changes anything.
                        if (!IsInScaning())
                        {
                            double inputData = GetInputData();
                            if (inputData > 0)
                            {
                                DoChangeCount(inputData);
                            }
                        }
                        SearchBox.Clear("");
                        sb.Clear();
                        break;
                    }
                case KeyboardHook.VK_0:
                case KeyboardHook.VK_1:
                case KeyboardHook.VK_2:
                case KeyboardHook.VK_3:
                case KeyboardHook.VK_4:
                case KeyboardHook.VK_5:
                case KeyboardHook.VK_6:
                case KeyboardHook.VK_7:
                case KeyboardHook.VK_8:
                case KeyboardHook.VK_9:
                case KeyboardHook.VK_NUMPAD0:
                case KeyboardHook.VK_NUMPAD1:
                case KeyboardHook.VK_NUMPAD2:
                case KeyboardHook.VK_NUMPAD3:
                case KeyboardHook.VK_NUMPAD4:
                case KeyboardHook.VK_NUMPAD5:
                case KeyboardHook.VK_NUMPAD6:
                case KeyboardHook.VK_NUMPAD7:
                case KeyboardHook.VK_NUMPAD8:
                case KeyboardHook.VK_NUMPAD9:
                case KeyboardHook.VK_DECIMAL:
                    {
                        // Keys arriving closer together than SCAN_ONE_INTERVAL_MSC accumulate into
                        // one barcode. After a longer pause the buffer restarts, so stray typed
                        // digits do not prefix a scan.
                        if ((DateTime.Now.Subtract(lastDateTime)).TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                        {
                            sb.Clear();
                        }
                        sb.Append(Utils.getInputCode(nCode));
                        // Each digit goes both into the hidden buffer and into the visible search
                        // box.
                        SearchBox.Append(Utils.getInputCode(nCode).ToString());
                        lastDateTime = DateTime.Now;
                        break;
                    }
                case KeyboardHook.VK_ENTER:
                    {
                        // Only key-down acts. The Enter time is stored first so that
                        // IsJustFinishScaning can suppress a following Down.
                        if (nAction == Window_LikeMain.WM_KEYDOWN)
                        {
                            EnterLastDateTime = DateTime.Now;
                            String barCode = sb.ToString();
                            sb.Clear();
                            // A scanner sends its 6 to 14 digits quickly and the last digit is
                            // still within the interval, so the buffer is treated as a barcode.
                            // Example: 13 fast digits then Enter goes to ScanBarcode.
                            if (barCode.Length >= 6 && barCode.Length <= 14)
                            {
                                if (IsInScaning())
                                {
                                    ScanBarcode(barCode);
                                    SearchBox.Clear("");
                                    break;
                                }
                            }
                            // Fallback for typed input: the IME is switched off, and the search
                            // box text is used as a barcode only when it has exactly 13
                            // characters. Example: 8 digits typed slowly are discarded here.
                            InputMethod.Current.ImeState = InputMethodState.Off;
                            var str = SearchBox.GetText();
                            if (str.Length == 13)
                            {
                                ScanBarcode(str);
                            }
                            SearchBox.Clear("");
                        }
                        break;
                    }
                // These keys are consumed with a result of 0 but trigger nothing on this page.
                case KeyboardHook.VK_SHIFT:
                    {
                        break;
                    }
                case KeyboardHook.VK_INSET:
                    {
                        break;
                    }
                case KeyboardHook.VK_L:
                    {
                        break;
                    }
                case KeyboardHook.VK_P:
                    {
                        break;
                    }
                case KeyboardHook.VK_F3:
                    {
                        break;
                    }
                case KeyboardHook.VK_F4:
                    {
                        break;
                    }
                case KeyboardHook.VK_F5:
                    {
                        break;
                    }
                case KeyboardHook.VK_F6:
                    {
                        break;
                    }
                case KeyboardHook.VK_F7:
                    {
                        break;
                    }
                case KeyboardHook.VK_F8:
                    {
                        break;
                    }
                case KeyboardHook.VK_F9:
                    {
                        break;
                    }
                case KeyboardHook.VK_F10:
                    {
                        break;
                    }
                case KeyboardHook.VK_F11:
                    {
                        break;
                    }
                case KeyboardHook.VK_F12:
                    {
                        break;
                    }
                default:
                    // Keys not listed above are reported back with -1.
                    ret = -1;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// 刚扫描过吗？扫描枪扫描结束敲回车响应的事件
        /// </summary>
        /// <returns></returns>
        private bool IsJustFinishScaning()
        {
            // True within SCAN_ONE_INTERVAL_MSC after the last Enter key-down.
            if (DateTime.Now.Subtract(EnterLastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取输入框内的数字
        /// </summary>
        /// <returns></returns>
        private double GetInputData()
        {
            // Parses the search box text as a quantity after dropping one trailing "*". It returns
            // the value for 1 to 5 characters, 0 for an empty box, and -1 for 6 or more characters
            // or text that fails to parse. Examples: "12*" gives 12, "123456" gives -1. Parsing
            // follows the current culture.
            string inputStr = SearchBox.GetText();
            if (inputStr.Length > 0 && inputStr.Substring(inputStr.Length - 1, 1).Equals("*"))
            {
                inputStr = inputStr.Substring(0, inputStr.Length - 1);
            }
            if (inputStr.Length > 0 && inputStr.Length < 6)
            {
                try
                {
                    double ret = double.Parse(inputStr);
                    return ret;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
            else
            {
                if (inputStr.Length == 0)
                {
                    return 0;
                }
                return -1;
            }
        }

        /// <summary>
        /// 扫描器扫描中？
        /// </summary>
        /// <returns></returns>
        private bool IsInScaning()
        {
            // True while the last digit key is within SCAN_ONE_INTERVAL_MSC, which means more
            // scanner input may still follow.
            if ((DateTime.Now.Subtract(lastDateTime)).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
            {
                return true;
            }
            return false;
        }
        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            isActived = true;
            // The hook is reassigned on every load, so keys go to whichever page loaded last.
            ParentWindow.keyHookProc = new Window_LikeMain.KeyHookProc(KeyHookProcFunc);
            if (!isLoaded)
            {
                // The menu is cleared before the first fill, so the class entries are not shown
                // twice.
                vm.model.CLASS_INFO.Clear();
                init();
                isLoaded = true;
            }
        }

        /// <summary>
        /// 加载分类菜单
        /// </summary>
        void init()
        {
            // The work delegate fetches the class menu, numbers each entry from 0, and attaches an
            // icon when App.iconMap has one for the class name. An exception returns -1 but keeps
            // entries already added. The completion delegate shows whatever was collected and then
            // loads goods regardless of ret.
            var t = new LikeTask(() =>
            {
                try
                {
                    List<ClassInfo> list = Page_Settle.GetClassMenu(mShopId, false);
                    int index = 0;
                    foreach (ClassInfo ci in list)
                    {
                        ci.Index = index;
                        if (App.iconMap.ContainsKey(ci.className))
                        {
                            ci.Icon = App.iconMap[ci.className];
                        }
                        index++;
                        mGoodsInfoList.Add(ci);
                    }
                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }, (ret) =>
            {

                foreach (ClassInfo ci in mGoodsInfoList)
                {
                    vm.model.CLASS_INFO.Add(ci);
                }
                initGoosList();
            });
            t.Run();
        }

        /// <summary>
        /// A new search always restarts at page 1 and recounts the goods before loading the page.
        /// </summary>
        private void DoSeach(int searchType, String classId, String key)
        {
            mSearchType = searchType;
            mLastClassId = classId;
            mPageNum = 1;
            initGoosList();
        }

        /// <summary>
        /// Counts the goods for the current search and derives the page total at twelve per page.
        /// Example: 25 goods gives 2 + 1 = 3 pages, and 24 gives 2. With zero goods, curPage and
        /// totalPage stay 0 and GOODS_LIST is not reloaded. A failed count leaves mTotalCount at
        /// its previous value.
        /// </summary>
        private void initGoosList()
        {
            var t = new LikeTask(() =>
            {
                try
                {
                    mTotalCount = caldeLixDao.GetGoodsCount(mShopId, mSearchType, mLastClassId);
                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }, (ret) =>
            {
                vm.model.curPage = 0;
                // The 12 here must match the page size passed to GetGoodsListAll in
                // LoadRecentGoods.
                vm.model.totalPage = mTotalCount / 12 + (mTotalCount % 12 > 0 ? 1 : 0);
                if (mTotalCount > 0)
                {
                    vm.model.curPage = 1;
                    vm.model.isPlucodeOnly = false;
                    LoadRecentGoods(mSearchType, mLastClassId, mPageNum, "");
                }
                isAdd = true;
            });
            t.Run();
        }
        /// <summary>
        /// 扫描商品
        /// </summary>
        /// <param name="barcode"></param>
        private void ScanBarcode(string barcode)
        {
            // A barcode already in the order only raises that line by one, with no lookup.
            // Otherwise the goods is looked up by barcode, and an unknown barcode or a failed
            // lookup shows a dialog asking the user to register the new goods.
            if (IsAdded(barcode))
            {
                return;
            }
            var t = new LikeTask(() =>
            {
                try
                {
                    tbl_GoodsInfo goodsInfo = caldeLixDao.ScanBarcode(barcode, mShopId);
                    return goodsInfo;
                }
                catch (Exception)
                {
                    return null;
                }
            }, (ret) =>
            {

                var goodsInfo = (tbl_GoodsInfo)ret;
                if (goodsInfo != null)
                {
                    AddItem(new GoodsInfo(goodsInfo));
                }
                else
                {
                    ParentWindow.ShowConfirmDialog("发现新商品,\n请至【商品-全部商品】录入", false);
                }
            });
            t.RunObj();
        }

        private void LoadRecentGoods(int searchType, String classId, int pageNum, String key)
        {
            var t = new LikeTask(() =>
            {
                try
                {
                    // Fetches one page of twelve. The buffer is replaced only when a list comes
                    // back, so on null or on an exception the completion delegate shows the
                    // previous contents again.
                    List<tbl_GoodsInfo> goodsList = caldeLixDao.GetGoodsListAll(mShopId, searchType, classId, 12, pageNum, key);
                    if (goodsList != null)
                    {
                        mTmpGoodsList.Clear();
                        foreach (tbl_GoodsInfo item in goodsList)
                        {
                            var gi = new GoodsInfo(item);
                            mTmpGoodsList.Add(gi);
                        }
                    }
                }
                catch (Exception)
                {
                    return -1;
                }
                return 0;
            }, (ret) =>
            {

                vm.model.GOODS_LIST.Clear();
                foreach (var gi in mTmpGoodsList)
                {
                    vm.model.GOODS_LIST.Add(gi);
                }
            });
            t.Run();
        }
        private void Click_Class(Object sender, RoutedEventArgs e)
        {
            // Tag must hold the class id and Content the display name, both as strings, or these
            // casts fail.
            String tag = (String)(sender as TabButton).Tag;
            String nm = (String)(sender as TabButton).Content;
            (sender as TabButton).IsChecked = true;
            //底部排他
            if (lastSelect != null)
            {
                String ltag = (String)lastSelect.Tag;
                String lnm = (String)lastSelect.Content;
                // Clicking a different button unchecks the previous one, while clicking the same
                // button keeps it checked.
                if (!ltag.Equals(tag))
                {
                    lastSelect.IsChecked = false;
                }
            }
            else
            {
                // On the first click there is no lastSelect yet. The button in the first class
                // item is unchecked instead, and the first menu entry with an empty classId has
                // GouIsChecked cleared.
                var item = classList.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                var c = Utils.FindVisualChild<ContentPresenter>(item);
                var dataTemplate = c.ContentTemplate;

                var btn = (TabButton)dataTemplate.FindName("classbtn", c);
                btn.IsChecked = false;
                for (int i = 0; i < mGoodsInfoList.Count; i++)
                {
                    if (mGoodsInfoList[i].classId == "")
                    {
                        mGoodsInfoList[i].GouIsChecked = false;
                        break;
                    }
                }
            }
            lastSelect = (TabButton)sender;
            lastSelect.IsChecked = true;
            //上面选择区
            mLastClassId = tag;
            vm.model.curClassName = nm;
            // Choosing a class discards any typed search text.
            SearchBox.Clear("");
            // The special categories are recognised by their display text and mapped to their own
            // search types. Renaming the text in the class menu silently turns them into
            // ordinary class searches.
            if (nm.Equals("无条码商品"))
            {
                DoSeach((int)AppConsts.SearchType.ST_NotRegiste, "", "");
                mSearchType = (int)AppConsts.SearchType.ST_NotRegiste;
                return;
            }
            if (nm.Equals("散称商品"))
            {
                DoSeach((int)AppConsts.SearchType.ST_Plu, "", "");
                mSearchType = (int)AppConsts.SearchType.ST_Plu;
                return;
            }
            if (nm.Equals("预警商品"))
            {
                DoSeach((int)AppConsts.SearchType.ST_isWarning, "", "");
                mSearchType = (int)AppConsts.SearchType.ST_isWarning;
                return;
            }
            //搜索下方商品列表
            DoSeach(1, tag, "");
            mSearchType = 1;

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
        /// The button's Tag text selects which settings dialog opens. Unknown tags do nothing.
        /// </summary>
        private void Click_Setting(Object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            String tag = btn.Tag.ToString();
            switch (tag)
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
                default:
                    break;
            }
        }

        public void ShowWeightSettingDlg()
        {
            // Each settings dialog is modal and owned by the parent window, so this call returns
            // only after the dialog closes.
            var SettingPluWeightWindow = new SettingPluWeightWindow();
            SettingPluWeightWindow.Owner = ParentWindow;
            SettingPluWeightWindow.ShowDialog();
        }

        public void ShowTicketSettingDlg()
        {
            var SettingTicketWindow = new SettingTicketWindow();
            SettingTicketWindow.Owner = ParentWindow;
            SettingTicketWindow.ShowDialog();
        }

        public void ShowGuestDisPlaySettingDlg()
        {
            var SettingGuestDisPlayWindow = new SettingGuestDisPlayWindow();
            SettingGuestDisPlayWindow.Owner = ParentWindow;
            SettingGuestDisPlayWindow.ShowDialog();
        }

        private void Click_All_Goods(Object sender, RoutedEventArgs e)
        {
            var dlg = new Window_Goods();
            dlg.Owner = ParentWindow;
            dlg.ShowDialog();
        }

        private void Click_Print(Object sender, RoutedEventArgs e)
        {
            var dlg = new Window_Print();
            dlg.Owner = ParentWindow;
            dlg.ShowDialog();
        }

        private void clickLeft(Object sender, RoutedEventArgs e)
        {
            // Scrolls the svMain area one page to the left, and Click_Right one page to the right.
            svMain.PageLeft();
        }

        private void Click_Right(Object sender, RoutedEventArgs e)
        {
            svMain.PageRight();
        }
        private void ClickPrePage(object sender, RoutedEventArgs e)
        {
            PrePage();
        }
        /// <summary>
        /// Moves back one page unless already on page 1. Paging passes the current search box text
        /// as the key, while the initial load passes an empty key.
        /// </summary>
        private void PrePage()
        {
            if (mPageNum > 1)
            {
                mPageNum--;
                vm.model.curPage = mPageNum;
                LoadRecentGoods(mSearchType, mLastClassId, mPageNum, SearchBox.GetText());
            }
        }

        /// <summary>
        /// Jumps to the last page unless it is already shown. Nothing happens when there are no
        /// pages.
        /// </summary>
        private void ClickLastPage(object sender, RoutedEventArgs e)
        {
            if (vm.model.totalPage > 0)
            {
                if (vm.model.curPage != vm.model.totalPage)
                {
                    mPageNum = vm.model.totalPage;
                    vm.model.curPage = mPageNum;
                    LoadRecentGoods(mSearchType, mLastClassId, mPageNum, SearchBox.GetText());
                }
            }
        }

        private void ClickFirstPage(object sender, RoutedEventArgs e)
        {
            if (vm.model.totalPage > 0)
            {
                if (vm.model.curPage != 1)
                {
                    mPageNum = 1;
                    vm.model.curPage = mPageNum;
                    LoadRecentGoods(mSearchType, mLastClassId, mPageNum, SearchBox.GetText());
                }
            }
        }

        private void ClickNextPage(object sender, RoutedEventArgs e)
        {
            NextPage();
        }
        /// <summary>
        /// Moves forward one page while pages remain. With totalPage 0 it never moves.
        /// </summary>
        private void NextPage()
        {
            if (mPageNum < vm.model.totalPage)
            {
                mPageNum++;
                vm.model.curPage = mPageNum;
                LoadRecentGoods(mSearchType, mLastClassId, mPageNum, SearchBox.GetText());
            }
        }

        /// <summary>
        /// Shows the selected goods name in a Windows Forms message box. A cleared selection shows
        /// nothing.
        /// </summary>
        private void listbox_goods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GoodsInfo gi = (GoodsInfo)listbox_goods.SelectedItem;
            if (gi == null)
            {
                return;
            }
            System.Windows.Forms.MessageBox.Show(gi.goodsName);
        }

        private void listbox_goods_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Finds the ListBoxItem that contains the clicked element. Clicks on empty list space
            // give null and add nothing.
            ListBoxItem item = ItemsControl.ContainerFromElement(listbox_goods, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item != null)
            {
                GoodsInfo gi = (GoodsInfo)item.Content;
                if (gi != null)
                {
                    AddItem(gi);
                }
            }

        }

        private void MouseLeftButtonDownClassHandler(object sender, RoutedEventArgs e)
        {
            if (!isActived)
            {
                return;
            }
            object content = ((ListBoxItem)sender).Content;
            // The exact type is compared, so content of any other type, including a GoodsInfo
            // subclass, is ignored.
            if (content.GetType() == typeof(GoodsInfo))
            {
                GoodsInfo gi = (GoodsInfo)content;
                if (gi == null)
                {
                    return;
                }
                AddItem(gi);
            }
        }
        #endregion
        #region 进货
        #region logic
        /// <summary>
        /// Matches order lines by barcode. On a hit it raises the quantity by one, selects and
        /// scrolls to the line, refreshes the totals and returns true, so ScanBarcode skips the
        /// database lookup.
        /// </summary>
        private bool IsAdded(string barcode)
        {
            PurchaseOrderDetailInfo existsItem = null;
            if (STOCK_GOODS_INFO_LIST.Any(c => c.goodsBarCode == barcode))
            {
                existsItem = (PurchaseOrderDetailInfo)STOCK_GOODS_INFO_LIST.First(c => c.goodsBarCode == barcode);
                existsItem.purchaseOrderQuantity += 1;
                int index = STOCK_GOODS_INFO_LIST.IndexOf(existsItem);
                SelectStockItem(index);
                UpdateSummy();
                return true;
            }
            ;
            return false;
        }
        private void AddItem(GoodsInfo item)
        {
            // newVisibility is Visible after a successful send. The first goods added after that
            // starts a fresh order by clearing the old lines.
            if (vm.model.newVisibility == Visibility.Visible)
            {
                STOCK_GOODS_INFO_LIST.Clear();
                vm.model.newVisibility = Visibility.Collapsed;
            }
            PurchaseOrderDetailInfo existsItem = null;
            // Lines are matched by goodsId, so adding the same goods twice gives one line with its
            // quantity raised by one.
            if (STOCK_GOODS_INFO_LIST.Any(c => c.goodsId == item.goodsId))
            {
                existsItem = (PurchaseOrderDetailInfo)STOCK_GOODS_INFO_LIST.First(c => c.goodsId == item.goodsId);
            }
            ;
            if (existsItem != null)
            {
                existsItem.purchaseOrderQuantity += 1;
            }
            else
            {
                // The order id is left empty here and is filled in by DoPurchaseOrder at
                // submission.
                existsItem = new PurchaseOrderDetailInfo(mShopId, "", item);
                STOCK_GOODS_INFO_LIST.Add(existsItem);
            }
            int idx = STOCK_GOODS_INFO_LIST.IndexOf(existsItem);

            SelectStockItem(idx);
            UpdateSummy();
        }
        /// <summary>
        /// Recomputes the summary: goodsType is the line count and purchaseOrderQuantity is the sum
        /// of quantities. Example: lines of 3 and 1.5 give 2 and 4.5. The empty-detail panel shows
        /// and submit is disabled when there are no lines.
        /// </summary>
        private void UpdateSummy()
        {
            double sum = 0;
            foreach (PurchaseOrderDetailInfo poi in STOCK_GOODS_INFO_LIST)
            {
                sum += poi.purchaseOrderQuantity;
            }
            vm.model.goodsType = STOCK_GOODS_INFO_LIST.Count();
            vm.model.purchaseOrderQuantity = sum;
            vm.model.emptyDetailVisibility = vm.model.goodsType == 0 ? Visibility.Visible : Visibility.Collapsed;
            vm.model.submitEnable = vm.model.goodsType > 0;
        }
        private void SelectStockItem(int index)
        {
            // The index comes from STOCK_GOODS_INFO_LIST and is applied to stockList, then the row
            // is scrolled into view at its first column.
            stockList.SelectedIndex = index;
            stockList.ScrollIntoView(stockList.SelectedItem, stockList.Columns[0]);
        }
        #endregion
        private void ClickPurchaseOrder(object sender, RoutedEventArgs e)
        {
            Boolean ret = ParentWindow.ShowConfirmDialog("进货单提交后商品信息无法修改，\n确定提交吗？");
            if (ret == true)
            {
                DoPurchaseOrder();
            }
        }

        /// <summary>
        /// Dims the window while the modal settings dialog is open. After it closes, the request is
        /// built from the dialog's comment and mail.
        /// </summary>
        private void DoPurchaseOrder()
        {
            ParentWindow.ShowDarkBg(true);
            var requestDlg = new PurchaseSettingWindow();
            requestDlg.Owner = ParentWindow;
            requestDlg.ShowDialog();
            ParentWindow.ShowDarkBg(false);
            UploadPurchaseOrderReq req = new UploadPurchaseOrderReq(mShopId);
            req.purchaseOrderInfo.shopId = mShopId;
            // The order id is the shop id followed by today's date in the current culture's long
            // date format, without a time part.
            req.purchaseOrderInfo.PurchaseOrderId = mShopId + DateTime.Now.ToLongDateString();
            req.purchaseOrderInfo.goodsType = 1;
            req.purchaseOrderInfo.purchaseOrderQuantity = vm.model.goodsType;
            req.purchaseOrderInfo.totalPurchasePrice = vm.model.purchaseOrderQuantity;
            req.purchaseOrderInfo.supplier = "";
            req.purchaseOrderInfo.remark = requestDlg.comment;
            req.purchaseOrderInfo.mailTo = requestDlg.mail;
            req.purchaseOrderInfo.myMail = "";
            // First() throws on an empty order, so this path needs at least one line. submitEnable
            // is false when there are none.
            req.purchaseOrderInfo.firstGoodsName = STOCK_GOODS_INFO_LIST.First().goodsName;
            req.purchaseOrderInfo.purchaseOrderState = "0";
            req.purchaseOrderInfo.creator = mUserId;
            req.purchaseOrderInfo._createDateTime = DateTime.Now;
            req.purchaseOrderInfo._submitDateTime = DateTime.Now;
            req.purchaseOrderInfo._insertDatetime = DateTime.Now;
            req.purchaseOrderInfo._updateDatetime = DateTime.Now;
            req.purchaseOrderInfo.delFlg = "0";
            int idx = 1;
            foreach (PurchaseOrderDetailInfo item in STOCK_GOODS_INFO_LIST)
            {
                item.PurchaseOrderId = req.purchaseOrderInfo.PurchaseOrderId;
                item.PurchaseOrderDetailId = idx.ToString().PadLeft(5, '0') + item.PurchaseOrderId;
                idx++;
                req.purchaseOrderDetailInfoList.Add(item);
            }
            PurchaseOrderService(req);

        }

        private void PurchaseOrderService(UploadPurchaseOrderReq uploadPurchaseOrderReq)
        {
            RestClient client = new RestClient(Consts.HOST);
            // POSTs the request as JSON to the purchase endpoint, with the shop id put into the
            // URL path.
            RestRequest request = new RestRequest(@"/likeServer/purchase/doPurchaseOrder/{shopId}", Method.POST);
            request.AddUrlSegment("shopId", uploadPurchaseOrderReq.shopId);
            request.AddJsonBody(uploadPurchaseOrderReq);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");

            // The RestSharp callback does not run on the UI thread. It packs the results into four
            // slots: order result, send result, mail result and returned order info. A non-OK
            // status or missing body gives order result -1 and send result 0. Otherwise both come
            // from returnCode.
            client.ExecuteAsync<UploadPurchaseOrderRes>(request, response =>
            {
                int orderRet;
                int sendRet = -1;
                int returnMailRet = -1;
                _PurchaseOrderInfo _poirerInfo = null;
                var res = response.Data;
                if (response.StatusCode != System.Net.HttpStatusCode.OK || res == null)
                {
                    orderRet = -1;
                    sendRet = 0;
                }
                else
                {
                    orderRet = res.returnCode;
                    sendRet = res.returnCode;
                    _poirerInfo = res.purchaseOrderInfo;
                    returnMailRet = res.returnSendMail;
                }
                object[] state = new object[4];
                {

                    state[0] = orderRet;
                    state[1] = sendRet;
                    state[2] = returnMailRet;
                    state[3] = _poirerInfo;
                };
                // Invoke runs NetFunc on the UI thread and waits for it, because NetFunc touches
                // the view model and dialogs.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (DeleNetFunc)NetFunc, state);
            });
        }
        public delegate void DeleNetFunc(Object[] res);
        /// <summary>
        /// Reads slots 0 and 1 of the state packed by PurchaseOrderService. Order result -1 reports
        /// a network failure, a non-zero send result reports a send failure, and 0 reports success.
        /// Example: returnCode 5 gives the send-failure dialog. Success sets newVisibility, so the
        /// next added goods starts a new order.
        /// </summary>
        public void NetFunc(Object[] res)
        {
            if ((int)res[0] == -1)
            {
                ParentWindow.ShowConfirmDialog("进货单提交失败，请检查网络", false);
                return;
            }
            if ((int)res[1] != 0)
            {
                ParentWindow.ShowConfirmDialog("进货单发送失败，请重新发送", false);
                return;
            }
            else
            {
                vm.model.newVisibility = Visibility.Visible;
                ParentWindow.ShowMessage("发送成功", 0);
                return;
            }
        }
        /// <summary>
        /// Discards the current order only after the user confirms.
        /// </summary>
        private void ClickRemove(object sender, RoutedEventArgs e)
        {
            Boolean ret = ParentWindow.ShowConfirmDialog("确定丢弃当前进货单吗？");
            if (ret == true)
            {
                ClearPurchaseList();

            }
        }

        private void ClearPurchaseList()
        {
            STOCK_GOODS_INFO_LIST.Clear();
            UpdateSummy();
        }
        /// <summary>
        /// Sends the order directly, without the confirmation that ClickPurchaseOrder asks for.
        /// </summary>
        private void ClickSendMail(object sender, RoutedEventArgs e)
        {
            DoPurchaseOrder();
        }

        /// <summary>
        /// Starts a new empty order and clears the flag that AddItem would otherwise use to clear
        /// the list later.
        /// </summary>
        private void ClickNew(object sender, RoutedEventArgs e)
        {
            STOCK_GOODS_INFO_LIST.Clear();
            vm.model.newVisibility = Visibility.Collapsed;
            UpdateSummy();
        }
        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            DoPlus();
        }
        /// <summary>
        /// Raises the selected line by one. Totals are refreshed even when nothing is selected.
        /// </summary>
        private void DoPlus()
        {
            PurchaseOrderDetailInfo existsItem = (PurchaseOrderDetailInfo)stockList.SelectedItem;
            if (existsItem != null)
            {
                existsItem.purchaseOrderQuantity += 1;
            }
            UpdateSummy();
        }
        /// <summary>
        /// Sets the selected line to an absolute quantity rather than adding to it.
        /// </summary>
        private void DoChangeCount(double quantity)
        {
            PurchaseOrderDetailInfo existsItem = (PurchaseOrderDetailInfo)stockList.SelectedItem;
            if (existsItem != null)
            {
                existsItem.purchaseOrderQuantity = quantity;
            }
            UpdateSummy();
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            DoMinus();
        }
        /// <summary>
        /// A line is removed instead of going to zero or below. Example: 1.5 becomes 0.5, and the
        /// next minus removes the line because 0.5 is at most 1.
        /// </summary>
        private void DoMinus()
        {
            PurchaseOrderDetailInfo existsItem = (PurchaseOrderDetailInfo)stockList.SelectedItem;
            if (existsItem != null)
            {
                if (existsItem.purchaseOrderQuantity <= 1)
                {
                    DoDel();
                }
                else
                {
                    existsItem.purchaseOrderQuantity -= 1;
                }
                UpdateSummy();
            }
        }

        /// <summary>
        /// After removal the selection stays at the same index, which now holds the next line. When
        /// the last line was removed, the new last line is selected. An emptied list has no
        /// selection.
        /// </summary>
        private void DoDel()
        {
            PurchaseOrderDetailInfo existsItem = (PurchaseOrderDetailInfo)stockList.SelectedItem;
            var idx = stockList.SelectedIndex;
            if (existsItem != null)
            {
                STOCK_GOODS_INFO_LIST.Remove(existsItem);
                if (STOCK_GOODS_INFO_LIST.Count > idx)
                {
                    stockList.SelectedIndex = idx;
                }
                else if (STOCK_GOODS_INFO_LIST.Count == idx && STOCK_GOODS_INFO_LIST.Count > 0)
                {
                    stockList.SelectedIndex = idx - 1;
                }
                UpdateSummy();
            }
        }
        #region page buttons
        /// <summary>
        /// With no selection the first line is chosen. Otherwise the selection moves up one line
        /// and stops at the top.
        /// </summary>
        public void DoUp()
        {
            if (STOCK_GOODS_INFO_LIST.Count > 0)
            {
                if (stockList.SelectedIndex == -1)
                {
                    stockList.SelectedIndex = 0;
                    stockList.ScrollIntoView(stockList.SelectedItem);
                    return;
                }
                if (stockList.SelectedIndex - 1 > -1)
                {
                    stockList.SelectedIndex = stockList.SelectedIndex - 1;
                    stockList.ScrollIntoView(stockList.SelectedItem);
                }
            }
        }
        /// <summary>
        /// With no selection the first line is chosen. Otherwise the selection moves down one line
        /// and stops at the last.
        /// </summary>
        public void DoDown()
        {
            if (STOCK_GOODS_INFO_LIST.Count > 0)
            {
                if (stockList.SelectedIndex == -1)
                {
                    stockList.SelectedIndex = 0;
                    stockList.ScrollIntoView(stockList.SelectedItem);
                    return;
                }
                if (stockList.SelectedIndex + 1 < STOCK_GOODS_INFO_LIST.Count)
                {
                    stockList.SelectedIndex = stockList.SelectedIndex + 1;
                    stockList.ScrollIntoView(stockList.SelectedItem);
                }
            }
        }
        #endregion
        #endregion
    }
}
