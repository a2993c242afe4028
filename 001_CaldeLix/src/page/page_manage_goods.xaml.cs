/*
 * Offers a settings and goods page. Three setting buttons are dispatched by their Tag and each
 * opens a modal dialog owned by the parent window. Two more buttons open the goods and print
 * windows over a darkened parent window. On Loaded the page installs KeyHookProcFunc as the parent
 * window's keyHookProc. Of the keys that function recognises, only Escape does anything: it is
 * passed on to ParentWindow.DoEsc. The constructor removes the Backspace gesture from BrowseBack,
 * the same way the stock page does.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.utils;
using System.Windows.Media.Effects;
using CaldeLix.bean.db;
using CaldeLix.control;
using CaldeLix.modelv;
using CaldeLix.ui;

namespace CaldeLix.page
{
    /// <summary>
    /// Page_Manage_Goods.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Manage_Goods : Page
    {

        private int vOffset = 0;
        private int hOffset = 0;
        private int mPageCount = 0;
        private int mTicketCount = 0;

        /// <summary>
        /// Each of these four values is a distinct single bit (1, 2, 4, 16), so values ORed
        /// together can be tested apart again with a mask; for example 2 | 16 = 18, and 18 &amp; 4
        /// = 0.
        /// </summary>
        public const int WIN_STATUS_PAGE_ADD_GOODS = 1;
        public const int WIN_STATUS_PAGE_HANGUP = 2;
        public const int WIN_STATUS_PAGE_PAY = 4;
        public const int WIN_STATUS_DLG_PAY = 16;

        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";

        bool isAdd = false;
        bool isAddGoods = false;

        private Window_LikeMain _parentWin;

        private CaldeLix.utils.KeyboardHook kh;

        public Page_Manage_Goods()
        {
            InitializeComponent();
            ShowsNavigationUI = false;

            // BrowseBack is static and shared with the other pages. Once any page has removed the
            // Backspace gesture, this loop finds no match, goBackKeyGesture stays null and the
            // removal is skipped.
            KeyGesture goBackKeyGesture = null;
            foreach (var inputGesture in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture keyGesture = inputGesture as KeyGesture;
                if (keyGesture != null &&
                    keyGesture.Key == System.Windows.Input.Key.Back &&
                    keyGesture.Modifiers == System.Windows.Input.ModifierKeys.None)
                {
                    goBackKeyGesture = keyGesture;
                }
            }
            if (goBackKeyGesture != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(goBackKeyGesture);
            }
            


            // The hook is installed on Loaded rather than here because ParentWindow can only be
            // assigned through the property after the constructor has finished, so it is still
            // null at this point.
            this.Loaded += new RoutedEventHandler(myDg_Loaded);

        }

        /// <summary>
        /// nCode is compared against Windows Forms Keys values, so it is treated as a virtual key
        /// code; nAction is not read. The method returns 0 for every key listed in the switch and
        /// -1 for any other key.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            int ret = 0;
            switch (nCode)
            {
                // Escape is handed to the parent window. This needs ParentWindow to be non-null,
                // which myDg_Loaded already requires before the hook is installed.
                case (int)System.Windows.Forms.Keys.Escape:
                    {
                        ParentWindow.DoEsc();
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Enter:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.ShiftKey:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Left:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Up:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Right:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Down:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Insert:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Delete:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D0:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D1:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D2:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D3:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D4:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D5:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D6:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D7:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.D8:
                    {
                        break;
                    }                    
                case (int)System.Windows.Forms.Keys.D9:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.L:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.P:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Multiply:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Add:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.Subtract:
                    {
                        break;
                    }

                case (int)System.Windows.Forms.Keys.F3:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F4:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F5:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F6:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F7:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F8:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F9:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F10:
                    {
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F11:
                    {
                        
                        break;
                    }
                case (int)System.Windows.Forms.Keys.F12:
                    {
                        break;
                    }
                // Keys not listed above land here. For example, Keys.A (65) gives -1, while
                // Keys.F5 matches its case and gives 0.
                default:
                    {
                        ret = -1;
                        break;
                    }
            }

            return ret;
        }

       

        void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            // ParentWindow must be set before this page raises Loaded; otherwise this line throws
            // NullReferenceException.
            ParentWindow.keyHookProc = KeyHookProcFunc;
        }

        public Window_LikeMain ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        private void Click_Setting(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The Tag must equal one of the three case strings exactly. Any other Tag matches no
            // case and the click does nothing; a Button without a Tag throws on ToString.
            switch (btn.Tag.ToString())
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
        /// 显示称重对话框
        /// </summary>
        public void ShowWeightSettingDlg()
        {
            // The dialog is owned by ParentWindow so it stays in front of it, and ShowDialog
            // blocks until the user closes it.
            ui.SettingPluWeightWindow weightWin = new ui.SettingPluWeightWindow();
            weightWin.Owner = ParentWindow;
            weightWin.ShowDialog();
        }

        /// <summary>
        /// 显示打印机对话框
        /// </summary>
        public void ShowTicketSettingDlg()
        {
            ui.SettingTicketWindow ticketWin = new ui.SettingTicketWindow();
            ticketWin.Owner = ParentWindow;
            ticketWin.ShowDialog();
        }

        /// <summary>
        /// 显示小屏幕对话框
        /// </summary>
        public void ShowGuestDisPlaySettingDlg()
        {
            ui.SettingGuestDisPlayWindow window = new ui.SettingGuestDisPlayWindow();
            window.Owner = ParentWindow;
            window.ShowDialog();
        }


        private GoodsInfo mCurGoodsInfo;

        private void Click_All_Goods(object sender, RoutedEventArgs e)
        {
            // The dark background is turned on before the modal window opens. It is turned off
            // only after ShowDialog returns, because ShowDialog blocks until the goods window
            // closes.
            ParentWindow.ShowDarkBg(true);
            Window_Goods windows_goods = new Window_Goods();
            windows_goods.Owner = ParentWindow;
            bool? result = windows_goods.ShowDialog();

            ParentWindow.ShowDarkBg(false);
        }

        private void Click_Print(object sender, RoutedEventArgs e)
        {
            // Uses the same darken, show modally, then restore order as Click_All_Goods, this time
            // for the print window.
            ParentWindow.ShowDarkBg(true);
            Window_Print window_print = new Window_Print();
            window_print.Owner = ParentWindow;
            bool? result = window_print.ShowDialog();

            ParentWindow.ShowDarkBg(false);
        }

    }
}
