using System;
using System.Windows;
using System.Windows.Input;
using CaldeLix.model;

namespace CaldeLix.page
{
    /// <summary>
    /// Window_Print.xaml 的交互逻辑
    /// 标签打印窗口：显示与【小票】tab 相同的 Page_Print，并作为打印进度框的 Owner 显示打印结果。
    /// Owner 必须是 Window_LikeMain（调用方在 ShowDialog 前设置）。
    /// </summary>
    public partial class Window_Print : Window
    {
        private Window_LikeMain mParentWin;
        private Page_Print mPage;
        private Window_LikeMain.KeyHookProc mParentKeyHookProc;

        public Window_Print()
        {
            InitializeComponent();
            Loaded += Window_Print_Loaded;
            Closed += Window_Print_Closed;
        }

        private void Window_Print_Loaded(object sender, RoutedEventArgs e)
        {
            mParentWin = (Window_LikeMain)Owner;
            // Page_Print takes the main window's key hook when it loads. The hook of the page
            // that opened this window is given back on close.
            mParentKeyHookProc = mParentWin.keyHookProc;
            mPage = new Page_Print();
            mPage.ParentWindow = mParentWin;
            frame_page_print.Content = mPage;
        }

        private void Window_Print_Closed(object sender, EventArgs e)
        {
            if (mParentWin != null)
            {
                mParentWin.keyHookProc = mParentKeyHookProc;
            }
        }

        /// <summary>
        /// level 0 = information, 1 = success, 2 = error (same as Window_LikeMain.ShowMessage).
        /// </summary>
        public void ShowMessage(string msg, int level)
        {
            BaseModel.ShowMessage((BaseModel)DataContext, msg, level);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc closes this window. The page's own Esc would close the main window.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            // Enter ends a scan on its key-up; like the main window's hook, the key-down is
            // consumed so that it does not click the focused button.
            else if (e.Key == Key.Enter)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The main window's hook does not see this window's keys, so they go to the page as
        /// key-ups, the way the hook passes scanner digits.
        /// </summary>
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (mPage == null || e.Key == Key.Escape)
            {
                return;
            }
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (mPage.KeyHookProcFunc(KeyInterop.VirtualKeyFromKey(key), Page_Print.WM_KEYUP) != -1)
            {
                e.Handled = true;
            }
        }
    }
}
