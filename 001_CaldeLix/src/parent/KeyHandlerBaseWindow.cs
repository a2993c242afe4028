using System;
using System.Windows;
using System.Windows.Interop;

namespace CaldeLix.parent
{
    /// <summary>
    /// Base for dialogs that handle keys through a KeyHookProc, like the pages of the main window.
    /// While the dialog is open it takes the main window's keyHookProc slot, and gives the previous
    /// one back when it closes. Key messages of the dialog's own window go to keyHookProc the way
    /// Window_LikeMain.HwndHook sends them: Enter, Backspace, the arrows, the numpad operators and
    /// F1 to F12 on key-down, every other key (and Up/Down) on key-up. Nothing is marked handled,
    /// so the dialog's controls still get every key.
    /// </summary>
    public abstract class KeyHandlerBaseWindow : Window
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;

        /// <summary>
        /// Set by the subclass in its constructor.
        /// </summary>
        public Window_LikeMain.KeyHookProc keyHookProc;

        private Window_LikeMain mainWindow;
        private Window_LikeMain.KeyHookProc mainKeyHookProc;

        /// <summary>
        /// Owner must be set before Show/ShowDialog for the main window's slot to be taken.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(HwndHook);

            mainWindow = Owner as Window_LikeMain;
            if (mainWindow != null)
            {
                mainKeyHookProc = mainWindow.keyHookProc;
                mainWindow.keyHookProc = keyHookProc;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            if (mainWindow != null)
            {
                mainWindow.keyHookProc = mainKeyHookProc;
            }
            base.OnClosed(e);
        }

        private IntPtr HwndHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (keyHookProc == null || (msg != WM_KEYDOWN && msg != WM_SYSKEYDOWN && msg != WM_KEYUP && msg != WM_SYSKEYUP))
            {
                return IntPtr.Zero;
            }
            int vKey = wParam.ToInt32();
            bool isDownKey = vKey == 8 || vKey == 13 || (vKey >= 37 && vKey <= 40) || (vKey >= 107 && vKey <= 110) || (vKey >= 112 && vKey <= 123);
            if ((msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN) && isDownKey)
            {
                keyHookProc.Invoke(vKey, WM_KEYDOWN);
            }
            else if ((msg == WM_KEYUP || msg == WM_SYSKEYUP) && (!isDownKey || vKey == 38 || vKey == 40))
            {
                keyHookProc.Invoke(vKey, WM_KEYUP);
            }
            return IntPtr.Zero;
        }
    }
}
