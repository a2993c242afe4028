/*
 * Lists Win32 virtual-key codes for key handling and releases a hook handle kept in hHook through
 * UnhookWindowsHookEx. UnHook frees the handle and clears the field, so a second call does
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace CaldeLix.utils
{
    /// <summary>
    /// 虚拟键码（Win32 VK）及释放键盘钩子的 UnHook。
    /// </summary>
    public class KeyboardHook
    {
        public const int VK_ENTER = 0x0D;
        public const int VK_SHIFT = 0x10;
        public const int VK_ESCAPE = 0x1B;
        public const int VK_LEFT = 0x25;
        public const int VK_UP = 0x26;
        public const int VK_RIGHT = 0x27;
        public const int VK_DOWN = 0x28;
        public const int VK_INSET = 0x2D;
        public const int VK_DELETE = 0x2E;
        /// <summary>
        /// VK_0 to VK_9 equal the ASCII codes of '0' to '9', so subtracting VK_0 gives the digit,
        /// e.g. 0x35 - 0x30 = 5. The keypad digits VK_NUMPAD0 to VK_NUMPAD9 start at 0x60 instead
        /// and need VK_NUMPAD0 subtracted.
        /// </summary>
        public const int VK_0 = 0x30;
        public const int VK_1 = 0x31;
        public const int VK_2 = 0x32;
        public const int VK_3 = 0x33;
        public const int VK_4 = 0x34;
        public const int VK_5 = 0x35;
        public const int VK_6 = 0x36;
        public const int VK_7 = 0x37;
        public const int VK_8 = 0x38;
        public const int VK_9 = 0x39;
        /// <summary>
        /// Letter keys use the upper-case ASCII code, whatever the Shift or Caps Lock state: 0x4C
        /// is 'L' and 0x50 is 'P'.
        /// </summary>
        public const int VK_L = 0x4C;
        public const int VK_P = 0x50;
        public const int VK_NUMPAD0 = 0x60;
        public const int VK_NUMPAD1 = 0x61;
        public const int VK_NUMPAD2 = 0x62;
        public const int VK_NUMPAD3 = 0x63;
        public const int VK_NUMPAD4 = 0x64;
        public const int VK_NUMPAD5 = 0x65;
        public const int VK_NUMPAD6 = 0x66;
        public const int VK_NUMPAD7 = 0x67;
        public const int VK_NUMPAD8 = 0x68;
        public const int VK_NUMPAD9 = 0x69;
        public const int VK_MULTIPLY = 0x6A;
        public const int VK_ADD = 0x6B;
        public const int VK_SUBTRACT = 0x6D;
        /// <summary>
        /// This is the keypad decimal point, which has a different code from the period key on the
        /// main row.
        /// </summary>
        public const int VK_DECIMAL = 0x6E;
        public const int VK_F3 = 0x72;
        public const int VK_F4 = 0x73;
        public const int VK_F5 = 0x74;
        public const int VK_F6 = 0x75;
        public const int VK_F7 = 0x76;
        public const int VK_F8 = 0x77;
        public const int VK_F9 = 0x78;
        public const int VK_F10 = 0x79;
        public const int VK_F11 = 0x7A;
        public const int VK_F12 = 0x7B;

        private IntPtr hHook = IntPtr.Zero;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        public void UnHook()
        {
            // Zero means no hook is held. The field is cleared whatever UnhookWindowsHookEx
            // returns, so a repeated UnHook never passes the same handle to Windows again.
            if (hHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hHook);
                hHook = IntPtr.Zero;
            }
        }
    }
}
