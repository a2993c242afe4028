/*
 * Drives the login sequence by swapping page instances inside frame_page. Every page gets this
 * window as ParentWindow and _Page_Finish_Proc as its pageFinishProc. When a page finishes it
 * passes back its PAGE_ID, and the switch there picks the next Step method. The run starts at
 * Loaded with the loading page, branches to shop setup or password login depending on two stored
 * values, and passes the phone and password to the sync page. It ends by opening the main window
 * and closing this one. Pages are created once through reflection and reused on later visits. The
 * title-bar handlers add dragging, double-click maximize and custom window buttons.
 */
using CaldeLix.model;
using CaldeLix.ui;
using CaldeLix.utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

namespace CaldeLix
{
    /// <summary>
    /// Window_Login.xaml 的交互逻辑
    /// </summary>
    public partial class Window_Login : Window
    {
        /// <summary>
        /// Click counter for TitleBar_MouseDown. It is reset to 0 when a double click is matched or
        /// when a 300 ms timer runs out.
        /// </summary>
        int i;
        //设置业务页面
        private Page_InitShop PAGE_INIT_SHOP;
        private Page_MobileConfirm PAGE_MOBILE_CONFIRM;
        private Page_SetPassword PAGE_SET_PASSWORD;
        private Page_Loading PAGE_LOADING;
        private Page_Password_Login PAGE_PASSWORD_LOGIN;
        private Page_Sync PAGE_SYNC;

        /// <summary>
        /// Delegate type that wraps ShowMainFunc so it can be handed to Dispatcher.Invoke.
        /// </summary>
        public delegate void DelShowMainFunc();


        public Window_Login()
        {
            InitializeComponent();

            // Nothing navigates until Loaded fires, which starts the page sequence through
            // StepNormalInit.
            Loaded += Window_Login_Loaded;
            StateChanged += Window_Login_StateChanged;
        }

