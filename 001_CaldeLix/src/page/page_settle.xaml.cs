/*
 * Runs the checkout screen of a point-of-sale window: a frame in the centre shows one of three
 * lazily created sub-pages (the order list, the scale-goods PLU list or goods by class), and
 * settleSubPage records which one is showing. Keys come from the parent window's hook into
 * KeyHookProcFunc. That method treats keys that arrive within Consts.SCAN_ONE_INTERVAL_MSC of each
 * other as one scanner burst, buffered in sb. It maps the other keys to order actions, most of
 * which are forwarded to PAGE_ORDER_LIST. On the first Loaded the page fills classMap and
 * classNameMap, then init builds the class menu. When the frame first loads it shows the order
 * list, so order actions do nothing until then.
 */
using CaldeLix.bean;
using CaldeLix.bean.request;
using CaldeLix.dao;
using CaldeLix.modelv;
using CaldeLix.printer;
using CaldeLix.ui;
using CaldeLix.ui.dlg;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using CaldeLix.page.settle;
using CaldeLix.bean.db;
using System.Windows.Input;
using CaldeLix.control;
using System.Windows.Interop;
using Keys = System.Windows.Forms.Keys;

namespace CaldeLix.page
{
    /// <summary>
    /// page_settle.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Settle : Page
    {
        /// <summary>
        /// The status values are distinct powers of two, so they can be combined and tested as bit
        /// flags; for example, 0x0001 | 0x0004 gives 0x0005.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 0x0001;
        public const int WIN_STATUS_PAGE_HANGUP = 0x0002;
        public const int WIN_STATUS_PAGE_PAY = 0x0004;
        public const int WIN_STATUS_DLG_PAY = 0x0010;


        /// <summary>
        /// WndProc uses this pair to recognise a system key-down of F4, which is how Windows
        /// reports Alt+F4, and swallows it.
        /// </summary>
        private static readonly int WM_SYSKEYDOWN = 0x0104;
        private static readonly int VK_F4 = 0x73;
        /// <summary>
        /// Maps a classId to its divisions. It is filled once in the Loaded handler. A class found
        /// here opens the division popup in DoShowClassPopup instead of listing its goods directly.
        /// </summary>
        Dictionary<String, List<tbl_DivisionInfo>> classMap = new Dictionary<String, List<tbl_DivisionInfo>>();
        /// <summary>
        /// Maps a classId to its class row. It is used to title the page in NavigateGoodsByClass
        /// and Click_SubClass. If the DAO returns two rows with the same id, the later row wins.
        /// </summary>
        Dictionary<String, tbl_ClassInfo> classNameMap = new Dictionary<String, tbl_ClassInfo>();

        /// <summary>
        /// Records which sub-page frame_page_center shows. DoEnter, DoUp, DoDown, DoLeft, DoRight
        /// and DoEsc switch on it, and the Navigate methods set it.
        /// </summary>
        public SettleSubPage settleSubPage;
        /// <summary>
        /// Guards the one-time setup in myDg_Loaded. WPF can raise Loaded again each time the page
        /// re-enters the visual tree, and this keeps the maps and settings list from being filled
        /// twice.
        /// </summary>
        private Boolean isAdd;

        /// <summary>
        /// Taken from DataContext in the constructor. Every UI value this page changes goes through
        /// vm.model.
        /// </summary>
        public SettleVM vm;

        /// <summary>
        /// Filled from the local and temporary stores in myDg_Loaded before init runs, because the
        /// class menu lookup in init reads mShopId.
        /// </summary>
        string mShopId = "";
        string mUserId = "";
        string mUserNm = "";

        private CaldeLix.utils.KeyboardHook kh;

        //热感打印机数据
        private byte[] lastPrintData;

        private HwndSourceHook hook;
        private HwndSource source;
        /// <summary>
        /// The sub-page fields start as null. Each is created on its first navigation and then
        /// reused, which is why most forwarding methods check PAGE_ORDER_LIST for null first.
        /// </summary>
        private Page_Sub_Pay PAGE_SUB_PAY;
        private Page_Back_Order PAGE_BACK_ORDER;
        private Window_InsertGoods PAGE_ADD_GOODS;
        private TabButton lastSelect;
        private CaldeLix.page.settle.Page_OrderList PAGE_ORDER_LIST;
        private CaldeLix.page.settle.Page_Plu PAGE_PLU;
        private CaldeLix.page.settle.Page_GoodsByClass PAGE_GOODS_CLASS;

        /// <summary>
        /// These are the large-screen defaults. AutoFit may replace them, and UIInit picks the
        /// normal or small pair depending on whether the parent window is maximized.
        /// </summary>
        private Thickness mCenterNormalMargin = new Thickness(10, 0, 10, 10);
        private Thickness mCenterSmallMargin = new Thickness(5, 0, 5, 5);
        private Thickness mMenuNormalMargin = new Thickness(0, 0, 10, 0);
        private Thickness mMenuSmallMargin = new Thickness(0, 0, 5, 0);
        /// <summary>
        /// Reads the full bounds of the primary screen. A screen at least 1024×768 keeps 10-pixel
        /// normal margins. Anything smaller, such as 1280×720 where the height is below 768, gets 5
        /// pixels for both the normal and the small set, so maximizing no longer changes the
        /// spacing.
        /// </summary>
        public void AutoFit()
        {
            var workingRectangle = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            int height = workingRectangle.Height;
            int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            if (width >= 1024 && height >= 768)
            {
                mCenterNormalMargin = new Thickness(10, 0, 10, 10);
                mCenterSmallMargin = new Thickness(5, 0, 5, 5);
                mMenuNormalMargin = new Thickness(0, 0, 10, 0);
                mMenuSmallMargin = new Thickness(0, 0, 5, 0);
            }
            else
            {
                mCenterNormalMargin = new Thickness(5, 0, 5, 5);
                mCenterSmallMargin = new Thickness(5, 0, 5, 5);
                mMenuNormalMargin = new Thickness(0, 0, 5, 0);
                mMenuSmallMargin = new Thickness(0, 0, 5, 0);
            }
            // Applies the normal pair straight away. UIInit replaces it in the Loaded handler once
            // the parent window's state is known.
            vm.model.CenterMargin = mCenterNormalMargin;
            vm.model.MenuMargin = mMenuNormalMargin;
        }
        /// <summary>
        /// 追加到搜索框
        /// </summary>
        /// <param name="str"></param>
        public void AppendToSearchBox(String str)
        {
            // Lets other pages append text to the shared search box.
            SearchBox.Append(str);
        }
        /// <summary>
        /// UI初始化
        /// </summary>
        public void UIInit()
        {
            // A maximized parent window gets the normal margins and any other state gets the small
            // ones. ParentWindow must already be set when this runs.
            if (ParentWindow.WindowState == System.Windows.WindowState.Maximized)
            {
                vm.model.CenterMargin = mCenterNormalMargin;
                vm.model.MenuMargin = mMenuNormalMargin;
            }
            else
            {
                vm.model.CenterMargin = mCenterSmallMargin;
                vm.model.MenuMargin = mMenuSmallMargin;
            }
        }
        /// <summary>
        /// Holds the class menu built by init's work delegate until its completion delegate copies
        /// the entries into vm.model.CLASS_INFO.
        /// </summary>
        List<CaldeLix.bean.db.ClassInfo> mGoodsInfoList = new List<bean.db.ClassInfo>();
        /// <summary>
        /// Holds the characters of the current key burst. KeyHookProcFunc and WndProc append to it,
        /// the Enter handler reads and clears it, and the +, - and * keys clear it.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        protected Boolean isFirst = true;
        /// <summary>
        /// Time of the last key handled by KeyHookProcFunc or WndProc. IsInScaning measures the gap
        /// from it, so it must be updated only after a key's action has been decided.
        /// </summary>
        protected DateTime lastDateTime = DateTime.Now;
        /// <summary>
        /// Time of the last Enter key. IsJustFinishScaning uses it to drop a Down key that arrives
        /// right after a scan.
        /// </summary>
        protected DateTime EnterLastDateTime = DateTime.Now;
        /// <summary>
        /// The key-up message value that KeyHookProcFunc compares nAction against to tell key-up
        /// from other actions for the Up and Down keys.
        /// </summary>
        public static int WM_KEYUP = 257;
        int lastSelectdIndex = -1;

        /// <summary>
        /// Class-browsing state that BackToOrderList resets whenever the page returns to the order
        /// list.
        /// </summary>
        String mLastClassId = "";
        int mSearchType = SEARCH_CLASS_ALL;
        const int SEARCH_CLASS_ALL = 1;

        /// <summary>
        /// Makes frame_page_center_loaded navigate to the order list only on the frame's first
        /// Loaded event.
        /// </summary>
        Boolean isCenterPageFirstLoaded = true;

        public Page_Settle()
        {
            InitializeComponent();

            // 在此点下面插入创建对象所需的代码。
            vm = (SettleVM)this.DataContext;
            // Must run after vm is assigned, because AutoFit writes the margins into vm.model.
            this.AutoFit();
            // Enter pressed inside the search box goes through searchBoxEnterProc, which either
            // looks up a PLU code or opens the search dialog.
            this.SearchBox.keywordEnterHandler = new UserSearchBox.KeyHookEnterProc(searchBoxEnterProc);
            this.ShowsNavigationUI = false;
            // BrowseBack is a static, application-wide command. Removing its Backspace gesture
            // stops Backspace from navigating the hosting frame back, so the key can instead
            // delete a character from the search box through the VK_BACK case.
            KeyGesture backGesture = null;
            // 获取Backspace键的KeyGesture对象
            foreach (InputGesture gesture in NavigationCommands.BrowseBack.InputGestures)
            {
                // 找到Backspace后的KeyGesture对象
                if (gesture is KeyGesture keyGesture &&
                    keyGesture.Key == Key.Back &&
                    keyGesture.Modifiers == ModifierKeys.None)
                {
                    // Only the last matching gesture is kept, so at most one Backspace binding is
                    // removed.
                    backGesture = keyGesture;
                }
            }

            // 如果找到Backspace的KeyGesture对象，则直接移除它
            if (backGesture != null)
            {
                // The removal happens after the loop because changing the collection while it is
                // being enumerated would throw.
                NavigationCommands.BrowseBack.InputGestures.Remove(backGesture);
            }

            // ParentWindow and its window state are read only in the Loaded handler, which gives
            // the owner time to assign ParentWindow after constructing the page.
            Loaded += myDg_Loaded;
        }
        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            UIInit();
            // Sends every hooked key to KeyHookProcFunc from now on. This sits outside the isAdd
            // guard, so each Loaded registers the handler again.
            ParentWindow.keyHookProc = KeyHookProcFunc;

            // The shop id comes from the persistent local store, while the user id and name come
            // from the temporary store.
            mShopId = CaldeLix.utils.Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            mUserId = Utils.GetTmpVal("USER_ID");
            Utils.ShowDebug("mUserId:" + mUserId);
            mUserNm = Utils.GetTmpVal("USER_NM");
            Utils.ShowDebug("mUserNm:" + mUserNm);

            if (!isAdd)
            {
                // Shows the number of hung-up orders on the corner badge.
                vm.model.CORNER_NUM = caldeLixDao.GetHangUpOrderCounts().ToString();
                vm.model.pageName = "当前订单";
                isAdd = true;
                ((SettleVM)this.DataContext).model.RIGHT_NM = Consts.RIGHT_NAME_SHOT_CUT;
                //ClassId和divisionId映射关系
                var divisionList = caldeLixDao.GeDivisionList();
                // A null division list leaves classMap empty, so every class then navigates
                // straight to its goods.
                if (divisionList != null)
                {
                    foreach (var division in divisionList)
                    {
                        // Groups divisions by class. For example, divisions (A,d1), (A,d2) and
                        // (B,d3) give A→[d1,d2] and B→[d3].
                        if (!classMap.ContainsKey(division.classId))
                        {
                            classMap[division.classId] = new List<tbl_DivisionInfo>();
                            
                        }
                        classMap[division.classId].Add(division);
                        
                    }
                }
                // Fills classNameMap for the titles of class pages.
                var classList = caldeLixDao.GetClassInfoList(mShopId);
                if (classList != null)
                {
                    foreach (var c in classList)
                    {
                        classNameMap[c.classId] = c;
                    }
                }

                // Matches the order list that frame_page_center_loaded shows first.
                settleSubPage = SettleSubPage.ORDER;

                // These Name strings are compared against the button Content in Click_Setting, so
                // renaming an entry here means changing the matching case there as well.
                SettingInfo dzcSetting = new SettingInfo();
                dzcSetting.Name = "电子秤设置";
                ((SettleVM)this.DataContext).model.SETTING_INFO.Add(dzcSetting);

                SettingInfo xpdySetting = new SettingInfo();
                xpdySetting.Name = "小票打印机设置";
                ((SettleVM)this.DataContext).model.SETTING_INFO.Add(xpdySetting);

                SettingInfo kxySetting = new SettingInfo();
                kxySetting.Name = "客显设置";
                ((SettleVM)this.DataContext).model.SETTING_INFO.Add(kxySetting);



                // Builds the class menu. This runs only inside the one-time block, so the menu is
                // never added twice.
                init();
            }
            // Puts keyboard focus on the centre frame so that Up and Down reach the current
            // sub-page.
            frame_page_center.Focus();
        }
        private void init()
        {

            // The first delegate builds the menu and returns 0, or -1 if anything throws. The
            // second delegate receives that result as ret but does not look at it, so entries
            // added before an exception still reach the UI.
            LikeTask task = new LikeTask(() =>
            {
                try
                {

                    // Passing false puts 全部商品 ("all goods") and the fixed categories before the
                    // database classes.
                    var classList = GetClassMenu(mShopId, false);

                    var i = 0;
                    foreach (var c in classList)
                    {
                        // Numbers the entries 0, 1, 2 and so on in menu order.
                        c.Index = i;

                        // Icons are looked up by class name in App.iconMap. A class with no entry
                        // keeps whatever icon the ClassInfo defaults to.
                        if (App.iconMap.ContainsKey(c.className))
                            c.Icon = App.iconMap[c.className];


                        i++;
                        mGoodsInfoList.Add(c);
                    }
                }
                catch (Exception)
                {
                    return -1;
                }

                return 0;
            }, (ret) =>
            {
                // Clears GouIsChecked on every entry, including 全部商品 ("all goods"), which
                // GetClassMenu had marked as checked, so no class starts out selected.
                foreach (var c in mGoodsInfoList)
                {
                    c.GouIsChecked = false;
                    vm.model.CLASS_INFO.Add(c);
                }
            });
            task.Run();
        }
        /// <summary>
        /// Returns a fixed two-entry menu without touching the database: 最近商品 ("recent goods", id
        /// 999901) checked by default and 扫码打印 ("scan to print", id 999902).
        /// </summary>
        public static List<CaldeLix.bean.db.ClassInfo> GetPrintClassMenu()
        {
            List<CaldeLix.bean.db.ClassInfo> list = new List<CaldeLix.bean.db.ClassInfo>();
            CaldeLix.bean.db.ClassInfo init = new CaldeLix.bean.db.ClassInfo();
            init.classId = "999901";
            init.className = "最近商品";
            init.GouIsChecked = true;
            list.Add(init);

            CaldeLix.bean.db.ClassInfo goodsByCode = new CaldeLix.bean.db.ClassInfo();
            goodsByCode.classId = "999902";
            goodsByCode.className = "扫码打印";
            list.Add(goodsByCode);


            return list;
        }
        /// <summary>
        /// Combines four fixed categories with the shop's classes from the DAO, and isDesc reverses
        /// the order. With database classes X and Y, false gives [全部, 999997, 999999, 999998, X, Y]
        /// and true gives [X, Y, 999998, 999999, 999997, 全部]. A null DAO result gives just the four
        /// fixed entries.
        /// </summary>
        public static List<CaldeLix.bean.db.ClassInfo> GetClassMenu(String shopId, Boolean isDesc)
        {
            List<CaldeLix.bean.db.ClassInfo> list = new List<CaldeLix.bean.db.ClassInfo>();
            List<tbl_ClassInfo> classList = caldeLixDao.GetClassInfoList(shopId);

            if (isDesc)
            {
                if (classList != null)
                {
                    foreach (var c in classList)
                    {
                        CaldeLix.bean.db.ClassInfo data = new CaldeLix.bean.db.ClassInfo();
                        data.classId = c.classId;
                        data.className = c.className;
                        list.Add(data);
                    }
                }

                CaldeLix.bean.db.ClassInfo yjsp = new CaldeLix.bean.db.ClassInfo();
                yjsp.classId = "999998";
                yjsp.className = "预警商品";
                list.Add(yjsp);

                CaldeLix.bean.db.ClassInfo init = new CaldeLix.bean.db.ClassInfo();
                init.classId = "999999";
                init.className = "散称商品";
                list.Add(init);

                CaldeLix.bean.db.ClassInfo noBarCode = new CaldeLix.bean.db.ClassInfo();
                noBarCode.classId = "999997";
                noBarCode.className = "无条码商品";
                list.Add(noBarCode);


                CaldeLix.bean.db.ClassInfo all = new CaldeLix.bean.db.ClassInfo();
                // An empty classId stands for all goods. NavigateGoodsByClass titles the page 全部商品
                // ("all goods") for it.
                all.classId = "";
                all.className = "全部商品";
                // In both orders, 全部商品 ("all goods") is the only entry marked as checked.
                all.GouIsChecked = true;
                list.Add(all);
            }
            else
            {

                CaldeLix.bean.db.ClassInfo all = new CaldeLix.bean.db.ClassInfo();
                all.classId = "";
                all.className = "全部商品";
                all.GouIsChecked = true;
                list.Add(all);

                CaldeLix.bean.db.ClassInfo noBarCode = new CaldeLix.bean.db.ClassInfo();
                noBarCode.classId = "999997";
                noBarCode.className = "无条码商品";
                list.Add(noBarCode);


                CaldeLix.bean.db.ClassInfo init = new CaldeLix.bean.db.ClassInfo();
                init.classId = "999999";
                init.className = "散称商品";
                list.Add(init);


                CaldeLix.bean.db.ClassInfo yjsp = new CaldeLix.bean.db.ClassInfo();
                yjsp.classId = "999998";
                yjsp.className = "预警商品";
                list.Add(yjsp);


                if (classList != null)
                {
                    foreach (var c in classList)
                    {
                        CaldeLix.bean.db.ClassInfo data = new CaldeLix.bean.db.ClassInfo();
                        data.classId = c.classId;
                        data.className = c.className;
                        list.Add(data);
                    }
                }

            }
            return list;
        }

