/*
 * Hosts the main tabbed window and routes keyboard input to its pages. When a tab's frame loads, a
 * page is built once through reflection and then reused. Two timers run in the window: one updates
 * the clock every second, and one hides the toast message. OnSourceInitialized installs HwndHook.
 * HwndHook moves between tabs by switching the view model's TAB_* flags, and passes the other
 * listed key codes to whatever delegate is stored in keyHookProc, so the active page can react.
 * Closing asks for confirmation unless the logout button set isLogout first. A separate raw-input
 * path (EnumerateDevices, WndProc, isGun) builds a table of devices keyed by handle and checks
 * whether a message came from a device whose path starts with the HID prefix.
 */
using CaldeLix.control;
using CaldeLix.model;
using CaldeLix.page;
using CaldeLix.ui;
using CaldeLix.utils;
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using CaldeLix.dao;
using CaldeLix.modelv;

namespace CaldeLix
{
    /// <summary>
    /// Window_LikeMain.xaml 的交互逻辑
    /// </summary>
    public partial class Window_LikeMain : Window
    {
        /// <summary>
        /// Default screen height and width; AutoFit replaces both with the primary screen's bounds
        /// before they are compared.
        /// </summary>
        int SH = 768;
        int SW = 1024;
        /// <summary>
        /// Counts title-bar presses for double-click detection in TitleBar_MouseDown; it returns to
        /// 0 after a toggle or when the 300 ms timer fires.
        /// </summary>
        int i = 0;

        /// <summary>
        /// Read from DataContext in the constructor; AutoFit writes to vm.model, so the cast must
        /// happen before AutoFit runs.
        /// </summary>
        public LikeMainVM vm;

        /// <summary>
        /// The clock timer runs at 1 s. It starts in Loaded and stops only after the user confirms
        /// closing in Window_LikeMain_Closing.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Passed as the action argument to keyHookProc for key-up events; HwndHook's own case
        /// label compares against Consts.WM_KEYUP.
        /// </summary>
        public static int WM_KEYUP = 257;

        /// <summary>
        /// Used together with VK_F4 in WndProc to swallow the system-key press of F4.
        /// </summary>
        private static readonly int WM_SYSKEYDOWN = 0x0104;
        private static readonly int VK_F4 = 0x73;

        private  SerialPortProcessor mSerialPortProcessor;
        /// <summary>
        /// Collects the bytes of the current record for DataReceivedHandler. The buffer survives
        /// between calls, so a record split across two callbacks is joined. index is the next write
        /// position.
        /// </summary>
        private byte[] tmpWeight = new byte[128];
        private Int32 index = 0;
        /// <summary>
        /// The action argument is WM_KEYDOWN, WM_KEYUP or -1. For key-up events, a return value of
        /// -1 tells HwndHook to leave the message unhandled.
        /// </summary>
        public delegate int KeyHookProc(int nCode, int nAction);
        public delegate int KeyHookProcUp(int nCode);
        
        /// <summary>
        /// Filled in the Loaded handler and copied into the App statics, so other code reads the
        /// same shop and user values.
        /// </summary>
        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";


        /// <summary>
        /// Message ids that HwndHook and WndProc compare against; WM_KEYDOWN is also passed to
        /// keyHookProc as an action.
        /// </summary>
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_CHAR = 0x0102;
        public const int WM_SYSKEYUP = 0x105;
        public const int WH_KEYBOARD_LL = 13;

        /// <summary>
        /// The header size used while maximized. mTabMinHeight and mTabMinWidth apply in any other
        /// state. AutoFit sets all four from the screen size.
        /// </summary>
        private int mTabHeight = 80;
        private int mTabWidth = 80;

        private int mTabMinHeight = 80;
        private int mTabMinWidth = 60;

        /// <summary>
        /// Pairs an Escape press with its release: an Escape key-up acts only if this window saw
        /// the matching key-down first.
        /// </summary>
        bool isEscape = false;

        /// <summary>
        /// While this is null, an Escape release closes the window. Once a delegate is set, Escape
        /// and the listed key codes go to it instead.
        /// </summary>
        public KeyHookProc keyHookProc;
        public KeyHookProcUp keyHookProcUp;

        /// <summary>
        /// The window handle and its HwndSource, captured in OnSourceInitialized where HwndHook is
        /// attached.
        /// </summary>
        private IntPtr _windowHandle;

        private HwndSource _source;

        //订单查询初始化。避免不点先标签页，直接订单无法查询。
        private bool isSettleLoaded = false;

        public int Page_Count = 6;
        public int Page_Num = 1;
       

        /// <summary>
        /// Created once by NavigateBackOrder. The state-change handler calls its UIInit so the page
        /// re-lays itself out for the new size.
        /// </summary>
        private Page_Settle PAGE_SETTLE;
        /// <summary>
        /// Switches the maximize button glyph and picks the header size for the new state:
        /// mTabHeight/mTabWidth when maximized, the Min pair otherwise. It then refreshes the
        /// settle page if that page is showing.
        /// </summary>
        public void Window_Login_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                titleMax.FIcon = "\ue632";

                this.Left = 0;
                this.Top = 0;