        public void Window_Login_StateChanged(object sender, EventArgs e)
        {
            // Swaps titleMax's glyph on every state change, whether the change came from btn_max,
            // the title-bar double click or the system.
            if (WindowState == WindowState.Maximized)
            {
                titleMax.FIcon = "\uE632";
            }
            else
            {
                titleMax.FIcon = "\uE633";
            }
        }
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left mouse button is down, so
            // this check has to stay in front of it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each press increments i and starts its own 300 ms timer, which sets i back to 0 when
            // it ticks. Trace: the first press makes i 1 (odd, nothing happens). A second press
            // within 300 ms makes i 2, which is even, so the state toggles and i resets. If the
            // timer ticks first, i is 0 again and the next press counts as a first press.
            i++;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, (300));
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
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                }
            }
        }      
        private void btn_min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }      
        private void btn_max_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
            }
            else
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Closes straight away, without the confirmation that ClickCancel asks for.
            this.Close();
        }
        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            ConfirmDialogWindow w = new ConfirmDialogWindow("确定退出吗");
            w.Owner = this;
            bool? result = w.ShowDialog();
            // ShowDialog returns null if the dialog closes without a DialogResult. That case
            // matches neither branch, so, like false, it leaves this window open.
            if (result == false)
            {
                return;
            }
            else if (result == true)
            {
                Close();
            }
        }

        /// <summary>
        /// 窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        /// <summary>
        /// Given the id of the page that just finished, navigates to the next page. PID_INIT_SHOP
        /// and PID_RELOGIN both lead to mobile confirmation, and ids not listed do nothing. The
        /// return value is always 0.
        /// </summary>
        public int _Page_Finish_Proc(Consts.PAGE_ID pid)
        {
            switch (pid)
            {
                case Consts.PAGE_ID.PID_LOADING:
                    StepInitCheck();
                    break;
                case Consts.PAGE_ID.PID_INIT_SHOP:
                case Consts.PAGE_ID.PID_RELOGIN:
                    StepMobileConfirm();
                    break;
                case Consts.PAGE_ID.PID_MOBILE_CONFIRM:
                    // The confirmed phone number is saved under PHONE_NUM before the password page
                    // is shown.
                    Utils.SetTmpVal("PHONE_NUM", PAGE_MOBILE_CONFIRM.phoneNum);
                    (this.DataContext as MainViewModel).ShowInformation("验证成功");
                    StepSetPassword();
                    break;
                case Consts.PAGE_ID.PID_PASSWORD_SETTING://密码设置完成，发起数据初始同步
                    // frontWin is 0 after setting a password and 1 after a password login.
                    // Page_Sync receives it along with the phone and password from whichever page
                    // finished.
                    StepShowSync(0, PAGE_SET_PASSWORD.phoneNum, PAGE_SET_PASSWORD.password);
                    break;
                case Consts.PAGE_ID.PID_PASSWORD_LOGIN:
                    StepShowSync(1, PAGE_PASSWORD_LOGIN.phoneNum, PAGE_PASSWORD_LOGIN.password);
                    break;
                case Consts.PAGE_ID.PID_SYNC:
                    StepShowMain();
                    break;
                case Consts.PAGE_ID.PID_PASSWORD_LOGIN_RETRY:
                    StepPasswordLogin();
                    break;
                case Consts.PAGE_ID.PID_SET_PASSWORD_RETRY:
                    StepSetPassword();
                    break;
                default:
                    break;
            }
            return 0;
        }
        private void StepInitCheck()
        {
            string shopid = Utils.GetLocalVal("SHOP_ID");
            string tablet = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            // Password login is offered only when both SHOP_ID and TABLET_SERIALN_NUMBER are
            // non-empty. If either is missing or empty, the shop-initialization page comes first.
            if (string.IsNullOrEmpty(shopid) || string.IsNullOrEmpty(tablet))
            {
                StepInitShop();
            }
            else
            {
                StepPasswordLogin();
            }
        }
        private void Window_Login_Loaded(object sender, RoutedEventArgs e)
        {
            StepNormalInit();
        }

        private void StepNormalInit()
        {
            version.Text = Utils.GetEdition();
            NavigateLoading();
        }

        private void NavigateInitShop()
        {
            string UCString = "CaldeLix." + "Page_InitShop";
            // Type.GetType with a bare name searches only this assembly and mscorlib, so the page
            // class must stay in namespace CaldeLix in this assembly. If the type is not found,
            // nothing navigates and the current page stays. CreateInstance needs a public
            // parameterless constructor.
            Type ucNameType = Type.GetType(UCString);
            if (ucNameType != null)
            {
                // Each page is created on its first visit and reused afterwards, so returning to
                // it, for example through a retry id, shows the same instance with its state
                // intact.
                if (null == PAGE_INIT_SHOP)
                {
                    object UCObj = ucNameType.Assembly.CreateInstance(UCString);
                    PAGE_INIT_SHOP = UCObj as Page_InitShop;
                    PAGE_INIT_SHOP.ParentWindow = this;
                    PAGE_INIT_SHOP.pageFinishProc = _Page_Finish_Proc;
                }
                this.frame_page.Content = PAGE_INIT_SHOP;
                // Each Navigate method sizes the frame for its own page: always 400 wide, with a
                // height of 260 here and 340 or 380 for the others.
                this.frame_page.Width = 400;
                this.frame_page.Height = 260;
            }
        }
        private void NavigateMobileConfirm()
        {
            string UCString = "CaldeLix." + "Page_MobileConfirm";
            Type ucNameType = Type.GetType(UCString);
            if (ucNameType != null)
            {
                if (null == PAGE_MOBILE_CONFIRM)
                {
                    object UCObj = ucNameType.Assembly.CreateInstance(UCString);
                    PAGE_MOBILE_CONFIRM = UCObj as Page_MobileConfirm;
                    PAGE_MOBILE_CONFIRM.ParentWindow = this;
                    PAGE_MOBILE_CONFIRM.pageFinishProc = _Page_Finish_Proc;
                }
                this.frame_page.Content = PAGE_MOBILE_CONFIRM;
                this.frame_page.Width = 400;
                this.frame_page.Height = 380;
            }
        }
        private void NavigateSetPassword()
        {
            string UCString = "CaldeLix." + "Page_SetPassword";
            Type ucNameType = Type.GetType(UCString);
            if (ucNameType != null)
            {
                if (null == PAGE_SET_PASSWORD)
                {
                    object UCObj = ucNameType.Assembly.CreateInstance(UCString);
                    PAGE_SET_PASSWORD = UCObj as Page_SetPassword;
                    PAGE_SET_PASSWORD.ParentWindow = this;
                    PAGE_SET_PASSWORD.pageFinishProc = _Page_Finish_Proc;
                }
                this.frame_page.Content = PAGE_SET_PASSWORD;
                this.frame_page.Width = 400;
                this.frame_page.Height = 340;
            }
        }
        private void NavigateLoading()
        {
            string UCString = "CaldeLix." + "Page_Loading";
            Type ucNameType = Type.GetType(UCString);
            if (ucNameType != null)
            {
                if (null == PAGE_LOADING)
                {
                    object UCObj = ucNameType.Assembly.CreateInstance(UCString);
                    PAGE_LOADING = UCObj as Page_Loading;
                    PAGE_LOADING.ParentWindow = this;
                    PAGE_LOADING.pageFinishProc = _Page_Finish_Proc;
                }
                this.frame_page.Content = PAGE_LOADING;
                this.frame_page.Width = 400;
                this.frame_page.Height = 340;
            }
        }
        private void NavigatePasswordLogin()
        {
            string UCString = "CaldeLix." + "Page_Password_Login";
            Type ucNameType = Type.GetType(UCString);
            if (ucNameType != null)
            {
                if (null == PAGE_PASSWORD_LOGIN)
                {
                    object UCObj = ucNameType.Assembly.CreateInstance(UCString);
                    PAGE_PASSWORD_LOGIN = UCObj as Page_Password_Login;
                    PAGE_PASSWORD_LOGIN.ParentWindow = this;
                    PAGE_PASSWORD_LOGIN.pageFinishProc = _Page_Finish_Proc;
                }
                frame_page.Content = PAGE_PASSWORD_LOGIN;
                frame_page.Width = 400;
                frame_page.Height = 380;
            }
        }
        private void NavigateSync(int frontWin, string phoneNum, string password)
        {
            string UCString = "CaldeLix." + "Page_Sync";
            Type ucNameType = Type.GetType(UCString);
            if (ucNameType != null)
            {
                if (null == PAGE_SYNC)
                {
                    object UCObj = ucNameType.Assembly.CreateInstance(UCString);
                    PAGE_SYNC = UCObj as Page_Sync;
                    PAGE_SYNC.ParentWindow = this;
                    PAGE_SYNC.pageFinishProc = _Page_Finish_Proc;
                }
                // These three are assigned on every visit, not only when the page is created, so a
                // reused Page_Sync always holds the values from the latest finished page.
                PAGE_SYNC.frontWin = frontWin;
                PAGE_SYNC.phoneNum = phoneNum;
                PAGE_SYNC.password = password;
                frame_page.Content = PAGE_SYNC;
                frame_page.Width = 400;
                frame_page.Height = 380;
            }
        }

        /// <summary>
        /// Each Step method only forwards to its Navigate method; _Page_Finish_Proc and
        /// StepInitCheck call the Step names.
        /// </summary>
        private void StepPasswordLogin()
        {
            NavigatePasswordLogin();
        }
        private void StepInitShop()
        {
            NavigateInitShop();
        }
        private void StepMobileConfirm()
        {
            NavigateMobileConfirm();
        }
        private void StepSetPassword()
        {
            NavigateSetPassword();
        }
        private void StepShowSync(int frontWin, string phoneNum, string password)
        {
            NavigateSync(frontWin, phoneNum, password);
        }
        private void StepShowMain()
        {
            ShowMain();
        }
        /// <summary>
        /// 弹出提示
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="level">0:Information 1:Warning 2:Error</param>
        public void ShowMessage(string msg, int level)
        {
            // Levels outside 0 to 2 fall back to an information message. DataContext must be a
            // MainViewModel, or the as-cast yields null and the call throws.
            switch (level)
            {
                case 0:
                    (this.DataContext as MainViewModel).ShowInformation(msg);
                    break;
                case 1:
                    (this.DataContext as MainViewModel).ShowWarning(msg);
                    break;
                case 2:
                    (this.DataContext as MainViewModel).ShowError(msg);
                    break;
                default:
                    (this.DataContext as MainViewModel).ShowInformation(msg);
                    break;
            }
        }

        private void ShowMain()
        {
            // The task hops to a thread-pool thread only to marshal back to the UI thread. While
            // the UI thread is still inside the page's finish callback, the invoked ShowMainFunc
            // cannot run, so this window is not closed from within that callback chain.
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
            {
                ShowMainTask();
            });
            task.Start();
        }

        private void ShowMainTask()
        {
            // Invoke blocks the worker thread until ShowMainFunc has finished on the UI thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelShowMainFunc(ShowMainFunc));
        }

        //弹出主页面
        public void ShowMainFunc()
        {
            Window_LikeMain showMainWindow = new Window_LikeMain();
            // The main window is shown before this one closes, so at least one window stays open
            // throughout. Under WPF's default OnLastWindowClose mode, closing this window first
            // could end the application.
            showMainWindow.Show();
            this.Close();
        }
    }
}