        /// <summary>
        /// Handles every hooked key and always returns 0. While keys arrive within
        /// Consts.SCAN_ONE_INTERVAL_MSC of each other, IsInScaning is true; the letter hotkeys,
        /// Delete, Ctrl and Shift are then ignored so that characters inside a scanner burst do not
        /// fire payments. lastDateTime is only updated at the end, so checks inside the switch
        /// measure the gap since the previous key.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {

            Console.Out.WriteLine("nCode" + nCode.ToString());

            // isFirst is cleared here too, so WndProc's first-key seeding only happens if it sees
            // a key before this handler does.
            if (isFirst)
            {
                isFirst = false;
            }

            // An nAction of -1 takes the short branch below, where only + and - have an effect.
            if (nAction != -1)
            {

                switch (nCode)
                {
                    case KeyIntercept.VK_ESC:
                        {
                            DoEsc();
                            break;
                        }
                    case KeyIntercept.VK_BACK:
                        {
                            SearchBox.Back();
                            break;
                        }
                    case KeyIntercept.VK_LEFT:
                        {
                            DoLeft();
                            break;
                        }
                    // On key-up, if the centre frame already has focus, nothing is done here.
                    // Otherwise the selection moves and focus returns to the frame. Any other
                    // action moves the selection directly.
                    case KeyIntercept.VK_UP:
                        {
                            if (nAction == WM_KEYUP)
                            {
                                if (frame_page_center.IsFocused)
                                {

                                }
                                else
                                {
                                    DoUp();
                                    frame_page_center.Focus();
                                }
                            }
                            else
                            {
                                DoUp();
                            }
                            break;
                        }
                    case KeyIntercept.VK_RIGHT:
                        {
                            DoRight();
                            break;
                        }
                    case KeyIntercept.VK_DOWN:
                        {
                            // A Down key within the scan interval after the last Enter is dropped,
                            // so it counts as part of the scan burst that Enter ended.
                            if (IsJustFinishScaning())
                            {
                                break;
                            }
                            if (nAction == WM_KEYUP)
                            {
                                if (frame_page_center.IsFocused)
                                {
                                }
                                else
                                {
                                    DoDown();
                                    frame_page_center.Focus();
                                }
                            }
                            else
                            {
                                DoDown();
                            }
                            break;
                        }
                    // The search box and buffer are cleared even off the order page, so digits
                    // typed before + are never read later as a quantity or a price.
                    case KeyIntercept.VK_ADD:
                        {
                            if (IsOrderPage())
                            {
                                plus();
                            }

                            SearchBox.Clear("");
                            sb.Clear();
                            break;
                        }
                    case KeyIntercept.VK_DELETE:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {

                            }
                            else
                            {
                                DoDelLine();
                            }
                            break;
                        }
                    case KeyIntercept.VK_SUBSTRACT:
                        {
                            if (IsOrderPage())
                            {
                                minus();
                            }
                            SearchBox.Clear("");
                            sb.Clear();
                            break;
                        }
                    // Takes the quantity from the search box text. For example, "3*" gives 3 and
                    // sets the selected line to 3. Empty text gives 0 and non-numeric text gives
                    // -1, and both are ignored by the count > 0 check.
                    case KeyIntercept.VK_MULTIPLY:
                        {
                            if (IsOrderPage())
                            {
                                double count = GetInputData();
                                if (count > 0)
                                {
                                    DoChangeOrderDetailCount(count);
                                }
                            }
                            SearchBox.Clear("");
                            sb.Clear();
                            break;
                        }
                    // Letter hotkeys A (cash), S (Alipay), D (WeChat), F (discount) and M (member)
                    // need the order page and a gap longer than the scan interval since the
                    // previous key.
                    case (int)Keys.A:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {
                                break;
                            }
                            DoCashPay();
                            break;
                        }
                    case (int)Keys.S:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {

                            }
                            else
                            {
                                DoAliPay();
                            }
                            break;
                        }
                    case (int)Keys.D:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {

                            }
                            else
                            {
                                DoWeixinPay();
                            }
                            break;
                        }
                    case (int)Keys.F:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {

                            }
                            else
                            {
                                DoDisCount();
                            }
                            break;
                        }
                    case (int)Keys.M:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {

                            }
                            else
                            {
                                DoMember();
                            }
                            break;
                        }
                    // Space opens the quick amount dialog for a no-barcode item. It only needs the
                    // order page, not a pause in scanning.
                    case KeyIntercept.VK_SPACE:
                        {
                            if (!IsOrderPage())
                            {

                            }
                            else
                            {
                                DoAddTmpGoods();
                            }
                            break;
                        }
                    // Both control key codes run openCash.
                    case (int)Keys.ControlKey:
                    case KeyIntercept.VK_LCONTROL:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {
                            }
                            else
                            {
                                DoOpenCash();
                            }
                            break;
                        }
                    case (int)Keys.ShiftKey:
                    case KeyIntercept.VK_LSHIFT:
                        {
                            if (!IsOrderPage() || IsInScaning())
                            {
                            }
                            else
                            {
                                DoPrintTicket();
                            }

                            break;
                        }
                    // Insert puts focus in the search box and needs no page check.
                    case (int)Keys.Insert:
                        {
                            DoSearchGoods();
                            break;
                        }
                    // End and Home both hang up or pick up an order through the order list.
                    case (int)Keys.End:
                    case KeyIntercept.VK_HOME:
                        {
                            if (!IsOrderPage())
                            {

                            }
                            else
                            {
                                DoHungUp();
                            }
                            break;
                        }
                    // A key that comes more than the scan interval after the previous one starts a
                    // fresh buffer and clears the search box. Keys within the interval append, so
                    // a scanner burst such as "6","9","0" builds up into one code.
                    case (int)Keys.D0:
                    case (int)Keys.D1:
                    case (int)Keys.D2:
                    case (int)Keys.D3:
                    case (int)Keys.D4:
                    case (int)Keys.D5:
                    case (int)Keys.D6:
                    case (int)Keys.D7:
                    case (int)Keys.D8:
                    case (int)Keys.D9:
                    case (int)Keys.H:
                    case (int)Keys.P:
                    case (int)Keys.T:
                    case (int)Keys.NumPad0:
                    case (int)Keys.NumPad1:
                    case (int)Keys.NumPad2:
                    case (int)Keys.NumPad3:
                    case (int)Keys.NumPad4:
                    case (int)Keys.NumPad5:
                    case (int)Keys.NumPad6:
                    case (int)Keys.NumPad7:
                    case (int)Keys.NumPad8:
                    case (int)Keys.NumPad9:
                    case (int)Keys.Decimal:
                        {
                            if (!IsInScaning())
                            {
                                sb.Clear();
                                SearchBox.Clear();
                            }

                            // The same character from Utils.getInputCode goes into both sb and the
                            // search box, which keeps the buffer and the visible text in step
                            // during a burst.
                            sb.Append(Utils.getInputCode(nCode));
                            SearchBox.Append(Utils.getInputCode(nCode) + "");
                            break;
                        }
                    // A buffer of 6 to 14 characters ended by an Enter within the scan interval is
                    // treated as a barcode. For example, a 13-digit burst is searched as a
                    // barcode, while "12" typed slowly goes to DoEnter. The buffer is cleared in
                    // both cases.
                    case KeyIntercept.VK_ENTER:
                        {
                            // Recorded before the barcode test so that the Down-key filter can
                            // measure from this Enter.
                            EnterLastDateTime = DateTime.Now;
                            DateTime nextTime = DateTime.Now;
                            String str = sb.ToString();
                            sb.Clear();
                            if (str.Length >= 6 && str.Length <= 14 && IsInScaning())
                            {
                                // Returns to the order list first, because barcode lookup only
                                // goes through PAGE_ORDER_LIST and would otherwise leave the PLU
                                // or class page in view.
                                BackToOrderList();
                                doSearchBarcode(str);
                                SearchBox.Clear("");
                            }
                            else
                            {
                                System.Windows.Input.InputMethod.Current.ImeState
                                    = System.Windows.Input.InputMethodState.Off;

                                DoEnter();
                            }

                            break;
                        }
                }
            }
            else
            {
                switch (nCode)
                {
                    case KeyIntercept.VK_ADD:
                    case KeyIntercept.VK_SUBSTRACT:
                        {
                            SearchBox.Clear("");
                            sb.Clear();
                            break;
                        }
                }
            }

            // Updated on every call, including the nAction == -1 branch, so every event the hook
            // reports counts towards the scan-interval timing.
            lastDateTime = DateTime.Now;
            return 0;
        }
        /// <summary>
        /// True when no more than Consts.SCAN_ONE_INTERVAL_MSC milliseconds have passed since
        /// lastDateTime.
        /// </summary>
        private Boolean IsInScaning()
        {
            return DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC;
        }
        /// <summary>
        /// True while the last Enter is still within the scan interval.
        /// </summary>
        private Boolean IsJustFinishScaning()
        {
            return DateTime.Now.Subtract(EnterLastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC;
        }
        /// <summary>
        /// Turns the page back on the class or PLU grid. The order page has no paging here, so
        /// nothing happens there.
        /// </summary>
        private void DoLeft()
        {
            if (settleSubPage == SettleSubPage.PAGE_GOODS_CLASS)
            {
                PAGE_GOODS_CLASS.PrevPage();
            }
            else if (settleSubPage == SettleSubPage.PLU)
            {
                PAGE_PLU.PrevPage();
            }
        }

        private void DoRight()
        {
            if (settleSubPage == SettleSubPage.PAGE_GOODS_CLASS)
            {
                PAGE_GOODS_CLASS.NextPage();
            }
            else if (settleSubPage == SettleSubPage.PLU)
            {
                PAGE_PLU.NextPage();
            }
        }
        /// <summary>
        /// Reads the search box as a number. A trailing "*" is dropped, so "2.5*" gives 2.5. Empty
        /// text gives 0, and text that Utils.IsCashOnly rejects gives -1. Callers rely on 0 meaning
        /// "no input" and on any negative value meaning "not a number".
        /// </summary>
        private double GetInputData()
        {
            string input = SearchBox.GetText();

            if (input.Length > 0)
            {
                if (input.Substring(input.Length - 1, 1).Equals("*"))
                {
                    input = input.Substring(0, input.Length - 1);

                }

                if (Utils.IsCashOnly(input))
                {
                    return double.Parse(input);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return 0;
            }

        }
        /// <summary>
        /// On the PLU and class pages, Enter is handed to the sub-page. On the order page the
        /// search text decides what happens: "5" (numeric and shorter than 3 characters) adds a
        /// no-barcode item priced 5; empty text pays in cash; "12.5" (numeric, under 1000 and not a
        /// PLU code) adds an item priced 12.5; "1500" and non-numeric text go to
        /// searchBoxEnterProc.
        /// </summary>
        private void DoEnter()
        {
            switch (settleSubPage)
            {
                case SettleSubPage.PLU:
                    {
                        PAGE_PLU.DoEnter();
                        break;
                    }
                case SettleSubPage.PAGE_GOODS_CLASS:
                    {
                        PAGE_GOODS_CLASS.DoEnter();
                        break;
                    }
                case SettleSubPage.ORDER:
                    {
                        double qty = GetInputData();

                        // The text is read before the box is cleared, because the branches below
                        // still need it.
                        string input = SearchBox.GetText();
                        SearchBox.Clear("");

                        if (qty > 0 && input.Length < 3)
                        {
                            AddTemp(qty);
                        }
                        else if (qty == 0)
                        {
                            DoCashPay();
                        }
                        else if (Utils.IsCashOnly(input)
                            && qty < 1000
                            && !Utils.IsPluCode(input))
                        {
                            AddTemp(qty);
                        }
                        else
                        {
                            searchBoxEnterProc(input, true);
                        }
                        break;
                    }
            }
        }

        //无条码商品添加
        private void AddTemp(double val)
        {
            // Without permission "003" the request is dropped silently.
            if (!App.permissionManager.HasPermission("003"))
            {
                return;
            }

            try
            {
                // Builds the no-barcode item with id "000000", quantity 1, sell price val and a
                // cost of 80% rounded by "{0:F}" to two decimals. For example, 12.345 gives 9.876,
                // which is stored as 9.88.
                tbl_GoodsInfo goodsInfo = new tbl_GoodsInfo();
                goodsInfo.goodsName = "无条码商品";
                goodsInfo.goodsId = "000000";
                goodsInfo.goodsUnit = "0";
                goodsInfo.goodsQuantity = 1;
                goodsInfo.goodsSellPrice = val;
                goodsInfo.goodsBid = double.Parse(string.Format("{0:F}", goodsInfo.goodsSellPrice * 0.8));
                goodsInfo.goodsBarCode = "";
                // addOrderDetail also brings the order list back into view.
                addOrderDetail(goodsInfo);
            }
            catch (Exception)
            {
                // Any exception while building or adding the line shows the amount-format message
                // instead of ending the keystroke.
                ParentWindow.ShowMessage("金额格式错误，请重新输入。", 1);
                return;
            }
        }

        /// <summary>
        /// Returns false when the order list has not been created yet. Focus goes back to the
        /// centre frame only after a successful lookup.
        /// </summary>
        private Boolean doSearchBarcode(String barcode, Boolean isSearchBox)
        {
            Boolean isOk = false;
            if (PAGE_ORDER_LIST != null)
            {
                isOk = PAGE_ORDER_LIST.doSearchBarcode(barcode,isSearchBox);
            }
            if (isOk)
            {
                frame_page_center.Focus();
            }
            return isOk;
        }
        private Boolean doSearchBarcode(String barcode)
        {
            return doSearchBarcode(barcode, false);
        }
        /// <summary>
        /// Queries tbl_GoodsInfo for the first goods whose pluCode matches. The result tells
        /// whether a match was found, not whether the weight dialog was confirmed. The dialog opens
        /// inside the using block, so the context stays open until the dialog closes.
        /// </summary>
        public Boolean doSearchPluCode(String plucode)
        {
            Boolean ret = false;
            using (var entity = new likedbEntities())
            {
                var result = entity.tbl_GoodsInfo.Where(c => c.pluCode == plucode);
                if (result.Any())
                {
                    var goodsInfo = result.First();
                    ShowWeightDlg(goodsInfo);
                    ret = true;
                }
                else
                {
                    ParentWindow.ShowMessage("没有找到为此Plucode码的商品", 2);
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Opens the weight dialog modally. Only on OK is the entered weight copied into
        /// goodsQuantity and the line added, so scale goods are counted by weight.
        /// </summary>
        public void ShowWeightDlg(tbl_GoodsInfo goodsInfo)
        {
            if (goodsInfo != null)
            {
                PluWeightWindow dlg = new PluWeightWindow(goodsInfo);
                dlg.Owner = ParentWindow;
                Boolean isOK = (Boolean)dlg.ShowDialog();
                if (isOK)
                {

                    dlg.vm.model.goodsInfo.goodsQuantity = dlg.vm.model.weight;
                    addPluOrderDetail(dlg.vm.model.goodsInfo);
                }
            }
        }
        /// <summary>
        /// The settings dialogs are modal and owned by the parent window. Their result is read but
        /// nothing is done with it.
        /// </summary>
        public void ShowWeightSettingDlg()
        {
            SettingPluWeightWindow dlg = new SettingPluWeightWindow();
            dlg.Owner = ParentWindow;
            Boolean isOK = (Boolean)dlg.ShowDialog();
            if (isOK)
            {

            }
        }
        public void ShowTicketSettingDlg()
        {
            SettingTicketWindow dlg = new SettingTicketWindow();
            dlg.Owner = ParentWindow;
            Boolean isOK = (Boolean)dlg.ShowDialog();
            if (isOK)
            {

            }
        }
        public void ShowGuestDisPlaySettingDlg()
        {
            SettingGuestDisPlayWindow dlg = new SettingGuestDisPlayWindow();
            dlg.Owner = ParentWindow;
            Boolean isOK = (Boolean)dlg.ShowDialog();
            if (isOK)
            {

            }
        }
        /// <summary>
        /// Select the row of the DataGrid
        /// pass the index of the row starting with 0
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="rowIndex"></param>
        public void SelectRowByIndex(DataGrid dataGrid, int rowIndex)
        {
            // Needs FullRow selection and an index from 0 to Items.Count - 1, or it throws
            // ArgumentException.
            if (!dataGrid.SelectionUnit.Equals(DataGridSelectionUnit.FullRow))
            {
                throw new ArgumentException("The SelectionUnit of the DataGrid must be set to FullRow.");
            }

            //check if the row index isn't less than 0 or greater than the rowcollection of the datagrid
            if (rowIndex < 0 || rowIndex > (dataGrid.Items.Count - 1))
            {
                throw new ArgumentException(string.Format("{0} is an invalid row index.", rowIndex));
            }

            dataGrid.SelectedItems.Clear();

            System.Object item = dataGrid.Items[rowIndex];
            dataGrid.SelectedItem = item;

            // With row virtualization, an off-screen row has no container until ScrollIntoView
            // makes the grid generate it, so the lookup is tried again after scrolling.
            DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            if (row == null)
            {
                dataGrid.ScrollIntoView(item);
                row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            }
            if (row != null)
            {
                // Focusing the first cell moves keyboard focus onto the selected row as well as
                // the selection.
                DataGridCell cell = GetCell(dataGrid, row, 0);
                if (cell != null)
                    cell.Focus();
            }
        }
        /// <summary>
        /// Returns the cell at column in rowContainer, or null if the row is null or has no cells
        /// presenter. The row template is applied when the presenter is missing, and the column is
        /// scrolled into view when its cell has not been generated yet.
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
        /// Searches depth-first: each child is tested and then its own subtree before the next
        /// sibling, so the first match in that order is returned, or null if there is none.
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

            return null;

        }

        private void searchBoxEnterProc(String keyword, Boolean isNormalEnter)
        {
            // A search term recognised as a PLU code goes to the weight flow, and anything else
            // opens the goods search dialog.
            if (Utils.IsPluCode(keyword))
            {
                doSearchPluCode(keyword);
            }
            else
            {
                ShowSearhDlg(keyword);
            }
        }

        Window_LikeMain _parentWin;
        /// <summary>
        /// Set only by createNewOrderInfo in this page, and FishCashPay checks it before
        /// confirming.
        /// </summary>
        tbl_OrderInfo _orderInfo;
        int orderDetailId;

        /// <summary>
        /// Must be assigned before the page loads, because the Loaded handler reads its window
        /// state and registers the key hook on it.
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
        /// Gets the next order id for the shop and clerk from the DAO, stamps the current time,
        /// shows the order in the header and then saves it.
        /// </summary>
        private void createNewOrderInfo(string shopId, string clerkId)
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

        /// <summary>
        /// False until the order list exists, after which the order list answers.
        /// </summary>
        private Boolean hasOrderInfo()
        {
            return PAGE_ORDER_LIST != null && PAGE_ORDER_LIST.hasOrderInfo();
        }

        /// <summary>
        /// Needs _orderInfo to be set. The fields change at once, and the save runs on a separate
        /// task.
        /// </summary>
        private void UpdateOrderInfo(string goodsName, double price)
        {
            _orderInfo.orderPicName = goodsName;
            _orderInfo.saleAmount = price;

            UpdateOrderInfoTask(_orderInfo);
        }

        /// <summary>
        /// Starts and forgets a task. The caller does not wait, and any exception stays inside the
        /// task.
        /// </summary>
        private void UpdateOrderInfoTask(tbl_OrderInfo orderInfo)
        {
            //	创建一个任务
            Task task = new Task(() =>
            {
                UpdateOrderInfoTaskFunc(orderInfo);
            });

            //	启动任务
            task.Start();
        }
        private void UpdateOrderInfoTaskFunc(tbl_OrderInfo orderInfo)
        {
            caldeLixDao.UpdateOrderInfo(orderInfo);
        }
        private void UpdateOrderDetailInfoTask(CaldeLix.bean.db.OrderDetailInfo orderDetail)
        {
            //	创建一个任务
            Task task = new Task(() =>
            {
                UpdateOrderDetailInfoFunc(orderDetail);
            });

            //	启动任务
            task.Start();
        }
        private void UpdateOrderDetailInfoFunc(CaldeLix.bean.db.OrderDetailInfo orderDetail)
        {
            caldeLixDao.UpdateOrderDetailInfo(orderDetail);
        }
        /// <summary>
        /// The line is added only when the order list exists, but the page always returns to the
        /// order list afterwards.
        /// </summary>
        public void addOrderDetail(tbl_GoodsInfo goodsInfo)
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.addOrderDetail(goodsInfo);
            }
            BackToOrderList();
        }


        /// <summary>
        /// A message hook in HwndSourceHook form. It logs every message except the listed paint and
        /// window ones. It swallows Alt+F4. It marks every key-down and system key-down as handled,
        /// appending key codes 48 through 57 to sb under the same interval rule that
        /// KeyHookProcFunc uses.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            Console.Out.WriteLine("WndProc:msg[" + msg + "] [" + wParam.ToInt32() + "]");

            switch (msg)
            {
                case 15:    // WM_PAINT
                case 20:    // WM_ERASEBKGND
                case 28:    // WM_ACTIVATEAPP
                case 70:    // WM_WINDOWPOSCHANGING
                case 71:    // WM_WINDOWPOSCHANGED
                case 127:   // WM_GETICON
                case 128:   // WM_SETICON
                case 133:   // WM_NCPAINT
                case 136:   // WM_SYNCPAINT
                    break;
                default:
                    Utils.ShowDebug("WndProc" + msg.ToString());
                    break;
            }

            if (msg == WM_SYSKEYDOWN && wParam.ToInt32() == VK_F4)
            {
                handled = true;
                return IntPtr.Zero;
            }
            if (msg == Consts.WM_KEYDOWN || msg == WM_SYSKEYDOWN)
            {
                Utils.ShowDebug("msg");
                // On the first key, lastDateTime is reset to now so the interval test below treats
                // that key as continuing the buffer.
                if (isFirst)
                {
                    lastDateTime = DateTime.Now;
                    isFirst = false;
                }

                if (48 <= wParam.ToInt32() && wParam.ToInt32() <= 57)
                {
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        sb.Clear();
                    }
                    sb.Append(Utils.getInputCode(wParam.ToInt32()));
                }
                // Even key presses outside 48–57 are marked handled, so the window does not
                // process them further.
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

        private void ClickAddGoods(object sender, RoutedEventArgs e)
        {
            // The goods chosen in the search dialog are added to the order only when the dialog
            // returns true.
            ShowSearchDlg();
        }
        public void ShowSearchDlg()
        {
            SearchGoodsWindow dlg = new SearchGoodsWindow();
            dlg.Owner = ParentWindow;
            if ((Boolean)dlg.ShowDialog())
            {
                addOrderDetail(dlg.goodsInfo);
            }
        }
        private void Click_BtnGetList(object sender, RoutedEventArgs e)
        {
            _Click_BtnGetList();
        }
        /// <summary>
        /// Both the hung-up list and the hang-up actions call DoHangOrPickUp, which decides whether
        /// to hang up or pick up.
        /// </summary>
        private void _Click_BtnGetList()
        {

            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.DoHangOrPickUp();
            }
        }
        private void Click_BtnHangUp(object sender, RoutedEventArgs e)
        {
            _Click_BtnHangUp();

        }
        private void _Click_BtnHangUp()
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.DoHangOrPickUp();
            }
        }
        private void Click_BtnDelOrder(object sender, RoutedEventArgs e)
        {
            _Click_BtnDelOrder();
        }
        private void _Click_BtnDelOrder()
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST._Click_BtnDelOrder();
            }
        }
        /// <summary>
        /// Does nothing unless createNewOrderInfo has set _orderInfo.
        /// </summary>
        public void FishCashPay()
        {
            if (_orderInfo != null)
            {
                FinishCashPayOrderConfirm();
            }
        }
        private void DoAddTmpGoods()
        {
            FinishTmpCashConfirm();
        }
        private void FinishTmpCashConfirm()
        {
            // Requires permission "003". The quick dialog opens with the order list's current
            // total, and its cash text becomes the price of a no-barcode item with an 80% cost,
            // the same as AddTemp.
            if (!App.permissionManager.HasPermission("003"))
            {
                return;
            }

            // Reads the order list's DataContext, so the order list must already have been
            // created.
            QuickCashPayWindow qpDlg = new QuickCashPayWindow(((SettleVM)PAGE_ORDER_LIST.DataContext).model.COUNT_PRICE);
            qpDlg.Owner = ParentWindow;
            if ((Boolean)qpDlg.ShowDialog())
            {
                try
                {
                    tbl_GoodsInfo goodsInfo = new tbl_GoodsInfo();
                    goodsInfo.goodsName = "无条码商品";
                    goodsInfo.goodsId = "000000";
                    goodsInfo.goodsUnit = "0";
                    goodsInfo.goodsQuantity = 1;
                    goodsInfo.goodsSellPrice = double.Parse(qpDlg.cash.Text);
                    goodsInfo.goodsBid = double.Parse(string.Format("{0:F}", goodsInfo.goodsSellPrice * 0.8));
                    goodsInfo.goodsBarCode = "";
                    addOrderDetail(goodsInfo);
                }
                catch (Exception)
                {
                    ParentWindow.ShowMessage("金额格式错误，请重新输入。", 1);
                    return;
                }
            }
        }
        public void FinishCashPay()
        {
        }
        private void FinishCashPayOrderConfirm()
        {
            // Cash confirmation is the order list's own Enter action.
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.DoEnter();
            }
        }
        private void FinishAliPayOrderConfirm()
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.FinishAliPayOrderConfirm();
            }
        }

        private void FinishWxPayOrderConfirm()
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.FinishWxPayOrderConfirm();
            }
        }

        /// <summary>
        /// The message box appears from a started task, so the caller carries on without waiting
        /// for it to close.
        /// </summary>
        private void ShowUiMsg(String msg)
        {
            //	创建一个任务
            Task task = new Task(() =>
            {
                ShowUiMsgTask(msg);
            });

            //	启动任务
            task.Start();
        }
        private void ShowUiMsgTask(String msg)
        {
            System.Windows.Forms.MessageBox.Show(msg);
        }


        private void UpLink()
        {
            //	创建一个任务
            Task task = new Task(() =>
            {
                UpLinkTask();
            });

            //	启动任务
            task.Start();
        }
        /// <summary>
        /// Fills the request with shop data from the DAO, then the shop id and the tablet serial
        /// number from the local store, and sends it through Uplink. UpLinkFunc receives the result
        /// and its body is empty.
        /// </summary>
        private void UpLinkTask()
        {

            UploadShopInfoReq req = new UploadShopInfoReq();
            caldeLixDao.GetShopInfo(req, mShopId);
            req.shopId = mShopId;
            req.tabletSerialnNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            Uplink uplink = new Uplink();
            uplink.doUpLink(req, UpLinkFunc);

        }
        public delegate void DelUpLinkFunc(String[] obj);
        public void UpLinkFunc(String[] obj)
        {


        }

        /// <summary>
        /// If the dialog returns true, the chosen goods are passed to the order list's Select.
        /// </summary>
        private void ShowSearhDlg(String key)
        {
            SearchResultDialog popWin = new SearchResultDialog(key);

            popWin.Owner = ParentWindow;

            if ((Boolean)popWin.ShowDialog())
            {
                PAGE_ORDER_LIST.Select(popWin.mTbl_GoodsInfo);
            }
        }
        private void QuitConfirm()
        {
            // Setting DialogResult to true closes a parent window that was opened with ShowDialog
            // and reports true to its opener.
            ConfirmDialogWindow popWin = new ConfirmDialogWindow("确定退出吗");

            if ((Boolean)popWin.ShowDialog())
            {
                ParentWindow.DialogResult = true;
            }
        }

        private void NavigateBackOrder()
        {

            // The hang-up window is owned by the parent's owner rather than by the parent itself.
            // A chosen order is loaded into the order list.
            Windows_HangUp backOrderWindow = new Windows_HangUp();
            backOrderWindow.Owner = ParentWindow.Owner;
            if ((Boolean)backOrderWindow.ShowDialog())
            {
                if (PAGE_ORDER_LIST != null)
                {
                    PAGE_ORDER_LIST.Select(backOrderWindow.orderInfo);
                }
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
        /// Picking goods adds an order line, while picking an order forwards it to the order list.
        /// </summary>
        public void Select(tbl_GoodsInfo orderInfo)
        {
            addOrderDetail(orderInfo);
        }
        public void Select(tbl_OrderInfo orderInfo)
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.Select(orderInfo);
            }

        }


        /// <summary>
        /// A null order clears all four header fields. An empty orderId blanks the time. The clerk
        /// shown is always the logged-in name mUserNm. Payment codes "01", "02" and "03" show as
        /// cash, Alipay and WeChat, so "02" displays 支付宝, and any other code shows blank.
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
        /// The same header mapping for the database order type, which uses orderDateTime for the
        /// time.
        /// </summary>
        private void updateOrderInfoUI(CaldeLix.bean.db.OrderInfo orderInfo)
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


        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            plus();
        }

        /// <summary>
        /// Raises the quantity of the selected line through the order list, if the order list
        /// exists.
        /// </summary>
        private void plus()
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.plus();
            }
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            minus();
        }

        /// <summary>
        /// Lowers the quantity of the selected line through the order list, if the order list
        /// exists.
        /// </summary>
        private void minus()
        {

            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.minus();
            }
        }


        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.DoRemoveSelected();
            }
        }



        /// <summary>
        /// Only A triggers an action, the cash confirmation, and it goes through the dispatcher.
        /// The modifier combinations only write to the console.
        /// </summary>
        private void kh_OnKeyDownEvent(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.A)
            {
                ShowUIConfirm();
                Console.Out.WriteLine("1111111111111111111111111");
            }
            Keys keyData = e.KeyData;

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
        public delegate void DelShowUIConfirm();
        private void ShowUIConfirm()
        {
            // Dispatcher.Invoke runs the confirmation on the application's UI thread and waits for
            // it, so it can use WPF objects whichever thread raises the key event.
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal, new DelShowUIConfirm(ShowUIConfirmFunc));
        }
        public void ShowUIConfirmFunc()
        {
            FinishCashPayOrderConfirm();
        }
        private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            kh.UnHook();
        }

        private void orderList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab is swallowed so that focus cannot leave the order list. End opens the hung-up
            // orders.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
            switch (e.Key)
            {
                case Key.End:
                    {
                        DoGetHungUpList();
                        e.Handled = true;
                        break;
                    }
                default:
                    break;
            }
        }


        private void ClickF1(object sender, RoutedEventArgs e)
        {
            DoCashPay();
        }
        /// <summary>
        /// Discount is applied only when the order page is the active sub-page.
        /// </summary>
        private void DoDisCount()
        {
            if (settleSubPage == SettleSubPage.ORDER)
            {
                PAGE_ORDER_LIST.DoDisCount();
            }
        }
        private void DoMember()
        {
            // Member settings open only when the order page is the active sub-page.
            if (settleSubPage == SettleSubPage.ORDER)
            {
                PAGE_ORDER_LIST.ShowMemberSetting();
            }
        }

        private Boolean IsOrderPage()
        {
            // Needs both the ORDER state and a visible order list, because the page can be in the
            // ORDER state while the list is hidden.
            return settleSubPage == SettleSubPage.ORDER && PAGE_ORDER_LIST.IsVisible;
        }
        private void DoCashPay()
        {
            // Cash payment needs an order to exist; without one the key or button does nothing.
            if (hasOrderInfo())
            {
                FinishCashPayOrderConfirm();
            }
        }
        private void DoChangeOrderDetailCount(double dval)
        {
            // The quantity change only applies when an order exists.
            if (hasOrderInfo() && PAGE_ORDER_LIST != null)
            {
                PAGE_ORDER_LIST.DoChangeOrderDetailCount(dval);
            }
        }

        private void ClickF2(object sender, RoutedEventArgs e)
        {
            DoAliPay();
        }

        private void DoAliPay()
        {
            // Alipay needs an order to exist; this path does not check the page, unlike
            // Click_R_Ali.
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
            // WeChat payment needs an order to exist; this path does not check the page, unlike
            // Click_R_Wechat.
            if (hasOrderInfo())
            {
                FinishWxPayOrderConfirm();
            }
        }

        private void ClickUp(object sender, RoutedEventArgs e)
        {
            DoUp();
        }

        private void DoUp()
        {
            // Moves the selection up on the active sub-page, skipping any sub-page not created
            // yet.
            switch (settleSubPage)
            {
                case SettleSubPage.ORDER:
                    {
                        if (PAGE_ORDER_LIST != null)
                        {
                            PAGE_ORDER_LIST.DoUp();
                        }
                        break;
                    }
                case SettleSubPage.PLU:
                    {
                        if (PAGE_PLU != null)
                        {
                            PAGE_PLU.DoUp();
                        }
                        break;
                    }
                case SettleSubPage.PAGE_GOODS_CLASS:
                    {
                        if (PAGE_GOODS_CLASS != null)
                        {
                            PAGE_GOODS_CLASS.DoUp();
                        }
                        break;
                    }
            }
        }

        private void ClickDown(object sender, RoutedEventArgs e)
        {
            DoDown();
        }

        private void DoDown()
        {
            // Moves the selection down on the active sub-page, skipping any sub-page not created
            // yet.
            switch (settleSubPage)
            {
                case SettleSubPage.ORDER:
                    {
                        if (PAGE_ORDER_LIST != null)
                        {
                            PAGE_ORDER_LIST.DoDown();
                        }
                        break;
                    }
                case SettleSubPage.PLU:
                    {
                        if (PAGE_PLU != null)
                        {
                            PAGE_PLU.DoDown();
                        }
                        break;
                    }
                case SettleSubPage.PAGE_GOODS_CLASS:
                    {
                        if (PAGE_GOODS_CLASS != null)
                        {
                            PAGE_GOODS_CLASS.DoDown();
                        }
                        break;
                    }
            }
        }

        private void ClickDelLine(object sender, RoutedEventArgs e)
        {
            DoDelLine();
        }

        private void DoDelLine()
        {
            // Deleting a line needs both an existing and a visible order list.
            if (PAGE_ORDER_LIST != null && IsOrderPage())
            {
                PAGE_ORDER_LIST.DoDelLine();
            }
        }
        private void ClickF8(object sender, RoutedEventArgs e)
        {
            DoF8();
        }

        private void DoF8()
        {
            DoPrintTicket();
        }
        public void DoPrintTicket()
        {
            // Only the order page prints a ticket. On other pages the request is ignored.
            switch (settleSubPage)
            {

                case SettleSubPage.ORDER:
                    {
                        if (PAGE_ORDER_LIST != null)
                        {
                            PAGE_ORDER_LIST.DoPrintTicket();
                        }
                        break;
                    }
            }
        }

        private void ClickF9(object sender, RoutedEventArgs e)
        {
            DoSearchGoods();
        }

        private void DoSearchGoods()
        {
            // Puts focus in the search box so the next typed text goes there.
            SearchBox.Select();
        }

        private void ClickF10(object sender, RoutedEventArgs e)
        {
            DoGetHungUpList();
        }

        private void DoGetHungUpList()
        {
            // The hung-up list and the hang-up action both end up in the order list's
            // DoHangOrPickUp.
            _Click_BtnGetList();
        }

        private void ClickF11(object sender, RoutedEventArgs e)
        {
            DoHungUp();
        }

        private void DoHungUp()
        {
            _Click_BtnHangUp();
        }

        private void ClickClass(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the ClassInfo that DoShowClassPopup reads.
            Button btn = sender as Button;
            DoShowClassPopup(btn);
        }
        /// <summary>
        /// A class with divisions opens the division menu (Click_SubClass). 散称商品 opens the PLU list,
        /// the other classes list their goods directly.
        /// </summary>
        private void DoShowClassPopup(Button btn)
        {
            var classInfo = btn.Tag as CaldeLix.bean.db.ClassInfo;
            // A class with divisions fills the submenu, anchors the popup to the clicked button
            // and returns without changing the page or its title.
            if (classMap.ContainsKey(classInfo.classId))
            {
                vm.model.SUBMENU.Clear();
                foreach (var division in classMap[classInfo.classId])
                {
                    vm.model.SUBMENU.Add(division);
                }
                ClassMenu.PlacementTarget = btn;
                ClassMenu.IsOpen = true;
                return;
            }
            SetPageName(classInfo.className);
            // The id "999999" marks 散称商品 ("scale goods"), which open the PLU page instead of a
            // class list.
            if ("999999".Equals(classInfo.classId))
            {
                NavigatePlu();
            }
            else
            {
                // Lists the class with no division, filtered by whatever text is in the search
                // box.
                NavigateGoodsByClass(classInfo.classId, "", SearchBox.GetText());
            }
        }
        private void DoShowSettingPopup(Button btn)
        {
        }
        private void DoDelOrder()
        {
            _Click_BtnDelOrder();
        }

        private void ClickEsc(object sender, RoutedEventArgs e)
        {
            DoEsc();
        }
        /// <summary>
        /// Esc works in order of priority: it closes an open class menu; otherwise, on the PLU or
        /// class page, it goes back to the order list; on the order page, the list handles it.
        /// Before the order list exists, Esc goes to the parent window. So on the PLU page, a first
        /// Esc returns to the order list and a second reaches the list's own DoEsc.
        /// </summary>
        public void DoEsc()
        {
            if (IsClassMenuOpen())
            {
                CloseMenu();
            }
            else if (PAGE_ORDER_LIST != null)
            {
                switch (settleSubPage)
                {
                    case SettleSubPage.ORDER:
                        {
                            PAGE_ORDER_LIST.DoEsc();
                            break;
                        }
                    case SettleSubPage.PLU:
                    case SettleSubPage.PAGE_GOODS_CLASS:
                        {
                            BackToOrderList();
                            break;
                        }
                }
            }
            else
            {
                ParentWindow.DoEsc();
            }
        }
        private Boolean IsClassMenuOpen()
        {
            return ClassMenu.IsOpen;
        }
        private void CloseMenu()
        {
            ClassMenu.IsOpen = false;
        }

        /// <summary>
        /// Navigates only when another sub-page is showing. It always unchecks the last tab and
        /// resets the class search state.
        /// </summary>
        private void BackToOrderList()
        {
            if (settleSubPage != SettleSubPage.ORDER)
            {
                NavigateOrderList();

            }
            if (lastSelect != null)
            {
                lastSelect.IsChecked = false;
            }
            mLastClassId = "";
            mSearchType = SEARCH_CLASS_ALL;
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
            // Sends a fixed five-byte command through EscCommand.PrintTicket, with a one-element
            // list holding the data length.
            Byte[] data = new Byte[] { 0x1b, 0x70, 0x00, 0x3C, 0xFF };

            List<int> printList = new List<int>();
            printList.Add(data.Length);
            EscCommand.PrintTicket(data, printList);
        }

        private void ClickF4(object sender, RoutedEventArgs e)
        {
            DoAddTmpGoods();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SetPageName(string nm)
        {
            vm.model.pageName = nm;
        }
        private void Click_Setting(object sender, RoutedEventArgs e)
        {
            Button item = sender as Button;
            // Matches the clicked button's Content against the names added to SETTING_INFO in the
            // Loaded handler. Any other text is ignored.
            switch (item.Content.ToString())
            {
                case "电子秤设置":
                    {
                        ShowWeightSettingDlg();
                        break;
                    }
                case "小票打印机设置":
                    {
                        ShowTicketSettingDlg();
                        break;
                    }
                case "客显设置":
                    {
                        ShowGuestDisPlaySettingDlg();
                        break;
                    }
            }
        }

        /// <summary>
        /// 导航到订单页
        /// </summary>
        private void NavigateOrderList()
        {
            // Type.GetType with a name that is not assembly-qualified only finds types in the
            // calling assembly or the core library. If the type is not found, the page and its
            // state stay as they are. The list is created once, then wired to this page and the
            // parent window.
            string className = "CaldeLix.page.settle.Page_OrderList";
            Type type = Type.GetType(className);
            if (type != null)
            {
                if (PAGE_ORDER_LIST == null)
                {
                    object instance = type.Assembly.CreateInstance(className);
                    PAGE_ORDER_LIST = instance as CaldeLix.page.settle.Page_OrderList;
                    PAGE_ORDER_LIST.container = this;
                    PAGE_ORDER_LIST.ParentWindow = ParentWindow;

                }
                frame_page_center.Content = PAGE_ORDER_LIST;


                settleSubPage = SettleSubPage.ORDER;
                vm.model.pageName = "当前订单";
            }
        }

        /// <summary>
        /// 导航到电子称商品列表
        /// </summary>
        private void NavigatePlu()
        {
            // Created once and reused. The title is not set here; DoShowClassPopup sets it before
            // calling.
            string className = "CaldeLix.page.settle.Page_Plu";
            Type type = Type.GetType(className);
            if (type != null)
            {
                if (PAGE_PLU == null)
                {
                    object instance = type.Assembly.CreateInstance(className);
                    PAGE_PLU = instance as CaldeLix.page.settle.Page_Plu;
                    PAGE_PLU.ParentWindow = ParentWindow;
                    PAGE_PLU._page_settle = this;
                }
                frame_page_center.Content = PAGE_PLU;
                settleSubPage = SettleSubPage.PLU;
            }
        }

        private void NavigateGoodsByClass(String classId, string divisionId, string key)
        {
            // Closes the division popup first so that it does not stay open over the goods list.
            CloseMenu();

            string className = "CaldeLix.page.settle.Page_GoodsByClass";
            Type type = Type.GetType(className);
            if (type != null)
            {
                // The first call creates the page and hands it the search settings. Later calls
                // reload it with LoadList. If the class page is already showing, the method
                // returns after reloading, leaving the frame and title untouched.
                if (PAGE_GOODS_CLASS == null)
                {
                    object instance = type.Assembly.CreateInstance(className);
                    PAGE_GOODS_CLASS = instance as CaldeLix.page.settle.Page_GoodsByClass;
                    PAGE_GOODS_CLASS.ParentWindow = ParentWindow;
                    PAGE_GOODS_CLASS.container = this;
                    PAGE_GOODS_CLASS.SetSearchInfo(classId, divisionId, key);

                }
                else
                {
                    if (settleSubPage == SettleSubPage.PAGE_GOODS_CLASS)
                    {
                        PAGE_GOODS_CLASS.LoadList(classId, divisionId, key);
                        return;
                    }
                    else
                    {

                        PAGE_GOODS_CLASS.LoadList(classId, divisionId, key);
                    }


                }
                frame_page_center.Content = PAGE_GOODS_CLASS;


                settleSubPage = SettleSubPage.PAGE_GOODS_CLASS;

                // A known class is titled with its name, and an empty id is titled 全部商品 ("all
                // goods"). Other ids keep the title the caller set.
                if (classNameMap.ContainsKey(classId))
                {
                    SetPageName(classNameMap[classId].className);
                }
                else if ("".Equals(classId))
                {
                    SetPageName("全部商品");
                }

            }
        }

        private void frame_page_center_loaded(object sender, RoutedEventArgs e)
        {
            frame_page_center.PreviewKeyDown += frame_page_center_PreviewKeyDown;
            // Only the frame's first Loaded shows the order list, so later loads keep whichever
            // sub-page is showing.
            if (isCenterPageFirstLoaded)
            {
                isCenterPageFirstLoaded = false;
                NavigateOrderList();
            }
        }

        public void frame_page_center_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.End:
                    {
                        // End is swallowed inside the centre frame.
                        e.Handled = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        public void addPluOrderDetail(tbl_GoodsInfo goodsInfo)
        {

            // Brings the order list back into view first, which creates it if it does not exist
            // yet, before the weighed line is added.
            BackToOrderList();
            PAGE_ORDER_LIST.addPluOrderDetail(goodsInfo);
        }

        private void ClickSetting(object sender, RoutedEventArgs e)
        {

        }
        private void ClassMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        private void Click_SubClass(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the division row.
            Button btn = sender as Button;
            var _division = btn.Tag as tbl_DivisionInfo;
            string name = "";
            // The title is "class - division"; for example, class 饮料 ("drinks") with division 果汁
            // ("juice") gives "饮料 - 果汁". An unknown class gives " - 果汁".
            if (classNameMap.ContainsKey(_division.classId))
            {
                name = classNameMap[_division.classId].className;
            }
            name = name + " - " + _division.divisionName;
            vm.model.pageName = name;
           // Loads that class and division, filtered by the current search text.
           NavigateGoodsByClass(_division.classId, _division.divisionId, SearchBox.GetText());

            Console.Out.WriteLine(_division.classId);
        }
        private void Click_Enter(object sender, RoutedEventArgs e)
        {
            // The on-screen Enter button runs the same input-dependent DoEnter as the Enter key.
            DoEnter();
        }

        private void ClickQuickPay(object sender, RoutedEventArgs e)
        {

        }

        private void Click_R_Ali(object sender, RoutedEventArgs e)
        {
            // Unlike ClickF2, this button also requires the order page to be showing.
            if (IsOrderPage())
            {
                DoAliPay();
            }
        }

        private void Click_R_Wechat(object sender, RoutedEventArgs e)
        {
            // Unlike ClickF3, this button also requires the order page to be showing.
            if (IsOrderPage())
            {
                DoWeixinPay();
            }
        }

        private void ClickSpace(object sender, RoutedEventArgs e)
        {
            DoAddTmpGoods();
        }

        private void ClickHome(object sender, RoutedEventArgs e)
        {
            DoHungUp();
        }

        private void ClickF(object sender, RoutedEventArgs e)
        {
            DoDisCount();
        }

        private void ClickM(object sender, RoutedEventArgs e)
        {
            DoMember();
        }

        private void ClickEnter(object sender, RoutedEventArgs e)
        {
            // This button goes straight to cash payment instead of the input-dependent DoEnter
            // that Click_Enter uses.
            DoCashPay();
        }
        private void ClickShift(object sender, RoutedEventArgs e)
        {
            DoPrintTicket();
        }

        private void ClickCtrl(object sender, RoutedEventArgs e)
        {
            DoOpenCash();
        }

        private void ClickDel(object sender, RoutedEventArgs e)
        {
            DoDelLine();
        }
    }
}
