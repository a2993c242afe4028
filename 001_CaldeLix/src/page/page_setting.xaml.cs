/*
 * Settings page hosted in the main window. Three buttons each open a different modal settings
 * dialog, and while the page is loaded it answers keys forwarded by the parent window's keyboard
 * hook. Whoever creates the page must set ParentWindow before the page loads, because the Loaded
 * handler installs KeyHookProcFunc as the parent's keyHookProc and each dialog uses ParentWindow
 * as its Owner. The constructor also removes the plain Backspace gesture from the BrowseBack
 * command, so Backspace no longer navigates back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CaldeLix.ui;
using CaldeLix.bean.db;
using CaldeLix.dao;
using CaldeLix.bean;
using CaldeLix.utils;

namespace CaldeLix.page
{
    public partial class Page_Setting : System.Windows.Controls.Page
    {
        /// <summary>
        /// Distinct bit values (1, 2, 4, 16), so several can be OR-ed into one status word and each
        /// tested with a mask.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 0x0001;
        public const int WIN_STATUS_PAGE_HANGUP = 0x0002;
        public const int WIN_STATUS_PAGE_PAY = 0x0004;
        public const int WIN_STATUS_DLG_PAY = 0x0010;

        private int vOffset = 0;
        private int hOffset = 0;
        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";
        private int mPageCount = 0;
        private int mTicketCount = 0;

        private bool isAdd = false;
        private bool isAddGoods = false;

        private GoodsInfo mCurGoodsInfo = null;

        CaldeLix.utils.KeyboardHook kh = null;

        private Window_LikeMain _parentWin;

        // 构造
        public Page_Setting()
        {
            InitializeComponent();
            // Hides the back and forward navigation bar of the hosting navigation window.
            this.ShowsNavigationUI = false;

            KeyGesture browseBackKey = null;
            // BrowseBack is a static command, so its gesture collection is shared by the whole
            // process, and removing Backspace here affects every page, not just this one. The loop
            // keeps the last matching gesture, and only that one is removed.
            foreach (var g in NavigationCommands.BrowseBack.InputGestures)
            {
                var kg = g as KeyGesture;
                if (kg != null && kg.Key == Key.Back && kg.Modifiers == ModifierKeys.None)
                {
                    browseBackKey = kg;
                }
            }
            if (browseBackKey != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(browseBackKey);
            }
            // Hook registration waits for Loaded because ParentWindow can only be assigned after
            // the constructor has returned.
            this.Loaded += new RoutedEventHandler(myDg_Loaded);
        }
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            // Returns 0 for every listed key code and -1 for any other code. Only ESC acts, by
            // calling the parent's DoEsc. nAction is not read, so the outcome is the same whatever
            // action value arrives.
            int result = 0;
            switch (nCode)
            {
                case 0x1B: // ESC 退出程序。
                    ParentWindow.DoEsc();
                    break;
                case 0x0d: // CR 回车
                    break;
                case 0x10:// SHIFT
                    break;
                case 0x25: // ←
                    break;
                case 0x26: // ↑
                    break;
                case 0x27: // →
                    break;
                case 0x28: // ↓
                    break;
                case 0x2d: // INSERT
                    break;
                case 0x2e: // DELETE
                    break;
                case 0x30: // 0
                    break;
                case 0x31: // 1
                    break;
                case 0x32: // 2
                    break;
                case 0x33: // 3
                    break;
                case 0x34: // 4
                    break;
                case 0x35: // 5
                    break;
                case 0x36: // 6
                    break;
                case 0x37: // 7
                    break;
                case 0x38: // 8
                    break;
                case 0x39: // 9
                    break;
                case 0x4C: // L
                    break;
                case 0x50: // p
                    break;
                case 0x6a: // *
                    break;
                case 0x6b: // +
                    break;
                case 0x6d: // -
                    break;
                case 0x72: // F3
                    break;
                case 0x73: // F4
                    break;
                case 0x74: // F5
                    break;
                case 0x75: // F6
                    break;
                case 0x76: // F7
                    break;
                case 0x77: // F8
                    break;
                case 0x78: // F9
                    break;
                case 0x79: // F10
                    break;
                case 0x7a: // F11
                    break;
                case 0x7b: // F12
                    break;
                default:
                    result = -1;
                    break;
            }
            return result;
        }

        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            // Each load replaces the parent's delegate with this page's handler. ParentWindow must
            // be non-null by this point or this line throws NullReferenceException.
            ParentWindow.keyHookProc = new Window_LikeMain.KeyHookProc(KeyHookProcFunc);
        }

        // ページ呼び出し
        public Window_LikeMain ParentWindow
        {
            get
            {
                return this._parentWin;
            }
            set
            {
                this._parentWin = value;
            }
        }

        // 设定项目点击事件
        private void Click_Setting(object sender, RoutedEventArgs e)
        {
            // Dispatches on the button's Tag text, which must match one of the three literals
            // exactly; any other tag does nothing. A sender that is not a Button, or a null Tag,
            // throws NullReferenceException.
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

        // 电子秤设置对话框
        public void ShowWeightSettingDlg()
        {
            // Owner keeps the dialog above the main window and minimizes it along with that
            // window. ShowDialog blocks this page until the dialog closes.
            SettingPluWeightWindow window = new SettingPluWeightWindow();
            window.Owner = this.ParentWindow;

            bool? result = window.ShowDialog();
            if (result == true)
            {

            }
            else
            {

            }
        }

        // 打印机设置对话框
        public void ShowTicketSettingDlg()
        {
            // Same modal pattern as the weight dialog, here for the ticket settings dialog.
            SettingTicketWindow window = new SettingTicketWindow();
            window.Owner = this.ParentWindow;

            bool? result = window.ShowDialog();
            if (result == true)
            {

            }
            else
            {

            }
        }

        // 客显设置对话框
        public void ShowGuestDisPlaySettingDlg()
        {
            // Same modal pattern again, for the guest display settings dialog.
            SettingGuestDisPlayWindow window = new SettingGuestDisPlayWindow();
            window.Owner = this.ParentWindow;

            bool? result = window.ShowDialog();
            if (result == true)
            {

            }
            else
            {

            }
        }
    }
}
