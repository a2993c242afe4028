/*
 * Removes the minimize and maximize buttons from a WPF window's title bar by clearing
 * WS_MINIMIZEBOX and WS_MAXIMIZEBOX in its Win32 window style, using user32's GetWindowLong and
 * SetWindowLong.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace CaldeLix
{
    internal static class WindowExtensions
    {
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000; // 窗口标题栏上的最大化按钮
        private const int WS_MINIMIZEBOX = 0x20000; // 窗口标题栏上的最小化按钮

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        internal static void HideMinimizeAndMaximizeButtons(this Window window)
        {
            // Handle is IntPtr.Zero until the Win32 window exists, so call this from
            // SourceInitialized or later.
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            int currentStyle = GetWindowLong(hwnd, WindowExtensions.GWL_STYLE);

            SetWindowLong(hwnd, WindowExtensions.GWL_STYLE, (currentStyle & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX));
        }
    }
}