                vm.model.TAB_HEADER_HEIGHT = mTabHeight;
                vm.model.TAB_HEADER_WIDTH = mTabWidth;
            }
            else
            {
                titleMax.FIcon = "\ue633";

                vm.model.TAB_HEADER_HEIGHT = mTabMinHeight;
                vm.model.TAB_HEADER_WIDTH = mTabMinWidth;
            }

            // A settle page that has not been created yet, or is hidden, is skipped.
            if(PAGE_SETTLE != null && PAGE_SETTLE.IsVisible)
            {
                PAGE_SETTLE.UIInit();
            }
            
        }


        /// <summary>
        /// 鼠标按下控制窗体拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, so the move is started only while
            // the button is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// 双击最大化或还原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each press bumps i and starts a fresh 300 ms timer whose tick resets i to 0. First
            // press: i=1, odd, nothing happens. A second press within 300 ms: i=2, even, so the
            // state toggles and i returns to 0. If more than 300 ms pass, a tick zeroes i and the
            // next press counts as 1 again.
            i++;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += (s, e1) =>
            {
                timer.IsEnabled = false;
                i = 0;
            };
            timer.IsEnabled = true;
            if (i % 2 == 0)
            {
                timer.IsEnabled = false;
                i = 0;

                // Changing WindowState raises StateChanged, which resizes the tab headers.
                this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
        }

        /// <summary>
        /// 最小化窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// 最大化窗口或者还原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_max_Click(object sender, RoutedEventArgs e)
        {
            // Either branch raises StateChanged, which updates the glyph and the header sizes.
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
        }


        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing, which shows the exit confirmation unless isLogout is set.
            this.Close();
        }

        //计时器
        private void timer_Tick(object sender, EventArgs e)
        {
            // Runs once a second from the 1000 ms clock timer.
            this.SetTime();
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        private void SetTime()
        {
            // Builds the label from three parts: month and day as two digits each with 月 between
            // them, the current culture's full weekday name, and the 24-hour time with seconds,
            // joined by spaces.
            DateTime dt = DateTime.Now;
            string str = dt.ToString("MM月dd ") + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DateTime.Now.DayOfWeek) + " " + dt.ToString("HH:mm:ss");
            time.Text = str;
        }


        /// <summary>
        /// Collects bytes until byte value 10 arrives. It then writes the collected record,
        /// including that byte, to the console as hex and starts a new record. Example: input
        /// {0x31, 0x32, 0x0A} prints "0x31 0x32 0x0A ". When index reaches 128, writing restarts at
        /// position 0, so only the bytes since the last wrap are printed.
        /// </summary>
        public void DataReceivedHandler(byte[] data)
        {
            for (int loop = 0; loop < data.Length; loop++)
            {
                if (data[loop] == 10)
                {
                    if (index >= tmpWeight.Length)
                    {
                        index = 0;
                    }
                    tmpWeight[index++] = data[loop];
                    StringBuilder TempBuffer = new StringBuilder();
                    for (int i = 0; i < index; i++)
                    {
                        TempBuffer.Append(string.Format("0x{0:X2} ", tmpWeight[i]));
                    }
                    index = 0;
                    Console.Out.WriteLine(TempBuffer.ToString());
                }
                else
                {
                    if (index >= tmpWeight.Length)
                    {
                        index = 0;
                    }
                    tmpWeight[index++] = data[loop];
                }
            }
        }


        /// <summary>
        /// Win32 raw-input calls. The size-returning ones are used in two steps: first with a null
        /// buffer to learn the required size, then again with a buffer of that size.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern UInt32 GetRawInputDeviceList(IntPtr pRawInputDeviceList, ref UInt32 uiNumDevices, UInt32 cbSize);

        [DllImport("User32.dll")]
        private static extern UInt32 GetRawInputDeviceInfo(IntPtr hDevice, UInt32 uiCommand, IntPtr pData, ref UInt32 pcbSize);

        [DllImport("User32.dll")]
        private static extern bool RegisterRawInputDevices(CaldeLix.utils.InputDevice.RAWINPUTDEVICE[] pRawInputDevice, UInt32 uiNumDevices, UInt32 cbSize);

        [DllImport("User32.dll")]
        private static extern UInt32 GetRawInputData(IntPtr hRawInput, UInt32 uiCommand, IntPtr pData, ref UInt32 pcbSize, UInt32 cbSizeHeader);

        private CaldeLix.utils.InputDevice id;
        private int NumberOfKeyboards;
        private StringBuilder sb = new StringBuilder();
        private int count = 0;
        /// <summary>
        /// Maps a raw-input device handle to its DeviceInfo. EnumerateDevices fills it and isGun
        /// looks entries up in it.
        /// </summary>
        private Hashtable deviceList = new Hashtable();
        /// <summary>
        /// InitializeComponent must run before DataContext is read. Work that needs the window on
        /// screen, such as positioning, permissions, timers and user labels, waits for the Loaded
        /// event.
        /// </summary>
        public Window_LikeMain()
        {
            InitializeComponent();
            vm = (LikeMainVM)this.DataContext;
            AutoFit();
            this.Loaded += delegate {

                // Puts the window at the top-left corner each time it loads.
                this.Left = 0;
                this.Top = 0;

                DoPermission();

                SetTime();
                timer.Interval = TimeSpan.FromMilliseconds(1000);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();


                // Only configured here; ShowMessage starts it whenever a message is shown.
                msgtimer.Interval = TimeSpan.FromMilliseconds(1000);
                msgtimer.Tick += new EventHandler(msgtimer_Tick);

                // The shop id comes from Utils.GetLocalVal and the user id and name from
                // Utils.GetTmpVal, then all three are copied into App.
                mShopId = Utils.GetLocalVal("SHOP_ID");
                mUserId = Utils.GetTmpVal("USER_ID");
                mUserNm = Utils.GetTmpVal("USER_NM");

                App.mShopId = mShopId;
                App.mUserId = mUserId;
                App.mUserNm = mUserNm;

                // Shows shop and user ids in brackets; shop "S01" with user "u7" gives "[S01-u7]".
                IDS.Text = "[" + mShopId + "-" + mUserId + "]";

                version.Text = Utils.GetEdition();

                // The user's name followed by the role label in parentheses, with a trailing
                // space.
                usr.Text = mUserNm +  "(" + App.permissionManager.getRoleLabel() +  ") ";


            };


            Closing += Window_LikeMain_Closing;
            this.StateChanged += Window_Login_StateChanged;




           // Preview (tunneling) events let the window see Escape before focused child controls
           // handle it.
           this.PreviewKeyUp += HandleUpEsc;
           this.PreviewKeyDown += HandleEsc;

        }

        /// <summary>
        /// Uses the primary screen's bounds from WinForms. A screen of at least 1024×768 (e.g.
        /// 1366×768) gets an 80×80 maximized header; a smaller screen (e.g. 800×600) gets 80×60.
        /// The normal-state size is 80×60 in both cases. The maximized size is applied right away,
        /// whatever the current state.
        /// </summary>
        public void AutoFit()
        {
            SH = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            SW = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            if (SW >= 1024 && SH >= 768)
            {
                mTabHeight = 80;
                mTabWidth = 80;
                mTabMinHeight = 80;
                mTabMinWidth = 60;
            }
            else
            {
                mTabHeight = 80;
                mTabWidth = 60;
                mTabMinHeight = 80;
                mTabMinWidth = 60;
            }

            vm.model.TAB_HEADER_HEIGHT = mTabHeight;
            vm.model.TAB_HEADER_WIDTH = mTabWidth;
        }

        /// <summary>
        /// Hides the count tab when permission "059" is missing. PageNext and PagePre check the
        /// same permission, so keyboard paging skips the hidden tab.
        /// </summary>
        private void DoPermission() {
           if(!App.permissionManager.HasPermission("059")) { 
               this.count_tab.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// After a logout the window closes with no prompt. Otherwise any dialog result other than
        /// true cancels the close, and a confirmed close stops the clock timer.
        /// </summary>
        public void Window_LikeMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isLogout)
            {
                return;
            }

            
            if (new ConfirmDialogWindow("确定退出吗") { Owner = this }.ShowDialog() != true)
            {                
                e.Cancel = true;
            }
            else  {
                timer.Stop();
            }
        }

        public void Window_LikeMain_StateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Goes through Close, so the Closing confirmation still applies.
        /// </summary>
        public void DoEsc() {
            this.Close();
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // Only marks the press; the action happens on release in HandleUpEsc.
            if (e.Key == Key.Escape)
            {
                isEscape = true;
            }
        }


        private void HandleUpEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // With a delegate registered, Escape goes to it as code 27 with WM_KEYDOWN and the
                // window stays open. Without one, the window closes through DoEsc. isEscape is
                // cleared in both cases.
                if (keyHookProc != null)
                {
                    if (isEscape)
                    {
                        keyHookProc.Invoke(27, WM_KEYDOWN);
                    }
                }
                else if (isEscape)
                {
                    DoEsc();
                }
                isEscape = false;
            }
        }


        /// <summary>
        /// The window handle first exists here, so the hook is added now. From then on every window
        /// message passes through HwndHook before WPF processes it.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            _windowHandle = new WindowInteropHelper(this).Handle;
            _source = HwndSource.FromHwnd(_windowHandle);
            _source.AddHook(HwndHook);
        }


        /// <summary>
        /// Moves one tab forward: settle, then refund, then count (or manage goods if permission
        /// "059" is missing), then manage goods, then jinhuo, then setting. The first flag found
        /// true decides the step, and the method returns so only one tab flag stays set. At
        /// setting, or when no flag is set, nothing changes.
        /// </summary>
        private void PageNext()
        {

            if (((LikeMainVM)this.DataContext).model.TAB_SETTLE)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = true;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = false;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            // From refund, the next tab depends on permission: with "059", COUNT is set; without
            // it, MANAGE_GOODS is set and the hidden count tab is skipped.
            if (((LikeMainVM)this.DataContext).model.TAB_REFUND)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = false;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = App.permissionManager.HasPermission("059");
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = !App.permissionManager.HasPermission("059");
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            if (((LikeMainVM)this.DataContext).model.TAB_COUNT)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = false;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = true;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            if (((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = false;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = false;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = true;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            if (((LikeMainVM)this.DataContext).model.TAB_JINHUO)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = false;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = false;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = true;

                return;
            }
        }


        /// <summary>
        /// Moves one tab backward in the same order as PageNext. Settle is the first tab, so there
        /// is no wrap-around.
        /// </summary>
        private void PagePre()
        {

            if (((LikeMainVM)this.DataContext).model.TAB_SETTLE)
            {
                return;
            }

            if (((LikeMainVM)this.DataContext).model.TAB_REFUND)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = true;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = false;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = false;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            if (((LikeMainVM)this.DataContext).model.TAB_COUNT)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = true;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = false;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            // Going back from manage goods lands on count when permission "059" is held, otherwise
            // on refund, matching the skip in PageNext.
            if (((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = !App.permissionManager.HasPermission("059");
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = App.permissionManager.HasPermission("059");
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = false;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            if (((LikeMainVM)this.DataContext).model.TAB_JINHUO)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = false;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = true;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = false;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }

            if (((LikeMainVM)this.DataContext).model.TAB_SETTING)
            {

                ((LikeMainVM)this.DataContext).model.TAB_SETTLE = false;
                ((LikeMainVM)this.DataContext).model.TAB_REFUND = false;
                ((LikeMainVM)this.DataContext).model.TAB_COUNT = false;
                ((LikeMainVM)this.DataContext).model.TAB_MANAGE_GOODS = false;
                ((LikeMainVM)this.DataContext).model.TAB_JINHUO = true;
                ((LikeMainVM)this.DataContext).model.TAB_SETTING = false;

                return;
            }
        }


        /// <summary>
        /// Handles key-up and key-down window messages before WPF sees them. Setting handled stops
        /// WPF's own processing of that message. The method always returns IntPtr.Zero.
        /// </summary>
        private IntPtr HwndHook(IntPtr hwnd,int msg,IntPtr wParam,IntPtr lParam,ref bool handled)
        {
            switch (msg)
            {
                case Consts.WM_KEYUP:
                case WM_SYSKEYUP://261
                    switch (wParam.ToInt32())
                    {

                        // These two key-up codes page between tabs and are always consumed.
                        case 33:
                            handled = true;
                            PagePre();
                            break;
                        case 34:
                            handled = true;
                            PageNext();
                            break;
                        // Listed key-up codes go to keyHookProc with WM_KEYUP. They are consumed
                        // unless the delegate returns -1, and are left for WPF when no delegate is
                        // set.
                        case 16:
                        case 17:
                        case 32:        //空格
                        case 35:
                        case 36:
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
                        case 65:
                        case 68:
                        case 70:
                        case 72:
                        case 76:
                        case 77:
                        case 80:
                        case 83:
                        case 84:
                        case 96:
                        case 97:
                        case 98:
                        case 99:
                        case 100:
                        case 101:
                        case 102:
                        case 103:
                        case 104:
                        case 105:
                        case 106:
                        case 160:
                        case 162:
                            if (keyHookProc != null)
                            {
                                int x = keyHookProc.Invoke(wParam.ToInt32(), WM_KEYUP);
                                if (x != -1)
                                {
                                    handled = true;
                                }

                            }
                            break;
                        default:
                            // Other key-ups go to the delegate with action -1 and are not
                            // consumed. Code 27 is excluded because HandleUpEsc already sends that
                            // code itself when Escape is released, so it would arrive twice.
                            if (keyHookProc != null && wParam.ToInt32() != 27)
                            {
                                keyHookProc.Invoke(wParam.ToInt32(), -1);
                            }
                            break;
                    }
                    break;
                case WM_KEYDOWN://256
                case KeyboardEventFlag.WM_SYSKEYDOWN:
                    switch (wParam.ToInt32())
                    {
                        // Listed key-down codes go to keyHookProc with WM_KEYDOWN. They are marked
                        // handled even with no delegate, so WPF controls never receive these
                        // key-downs.
                        case 8:/* backspace退格键*/
                        case /*Enter*/13:
                        case 37:
                        case 38:
                        case 39:
                        case 40:
                        case 107:
                        case 108:
                        case 109:
                        case 110:
                        case 112:
                        case 113:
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
                            if (keyHookProc != null)
                            {
                                keyHookProc.Invoke(wParam.ToInt32(), WM_KEYDOWN);
                            }
                            handled = true;
                            break;
                    }
                    break;
            }
            return IntPtr.Zero;
        }



        private void QuitConfirm()
        {      
            // Closes only on a true dialog result; Close then runs Window_LikeMain_Closing.
            if (new ConfirmDialogWindow("确定退出吗") { Owner = this }.ShowDialog() != true)
            {
                
            }
            else {
                this.Close();
            }
        }


        #region 事件监听，响应

        /// <summary>
        /// Gets the window handle, builds the device table, then attaches WndProc. If getting the
        /// handle throws, the error is printed and handle stays IntPtr.Zero.
        /// </summary>
        private void StartWndProcHandler()
        {
            IntPtr handle = IntPtr.Zero;
            Window mainWnd = this;

            try
            {
                handle = new WindowInteropHelper(mainWnd).Handle;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            EnumerateDevices();
            HwndSource source = HwndSource.FromHwnd(handle);
            source.AddHook(WndProc);
        }


        /// <summary>
        /// Lists raw-input devices using the two-step size pattern. For each device it reads the
        /// name the same way. It skips names containing "ROOT" (case-insensitive) and keeps
        /// keyboard and HID types. A device is added only when InputDevice.ReadReg reports that it
        /// exists and its handle is not in the table yet, so repeated calls add no duplicates. The
        /// return value counts only the devices added by this call.
        /// </summary>
        public int EnumerateDevices()
        {

            int keyboardNumber = 0;

            uint deviceCount = 0;
            int dwSize = (Marshal.SizeOf(typeof(CaldeLix.utils.InputDevice.RAWINPUTDEVICELIST)));
         
            //Just get the device count
            if (GetRawInputDeviceList(IntPtr.Zero, ref deviceCount, (uint)dwSize) == 0)
            {
                IntPtr pRawInputDeviceList = Marshal.AllocHGlobal((int)(dwSize * deviceCount));
                GetRawInputDeviceList(pRawInputDeviceList, ref deviceCount, (uint)dwSize);

                for (int i = 0; i < deviceCount; i++)
                {                    
                    uint pcbSize = 0;
                    // Entry i starts i × dwSize bytes after the buffer start; if dwSize were 16,
                    // the third entry (i = 2) would start 32 bytes in.
                    CaldeLix.utils.InputDevice.RAWINPUTDEVICELIST rid = (CaldeLix.utils.InputDevice.RAWINPUTDEVICELIST)Marshal.PtrToStructure(
                                                                       new IntPtr((pRawInputDeviceList.ToInt32() + (dwSize * i))),
                                                                       typeof(CaldeLix.utils.InputDevice.RAWINPUTDEVICELIST));
                    GetRawInputDeviceInfo(rid.hDevice, CaldeLix.utils.InputDevice.RIDI_DEVICENAME, IntPtr.Zero, ref pcbSize);

                    // A device whose name size comes back as 0 is skipped without allocating.
                    if (pcbSize > 0)
                    {
                        IntPtr pData = Marshal.AllocHGlobal((int)pcbSize);
                        GetRawInputDeviceInfo(rid.hDevice, CaldeLix.utils.InputDevice.RIDI_DEVICENAME, pData, ref pcbSize);
                        string deviceName = Marshal.PtrToStringAnsi(pData);

                        if (!deviceName.ToUpper().Contains("ROOT"))
                        {
                            //we only care about keyboard (1) and HID (2) devices here
                            if (rid.dwType == 1 || rid.dwType == 2)
                            {
                                CaldeLix.utils.InputDevice.DeviceInfo deviceInfo = new CaldeLix.utils.InputDevice.DeviceInfo();
                                deviceInfo.deviceName = Marshal.PtrToStringAnsi(pData);
                                deviceInfo.deviceHandle = rid.hDevice;
                                deviceInfo.deviceType = CaldeLix.utils.InputDevice.GetDeviceType(rid.dwType);

                                bool exists = false;
                                String deviName = CaldeLix.utils.InputDevice.ReadReg(deviceName, ref exists);
                                deviceInfo.Name = deviName;

                                if (!deviceList.Contains(rid.hDevice))
                                {
                                    if (exists)
                                    {
                                        keyboardNumber++;
                                        deviceList.Add(rid.hDevice, deviceInfo);
                                    }
                                }
                            }
                        }
                        // Name memory is freed whether or not the device was added; the list
                        // buffer is freed after the loop.
                        Marshal.FreeHGlobal(pData);
                    }
                }

                Marshal.FreeHGlobal(pRawInputDeviceList);

                return keyboardNumber;
            }
            else
            {
                // A nonzero result from the first count query ends enumeration with an exception.
                throw new ApplicationException("Error!");
            }
        }

        /// <summary>
        /// For devices whose path starts with `\\?\HID`, collects translated key codes in sb until
        /// KeyboardHook.VK_ENTER arrives. The collected text is then printed and sb is cleared.
        /// Name must contain at least one ';', because token [1] is read.
        /// </summary>
        private void _KeyPressed(object sender,CaldeLix.utils.InputDevice.KeyControlEventArgs e)
        {
            if (e.Keyboard == null)
            {
                return;
            }
            string[] NameTokens = e.Keyboard.Name.Split(new char[]{ (';') });
            string PidVid = NameTokens[1];
            Console.Out.WriteLine(e.Keyboard.key.ToString());
            if (e.Keyboard.deviceName.StartsWith("\\\\?\\HID"))
            {               
                if (e.Keyboard.key == KeyboardHook.VK_ENTER)
                {
                    string result = sb.ToString();
                    Console.Out.WriteLine("Window_LikeMain Scaner: [" + result + "]");
                    sb.Clear();
                }
                else
                {
                    sb.Append(Utils.getInputCode((int)e.Keyboard.key));
                }
            }           
        }
        /// <summary>
        /// Consumes character, key-up, key-down and system F4 messages, so the window's own
        /// controls don't see them. Other messages are checked against the device table only while
        /// id is set, and are consumed when isGun matches.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_CHAR)
            {
                handled = true;
                return IntPtr.Zero;
            }
            if (msg == WM_KEYUP || msg == WM_SYSKEYUP)
            {
                handled = true;
                return IntPtr.Zero;
            }
            if (msg == WM_KEYDOWN)
            {
                handled = true;
                return IntPtr.Zero;
            }

            if (msg == WM_SYSKEYDOWN && wParam.ToInt32() == VK_F4)
            {
                handled = true;
                return IntPtr.Zero;
            }
            if (id != null)
            {
                System.Windows.Forms.Message windowsMsg;

                windowsMsg = new System.Windows.Forms.Message();
                windowsMsg.HWnd = hwnd;
                windowsMsg.Msg = msg;
                windowsMsg.LParam = lParam;
                windowsMsg.WParam = wParam;
                Console.Out.WriteLine("\n>>>>>>>>>>>>>>>>>>>>>>>>>>");
                if (isGun(windowsMsg))
                {
                    handled = true;
                    return IntPtr.Zero;
                }
                Console.Out.WriteLine("<<<<<<<<<<<<<<<<<<<<<<<<<<<");
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads the raw-input packet with the two-step size pattern and looks up its device handle
        /// in deviceList. Returns true only when that device's path starts with `\\?\HID`. A handle
        /// missing from the table gives a null device and a false result. The buffer is freed in
        /// finally on every path.
        /// </summary>
        private bool isGun(System.Windows.Forms.Message message)
        {
            uint pcbSize = 0;
            GetRawInputData(message.LParam, CaldeLix.utils.InputDevice.RID_INPUT, IntPtr.Zero, ref pcbSize,
                            (uint)(Marshal.SizeOf(typeof(CaldeLix.utils.InputDevice.RAWINPUTHEADER))));

            IntPtr pData = Marshal.AllocHGlobal((int)pcbSize);
            try
            {
                if (pData != IntPtr.Zero)
                {
                    GetRawInputData(message.LParam, CaldeLix.utils.InputDevice.RID_INPUT, pData, ref pcbSize,
                                (uint)(Marshal.SizeOf(typeof(CaldeLix.utils.InputDevice.RAWINPUTHEADER))));

                    Console.Out.WriteLine("111111");
                    CaldeLix.utils.InputDevice.RAWINPUT raw = (CaldeLix.utils.InputDevice.RAWINPUT)(Marshal.PtrToStructure(pData, typeof(CaldeLix.utils.InputDevice.RAWINPUT)));
                    CaldeLix.utils.InputDevice.DeviceInfo device = null;
                    if (deviceList.Contains(raw.header.hDevice))
                    {
                        device = (CaldeLix.utils.InputDevice.DeviceInfo)(deviceList[raw.header.hDevice]);
                    }
                    else
                    {
                        device = (CaldeLix.utils.InputDevice.DeviceInfo)(deviceList[raw.header.hDevice]);
                        Console.WriteLine("Handle :{0} was not in hashtable", raw.header.hDevice);
                        Console.WriteLine("Maybe this device supports more than one handle or usage page.");
                        Console.WriteLine("This is probably not a standard keyboard.");
                    }
                 
                    if (device != null)
                    {
                        Console.Out.WriteLine(device.deviceName);
                        if (device.deviceName.StartsWith("\\\\?\\HID"))
                        {
                            Console.Out.WriteLine("2222222222222222222222222222222222222222");
                            return true;
                        }
                    }
                    Console.Out.WriteLine("33333");
                }
                else
                {
                    Console.Out.WriteLine("555555");
                    return false;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(pData);
            }
            Console.Out.WriteLine("444444");
            return false;

        }


        #endregion

        /// <summary>
        /// 结算 Frame
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frame_page_settle_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag keeps navigation to the first Loaded event; later Loaded events leave the
            // frame's content as it is.
            if (!isSettleLoaded)
            {
                NavigateBackOrder();
                isSettleLoaded = true;
            }
            

        }



        /// <summary>
        /// Type.GetType with a name that has no assembly part looks only in the calling assembly
        /// and the core library, so the page type must live in this assembly. The page is built
        /// once through its parameterless constructor, given this window as ParentWindow, and
        /// reused afterward. If the type is not found, the frame is left unchanged.
        /// </summary>
        private void NavigateBackOrder()
        {           
            string fullName = "CaldeLix.page.Page_Settle";
            //根据字符串，取得指定类型
            Type pageType = Type.GetType(fullName);
            if (pageType != null)
            {
                //数据表
                if (PAGE_SETTLE== null)
                {
                    //反射调用该类无参的构造函数。
                    object myType = pageType.Assembly.CreateInstance(fullName);
                    PAGE_SETTLE = myType as Page_Settle;
                    PAGE_SETTLE.ParentWindow = this;
                }
                //获取class对象
                frame_page_settle.Content = PAGE_SETTLE;
            }

        }

        public void ShowMessage(string msg, int level)
        {
            // Stopping, then resetting lastShowTime and restarting, makes each new message get the
            // full display time.
            msgtimer.Stop();

            CaldeLix.model.BaseModel.ShowMessage(this.vm.model, msg, level);
            lastShowTime = DateTime.Now;
            msgtimer.Start();

        }

        private DispatcherTimer msgtimer = new DispatcherTimer();
        DateTime lastShowTime = DateTime.Now;

        private void msgtimer_Tick(object sender, EventArgs e)
        {
            // Ticks every second, so the toast is hidden on the first tick after Consts.TOAST_MSC
            // ms. If that were 3000, a message shown at 0 s would disappear at the 3 s tick or
            // soon after.
            if (DateTime.Now.Subtract(lastShowTime).TotalMilliseconds >= Consts.TOAST_MSC)
            {
                this.vm.model.toast_visibility = Visibility.Collapsed;
                msgtimer.Stop();
            }
        }


        #region page refund
        private Page_Refund PAGE_REFUND;
        /// <summary>
        /// Unlike the settle frame, this handler re-assigns the frame content on every Loaded
        /// event, but always reuses the cached page instance.
        /// </summary>
        private void frame_page_refund_Loaded(object sender, RoutedEventArgs e)
        {
            NavigateRefund();
        }

        private void NavigateRefund()
        {
            string fullName = "CaldeLix.page.Page_Refund";
            //根据字符串，取得指定类型
            Type pageType = Type.GetType(fullName);
            if (pageType != null)
            {
                //数据表
                if (PAGE_REFUND == null)
                {
                    //反射调用该类无参的构造函数。
                    object myType = pageType.Assembly.CreateInstance(fullName);
                    PAGE_REFUND = myType as Page_Refund;
                    PAGE_REFUND.ParentWindow = this;
                }
                //获取class对象
                frame_page_refund.Content = PAGE_REFUND;
            }

        }

        #endregion

        #region 商品管理

        /// <summary>
        /// 商品管理
        /// </summary>

        private Page_Manage_Goods PAGE_MANAGE_GOODS;
        /// <summary>
        /// Builds or reuses the goods-management page, using the same steps as NavigateBackOrder.
        /// </summary>
        private void frame_goods_manage_Loaded(object sender, RoutedEventArgs e)
        {
            NavigateGoodsManage();
        }

        private void NavigateGoodsManage()
        {
            string fullName = "CaldeLix.page.Page_Manage_Goods";
            //根据字符串，取得指定类型
            Type pageType = Type.GetType(fullName);
            if (pageType != null)
            {
                //数据表
                if (PAGE_MANAGE_GOODS == null)
                {
                    //反射调用该类无参的构造函数。
                    object myType = pageType.Assembly.CreateInstance(fullName);
                    PAGE_MANAGE_GOODS = myType as Page_Manage_Goods;
                    PAGE_MANAGE_GOODS.ParentWindow = this;
                }
                //获取class对象
                frame_page_manage_goods.Content = PAGE_MANAGE_GOODS;
            }

        }
        #endregion

        #region 管理

        /// <summary>
        /// 管理
        /// </summary>

        private Page_Manage_Goods PAGE_MANAGE;
        private void frame_page_manage_Loaded(object sender, RoutedEventArgs e)
        {
            NavigateManage();
        }

        private void NavigateManage()
        {
        }

        #endregion

        #region 商品管理

        /// <summary>
        /// 商品管理
        /// </summary>

        private Page_Goods PAGE_GOODS;
        /// <summary>
        /// Loads Page_Goods into its frame through NavigateGoods, creating it once.
        /// </summary>
        private void frame_page_goods_Loaded(object sender, RoutedEventArgs e)
        {
            NavigateGoods();
        }

        private void NavigateGoods()
        {
            string fullName = "CaldeLix.page.Page_Goods";
            //根据字符串，取得指定类型
            Type pageType = Type.GetType(fullName);
            if (pageType != null)
            {
                //数据表
                if (PAGE_GOODS == null)
                {
                    //反射调用该类无参的构造函数。
                    object myType = pageType.Assembly.CreateInstance(fullName);
                    PAGE_GOODS = myType as Page_Goods;
                    PAGE_GOODS.ParentWindow = this;
                }
                //获取class对象
                frame_page_goods.Content = PAGE_GOODS;
            }

        }
        #endregion

        #region 小票类型管理
        private Page_Print PAGE_PRINT;
        /// <summary>
        /// Loads the print page into its frame, creating the instance on first use.
        /// </summary>
        private void frame_page_print_Loaded(object sender, RoutedEventArgs e)
        {
            NavigatePrint();
        }

        private void NavigatePrint()
        {
            string fullName = "CaldeLix.page.Page_Print";
            //根据字符串，取得指定类型
            Type pageType = Type.GetType(fullName);
            if (pageType != null)
            {
                //数据表
                if (PAGE_PRINT == null)
                {
                    //反射调用该类无参的构造函数。
                    object myType = pageType.Assembly.CreateInstance(fullName);
                    PAGE_PRINT = myType as Page_Print;
                    PAGE_PRINT.ParentWindow = this;
                }
                //获取class对象
                frame_page_print.Content = PAGE_PRINT;
            }

        }

        #endregion

        private void ClickQRCode(object sender, RoutedEventArgs e)
        {
            // Opens as a modal window owned by this one, blocking it until the dialog closes.
            new WApp_QRcode() { Owner = this }.ShowDialog();
        }


        #region setting
        private Page_Setting PAGE_SETTING;
        /// <summary>
        /// Loads the setting page into its frame, creating it on first use.
        /// </summary>
        private void frame_page_setting_Loaded(object sender, RoutedEventArgs e)
        {
            NavigateSetting();
        }

        private void NavigateSetting()
        {
            string fullName = "CaldeLix.page.Page_Setting";
            //根据字符串，取得指定类型
            Type pageType = Type.GetType(fullName);
            if (pageType != null)
            {
                //数据表
                if (PAGE_SETTING == null)
                {
                    //反射调用该类无参的构造函数。
                    object myType = pageType.Assembly.CreateInstance(fullName);
                    PAGE_SETTING = myType as Page_Setting;
                    PAGE_SETTING.ParentWindow = this;
                }
                //获取class对象
                frame_page_setting.Content = PAGE_SETTING;
            }

        }

        #endregion

        #region count


        private Page_Count PAGE_Count;
        /// <summary>
        /// Loads the count page into its frame. The tab showing it is hidden by DoPermission
        /// without permission "059".
        /// </summary>
        private void frame_page_count_Loaded(object sender, RoutedEventArgs e)
        {
            NavigateCount();
        }

        private void NavigateCount()
        {
            string fullName = "CaldeLix.page.Page_Count";
            //根据字符串，取得指定类型
            Type pageType = Type.GetType(fullName);
            if (pageType != null)
            {
                //数据表
                if (PAGE_Count == null)
                {
                    //反射调用该类无参的构造函数。
                    object myType = pageType.Assembly.CreateInstance(fullName);
                    PAGE_Count = myType as Page_Count;
                    PAGE_Count.ParentWindow = this;
                }
                //获取class对象
                frame_page_count.Content = PAGE_Count;
            }

        }
        #endregion






        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            // Shares the Escape path: close, with the exit confirmation.
            DoEsc();
        }





        /// <summary>
        /// Set just before closing on logout, so Window_LikeMain_Closing skips the exit prompt.
        /// </summary>
        bool isLogout = false;
        private void btn_logout_Click(object sender, RoutedEventArgs e)
        {
            

            if (new ConfirmDialogWindow("确定注销吗？") { Owner = this }.ShowDialog() != true)
            {
                
            }
            else  {

                isLogout = true;

                // The login window is opened before this window closes.
                Window_Login wlogin = new Window_Login();
                wlogin.Show();

                this.Close();
            }
        }






        #region  入库操作

        #region 采购入库

        private Page_Stock_Main PAGE_STOCK_MAIN;
        /// <summary>
        /// Loads the stock page into frame_add_goods, the same frame IsJinHuoFocused and
        /// JinHuoFocus use.
        /// </summary>
        private void frame_add_goods_Loaded(object sender, RoutedEventArgs e)
        {
            NavigateStockMain();
        }

        private void NavigateStockMain()
        {
                string fullName = "CaldeLix.page.Page_Stock_Main";
                //根据字符串，取得指定类型
                Type pageType = Type.GetType(fullName);
                if (pageType != null)
                {
                    //数据表
                    if (PAGE_STOCK_MAIN == null)
                    {
                        //反射调用该类无参的构造函数。
                        object myType = pageType.Assembly.CreateInstance(fullName);
                        PAGE_STOCK_MAIN = myType as Page_Stock_Main;
                        PAGE_STOCK_MAIN.ParentWindow = this;
                    }
                    //获取class对象
                    frame_add_goods.Content = PAGE_STOCK_MAIN;
                }

        }

        #endregion


        #endregion

        //dialog显示时候，遮住背景图层的操作

        public void ShowDarkBg(Boolean isShow)
        {
            // Shows or hides the dark overlay that covers the window behind a dialog.
            if (isShow == true)
            {
                backgroundColor.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                backgroundColor.Visibility = System.Windows.Visibility.Collapsed;
            }
        }



        public Boolean ShowConfirmDialog(String msg)
        {
            // Uses true for the yesNO flag passed to ConfirmDialogWindow.
            return ShowConfirmDialog(msg, true);
        }
        public Boolean ShowConfirmDialog(String msg,bool yesNO)
        {
            // The overlay stays visible for as long as the modal dialog blocks, then is hidden
            // before the result is returned.
            ShowDarkBg(true);
            Boolean isOK = (Boolean)new ConfirmDialogWindow(msg,yesNO) { Owner = this }.ShowDialog();
            ShowDarkBg(false);
            return isOK;
        }
        #region 添加商品-采购入库

        public Boolean IsJinHuoFocused()
        {
            // IsFocused is true only when the frame itself holds focus, not when a control inside
            // it does.
            return this.frame_add_goods.IsFocused;
        }

        public void JinHuoFocus()
        {
            this.frame_add_goods.Focus();

        }
        #endregion
    }
}
