/*
 * Lists, edits and removes goods page by page. Opening the page loads the class menu and then runs
 * a full search. Every search goes through DoSearch, LoadGoodsCount and LoadGoods, which share
 * mSearchType, mLastClassId, mKey and mPageNum, so those fields must be set before counting. Each
 * database call runs in a LikeTask body; its int result reaches a callback that updates vm.model.
 * Save and delete go to the server through Page_Print and return to InsertFunc or RemoveGoodsFunc.
 * vm.model.F1 stays false until the reply arrives, which refuses a second request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CaldeLix.bean.db;
using CaldeLix.dao;
using CaldeLix.model;
using CaldeLix.modelv;
using CaldeLix.ui;
using CaldeLix.utils;

namespace CaldeLix.page
{
    /// <summary>
    /// Page_Goods.xaml 的交互逻辑
    /// 商品：按分类或关键字分页查看商品，新增（Window_InsertGoods）、修改、删除商品，
    /// 把散称商品上传到条码秤（PluUploadWindow）。在【商品】tab 和 Window_Goods 里显示。
    /// </summary>
    public partial class Page_Goods : Page
    {
        /// <summary>
        /// Rows per page: LoadGoodsCount divides the total by it, and GetGoodsListAll reads one
        /// page of this size.
        /// </summary>
        private const int PAGE_SIZE = 20;
        private const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// The main window, set by whoever creates the page. ShowConfirm and the key-hook setup
        /// compare it with Window.GetWindow(this) to tell the tab apart from Window_Goods.
        /// </summary>
        private Window_LikeMain _parentWin;
        private PageGoodsVM vm;

        private string mShopId = "";
        private string mUserId = "";

        /// <summary>
        /// Search type 1 serves class and keyword searches; the special classes and F12 use
        /// AppConsts.SearchType values.
        /// </summary>
        private int mSearchType = 1;
        private string mLastClassId = "";
        private string mKey = "";
        private int mPageNum = 1;
        private int mTotalCount = 0;
        /// <summary>
        /// Loaded can fire each time the page re-enters a visual tree, such as on a tab switch.
        /// This flag limits the class menu to the first load, while the key hook is taken every
        /// time.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// The row shown in the detail boxes, or null when none is. With null, save and delete do
        /// nothing and the scale upload offers every weighed goods.
        /// </summary>
        private GoodsInfo mCurGoodsInfo;
        /// <summary>
        /// The row being deleted, kept apart from mCurGoodsInfo, which a selection change or list
        /// reload may replace or clear before RemoveGoodsFunc runs.
        /// </summary>
        private GoodsInfo mDelGoodsInfo;
        /// <summary>
        /// Rows of the current page as read from the database, for the scale upload.
        /// </summary>
        private List<tbl_GoodsInfo> mTblGoodsList = new List<tbl_GoodsInfo>();
        private List<ClassInfo> mClassList = new List<ClassInfo>();

        public Page_Goods()
        {
            InitializeComponent();
            ShowsNavigationUI = false;
            // DataContext comes from the XAML and must be a PageGoodsVM, or this cast throws while
            // the page is built.
            vm = (PageGoodsVM)DataContext;
            // Sets the F12 caption to match the starting filter (all goods).
            vm.model.isPlucodeOnly = false;
            Loaded += Page_Goods_Loaded;
        }

        public Window_LikeMain ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        private void Page_Goods_Loaded(object sender, RoutedEventArgs e)
        {
            // Read on every Loaded, so a changed shop or logged-in user is picked up on the next
            // visit.
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            mUserId = Utils.GetTmpVal("USER_ID");
            Utils.ShowDebug("mUserId:" + mUserId);
            // Only the main window's tab takes its key hook. In Window_Goods the window passes
            // the keys itself.
            if (Window.GetWindow(this) == ParentWindow)
            {
                // Replaces whatever hook the main window held, so the tab that loaded last
                // receives the keys.
                ParentWindow.keyHookProc = KeyHookProcFunc;
            }
            if (!isLoaded)
            {
                isLoaded = true;
                InitClassMenu();
            }
        }

        public void ShowMessage(string msg, int level)
        {
            BaseModel.ShowMessage(vm.model, msg, level);
        }

        /// <summary>
        /// In the tab the main window dims itself behind the dialog. In Window_Goods the dialog
        /// belongs to that window, whose opener keeps the main window dimmed.
        /// </summary>
        private bool ShowConfirm(string msg)
        {
            Window owner = Window.GetWindow(this);
            if (owner == ParentWindow)
            {
                return ParentWindow.ShowConfirmDialog(msg);
            }
            return new ConfirmDialogWindow(msg) { Owner = owner }.ShowDialog() == true;
        }

        #region 键盘

        /// <summary>
        /// The main window swallows the key-downs of Enter, Backspace, the arrows, the numpad
        /// operators and F1-F12 and sends them here; other keys arrive as key-ups and go on to
        /// the controls.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            // Only key-downs are handled. Other messages return -1, and every key-down returns 0
            // once it has been looked at, whether or not it was used.
            if (nAction != WM_KEYDOWN)
            {
                return -1;
            }
            // 27 is Escape, which goes to the main window's DoEsc; this hook is only installed
            // when the page sits in that window.
            if (nCode == 27)
            {
                ParentWindow.DoEsc();
                return 0;
            }
            // Enter and the function keys come first, so Enter in the search box or a detail box
            // acts before the text-box handling below.
            if (DoKey(nCode))
            {
                return 0;
            }
            // With a text box focused, only Backspace (8) and Left/Right (37/39) are replayed
            // through EditingCommands, since the hook took them from the box. Up, Down and the
            // other swallowed keys are dropped and do not move the list.
            TextBox tb = Keyboard.FocusedElement as TextBox;
            if (tb != null)
            {
                // Editing keys the hook took away from the focused box.
                switch (nCode)
                {
                    case 8:
                        EditingCommands.Backspace.Execute(null, tb);
                        break;
                    case 37:
                        EditingCommands.MoveLeftByCharacter.Execute(null, tb);
                        break;
                    case 39:
                        EditingCommands.MoveRightByCharacter.Execute(null, tb);
                        break;
                }
                return 0;
            }
            // With no text box focused, Left/Right page through the list, and Up/Down move the
            // selection and scroll it into view.
            switch (nCode)
            {
                case 37:
                    PrePage();
                    break;
                case 39:
                    NextPage();
                    break;
                case 38:
                    if (goodsList.SelectedIndex > 0)
                    {
                        goodsList.SelectedIndex--;
                        goodsList.ScrollIntoView(goodsList.SelectedItem);
                    }
                    break;
                case 40:
                    // With 20 rows and SelectedIndex 19, the test 19 + 1 < 20 fails and the
                    // selection stays. With no selection (-1), Down picks row 0.
                    if (goodsList.SelectedIndex + 1 < goodsList.Items.Count)
                    {
                        goodsList.SelectedIndex++;
                        goodsList.ScrollIntoView(goodsList.SelectedItem);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Function keys and Enter, shared by the main window's hook and Window_Goods. Returns
        /// whether the key was used.
        /// </summary>
        public bool DoKey(int vk)
        {
            // Virtual-key codes: 13 Enter, 112 F1 save, 113 F2 add, 114 F3 focus search, 115 F4
            // delete, 116 F5 scale upload, 123 F12 weighed-only switch.
            switch (vk)
            {
                case 13:
                    if (searchBox.IsKeyboardFocused)
                    {
                        DoSearchKey();
                        return true;
                    }
                    if (goodsName.IsKeyboardFocused || price.IsKeyboardFocused || bid.IsKeyboardFocused)
                    {
                        DoSave();
                        return true;
                    }
                    // Enter anywhere else is reported as unused, so the hook goes on to the
                    // text-box and list handling.
                    return false;
                case 112:
                    DoSave();
                    return true;
                case 113:
                    DoAddGoods();
                    return true;
                case 114:
                    searchBox.Focus();
                    searchBox.SelectAll();
                    return true;
                case 115:
                    DoDelGoods();
                    return true;
                case 116:
                    DoPluUpload();
                    return true;
                case 123:
                    DoPluOnly();
                    return true;
            }
            return false;
        }

        #endregion

        #region 分类和商品列表

        /// <summary>
        /// The completion callback ignores ret. On failure mClassList keeps what it held (empty on
        /// the first load), the menu is refilled from it, and the full-goods search runs anyway.
        /// </summary>
        private void InitClassMenu()
        {
            var t = new LikeTask(() =>
            {
                try
                {
                    mClassList = Page_Settle.GetClassMenu(mShopId, false);
                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }, (ret) =>
            {
                vm.model.CLASS_INFO.Clear();
                foreach (ClassInfo ci in mClassList)
                {
                    vm.model.CLASS_INFO.Add(ci);
                }
                DoSearch(1, "", "");
            });
            t.Run();
        }

        private void classList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClassInfo ci = classList.SelectedItem as ClassInfo;
            if (ci == null)
            {
                return;
            }
            vm.model.curClassName = ci.className;
            // Clears the keyword so the box does not suggest that it still filters the class
            // results.
            searchBox.Text = "";
            // The special classes of the class menu are searched by type, as on the stock page.
            if (ci.className.Equals("无条码商品"))
            {
                DoSearch((int)AppConsts.SearchType.ST_NotRegiste, "", "");
            }
            else if (ci.className.Equals("散称商品"))
            {
                DoSearch((int)AppConsts.SearchType.ST_Plu, "", "");
            }
            else if (ci.className.Equals("预警商品"))
            {
                DoSearch((int)AppConsts.SearchType.ST_isWarning, "", "");
            }
            else
            {
                DoSearch(1, ci.classId, "");
            }
        }

        private void ClickSearch(object sender, RoutedEventArgs e)
        {
            DoSearchKey();
        }

        private void DoSearchKey()
        {
            string key = searchBox.Text.Trim();
            vm.model.curClassName = String.IsNullOrEmpty(key) ? "全部商品" : "搜索：" + key;
            DoSearch(1, "", key);
        }

        /// <summary>
        /// A new search starts again at page 1.
        /// </summary>
        private void DoSearch(int searchType, string classId, string key)
        {
            // Sets every field that LoadGoodsCount and LoadGoods read; the paging handlers later
            // reuse them and change only mPageNum.
            mSearchType = searchType;
            mLastClassId = classId;
            mKey = key;
            mPageNum = 1;
            LoadGoodsCount();
        }

        private void LoadGoodsCount()
        {
            var t = new LikeTask(() =>
            {
                try
                {
                    mTotalCount = caldeLixDao.GetGoodsCount(mShopId, mSearchType, mLastClassId, mKey);
                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }, (ret) =>
            {
                if (ret != 0)
                {
                    ShowMessage("商品列表读取失败", 2);
                    return;
                }
                // Ceiling division: 41 rows give 41 / 20 = 2 plus 1 for the remainder, so 3 pages;
                // 40 rows give 2 pages and 0 rows give 0.
                vm.model.totalPage = mTotalCount / PAGE_SIZE + (mTotalCount % PAGE_SIZE > 0 ? 1 : 0);
                // After a delete the page may be past the end.
                if (mPageNum > vm.model.totalPage)
                {
                    // Example: removing the only row of page 3 out of 41 rows leaves 40 rows and 2
                    // pages, so mPageNum drops from 3 to 2. With no rows it becomes 1, not 0.
                    mPageNum = Math.Max(vm.model.totalPage, 1);
                }
                vm.model.curPage = vm.model.totalPage > 0 ? mPageNum : 0;
                LoadGoods();
            });
            t.Run();
        }

        private void LoadGoods()
        {
            // Filled in the task body and handed to the callback through the closure. Inside this
            // method the name hides the goodsList ListBox.
            List<tbl_GoodsInfo> goodsList = null;
            var t = new LikeTask(() =>
            {
                try
                {
                    // Uses the same search fields as the count, plus PAGE_SIZE and mPageNum, so
                    // the page matches the totalPage just computed.
                    goodsList = caldeLixDao.GetGoodsListAll(mShopId, mSearchType, mLastClassId, PAGE_SIZE, mPageNum, mKey);
                    return 0;
                }
                catch (Exception)
                {
                    return -1;
                }
            }, (ret) =>
            {
                if (ret != 0)
                {
                    ShowMessage("商品列表读取失败", 2);
                    return;
                }
                // GetGoodsListAll returns null when nothing matches.
                mTblGoodsList = goodsList ?? new List<tbl_GoodsInfo>();
                vm.model.GOODS_LIST.Clear();
                foreach (tbl_GoodsInfo item in mTblGoodsList)
                {
                    vm.model.GOODS_LIST.Add(new GoodsInfo(item));
                }
                // After every load the detail boxes are emptied and add mode is set, including
                // after the reload that follows a successful save.
                ClearDetail();
            });
            t.Run();
        }

        private void ClickFirstPage(object sender, RoutedEventArgs e)
        {
            // Paging calls only LoadGoods, not the count, so totalPage stays as the last count
            // left it.
            if (vm.model.totalPage > 0 && mPageNum != 1)
            {
                mPageNum = 1;
                vm.model.curPage = mPageNum;
                LoadGoods();
            }
        }

        private void ClickPrePage(object sender, RoutedEventArgs e)
        {
            PrePage();
        }

        private void PrePage()
        {
            if (mPageNum > 1)
            {
                mPageNum--;
                vm.model.curPage = mPageNum;
                LoadGoods();
            }
        }

        private void ClickNextPage(object sender, RoutedEventArgs e)
        {
            NextPage();
        }

        private void NextPage()
        {
            if (mPageNum < vm.model.totalPage)
            {
                mPageNum++;
                vm.model.curPage = mPageNum;
                LoadGoods();
            }
        }

        private void ClickLastPage(object sender, RoutedEventArgs e)
        {
            if (vm.model.totalPage > 0 && mPageNum != vm.model.totalPage)
            {
                mPageNum = vm.model.totalPage;
                vm.model.curPage = mPageNum;
                LoadGoods();
            }
        }

        private void ClickPluOnly(object sender, RoutedEventArgs e)
        {
            DoPluOnly();
        }

        /// <summary>
        /// F12 switches between all goods and weighed goods only.
        /// </summary>
        private void DoPluOnly()
        {
            // The flag changes only here. After a class pick or keyword search it keeps its old
            // value, and the next F12 flips from that.
            vm.model.isPlucodeOnly = !vm.model.isPlucodeOnly;
            searchBox.Text = "";
            if (vm.model.isPlucodeOnly)
            {
                vm.model.curClassName = "散称商品";
                DoSearch((int)AppConsts.SearchType.ST_Plu, "", "");
            }
            else
            {
                vm.model.curClassName = "全部商品";
                DoSearch(1, "", "");
            }
        }

        #endregion

        #region 商品详细

        private void goodsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GoodsInfo goodsInfo = goodsList.SelectedItem as GoodsInfo;
            if (goodsInfo == null)
            {
                ClearDetail();
                return;
            }
            mCurGoodsInfo = goodsInfo;
            barcode.Text = goodsInfo.goodsBarCode;
            goodsName.Text = goodsInfo.goodsName;
            price.Text = goodsInfo.goodsSellPrice.ToString("0.00");
            bid.Text = goodsInfo.goodsBid.ToString("0.00");
            // Edit mode: enables the detail boxes and delete.
            vm.model.isAddGoods = false;
            vm.model.emptyDetailVisibility = Visibility.Collapsed;
        }

        private void ClearDetail()
        {
            mCurGoodsInfo = null;
            barcode.Text = "";
            goodsName.Text = "";
            price.Text = "";
            bid.Text = "";
            vm.model.isAddGoods = true;
            vm.model.emptyDetailVisibility = Visibility.Visible;
        }

        #endregion

        #region 修改商品

        private void ClickSave(object sender, RoutedEventArgs e)
        {
            DoSave();
        }

        /// <summary>
        /// Uploads the change with Page_Print.UpdateGoods; InsertFunc stores the answer locally.
        /// </summary>
        private void DoSave()
        {
            // Stops when nothing is selected, or when F1 is false because a save or delete is
            // still waiting for its reply.
            if (mCurGoodsInfo == null || !vm.model.F1)
            {
                return;
            }
            double parsed;
            // An empty purchase price is sent as "0". The trimmed sale price must parse as well;
            // "abc", for example, stops here with a prompt.
            string bidText = String.IsNullOrEmpty(bid.Text.Trim()) ? "0" : bid.Text.Trim();
            // parsed is thrown away: the parses only test the texts, and UpdateGoods receives the
            // trimmed texts themselves.
            if (String.IsNullOrEmpty(goodsName.Text.Trim())
                || !Double.TryParse(price.Text.Trim(), out parsed)
                || !Double.TryParse(bidText, out parsed))
            {
                ShowMessage("请输入商品名称、售价和进价。", 1);
                return;
            }
            if (!ShowConfirm("确定修改商品吗？\n可以随时修改或删除商品。"))
            {
                return;
            }
            vm.model.F1 = false;
            Page_Print.UpdateGoods(mCurGoodsInfo, mShopId, mUserId, goodsName.Text.Trim(), price.Text.Trim(),
                                   barcode.Text, bidText, InsertFunc);
        }

        /// <summary>
        /// obj: [0] returnCode (-1 network error), [1] existCode (0 means the barcode is taken),
        /// [2] the goods as the server stored it — the same reading as Page_Print.InsertFunc.
        /// </summary>
        public void InsertFunc(object[] obj)
        {
            var returnCode = obj[0].ToString();
            var existCode = (int)obj[1];
            GoodsInfo goodsInfo = obj[2] as GoodsInfo;
            // The checks run in this order: network error, taken barcode, then a local update that
            // must change at least one row.
            if ("-1".Equals(returnCode))
            {
                ShowMessage("网络异常，修改商品失败。", 2);
            }
            else if (existCode == 0)
            {
                ShowMessage("此条码商品已经存在。", 2);
            }
            else if (goodsInfo != null && caldeLixDao.UpdateGoodsInfo(goodsInfo) > 0)
            {
                ShowMessage("修改商品成功", 0);
                LoadGoods();
            }
            else
            {
                ShowMessage("网络异常，修改商品失败。", 2);
            }
            vm.model.F1 = true;
        }

        #endregion

        #region 删除商品

        private void ClickDelGoods(object sender, RoutedEventArgs e)
        {
            DoDelGoods();
        }

        private void DoDelGoods()
        {
            if (mCurGoodsInfo == null || !vm.model.F1)
            {
                return;
            }
            if (!ShowConfirm("确定删除商品【" + mCurGoodsInfo.goodsName + "】吗？"))
            {
                return;
            }
            vm.model.F1 = false;
            mDelGoodsInfo = mCurGoodsInfo;
            Page_Print.removeGoodsService(mDelGoodsInfo, mUserId, RemoveGoodsFunc);
        }

        /// <summary>
        /// obj: [0] returnCode (-1 network error), [1] existCode.
        /// </summary>
        public void RemoveGoodsFunc(object[] obj)
        {
            // Only "-1" counts as failure. Any other return code, whatever obj[1] holds, deletes
            // the row locally and recounts, since the total and the last page may have shrunk.
            if ("-1".Equals(obj[0].ToString()))
            {
                ShowMessage("网络异常，删除商品失败。", 2);
            }
            else
            {
                caldeLixDao.DelGoodsInfo(mDelGoodsInfo);
                ShowMessage("删除商品成功。", 0);
                LoadGoodsCount();
            }
            mDelGoodsInfo = null;
            vm.model.F1 = true;
        }

        #endregion

        #region 新增商品

        private void ClickAddGoods(object sender, RoutedEventArgs e)
        {
            DoAddGoods();
        }

        /// <summary>
        /// Window_InsertGoods reports through its Owner, which must be the main window. A number
        /// in the search box is taken as the new barcode.
        /// </summary>
        private void DoAddGoods()
        {
            string key = searchBox.Text.Trim();
            // The trimmed search text is used as the barcode only when Utils.IsNumberOnly accepts
            // it; otherwise the window starts with an empty barcode.
            Window_InsertGoods win = new Window_InsertGoods(Utils.IsNumberOnly(key) ? key : "");
            win.Owner = ParentWindow;
            // Only a true dialog result reloads the count and the current page.
            if (win.ShowDialog() == true)
            {
                LoadGoodsCount();
            }
        }

        #endregion

        #region 上传电子秤

        private void ClickPluUpload(object sender, RoutedEventArgs e)
        {
            DoPluUpload();
        }

        /// <summary>
        /// Sends the selected weighed goods to the barcode scale, or every weighed goods when no
        /// row is selected.
        /// </summary>
        private void DoPluUpload()
        {
            tbl_GoodsInfo goodsInfo = null;
            if (mCurGoodsInfo != null)
            {
                // goodsUnit 0 is the counted unit (Consts.GOODS_UNIT_COUNT_DB), so only goods with
                // other units go on to the scale.
                if (mCurGoodsInfo.goodsUnit == 0)
                {
                    ShowMessage("只有散称商品可以上传到电子秤。", 1);
                    return;
                }
                // The scale window takes the database row, so the view item is matched by goodsId
                // among the rows of the current page; without a match nothing happens.
                goodsInfo = mTblGoodsList.FirstOrDefault(c => c.goodsId == mCurGoodsInfo.goodsId);
                if (goodsInfo == null)
                {
                    return;
                }
            }
            else if (!ShowConfirm("确定把全部散称商品上传到电子秤吗？"))
            {
                return;
            }
            // goodsInfo is null only on the confirmed all-goods path. The window is owned by
            // whichever window hosts the page.
            PluUploadWindow win = new PluUploadWindow(goodsInfo);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
        }

        #endregion
    }
}
