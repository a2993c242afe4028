/*
 * Win32 virtual-key codes checked by the key interception, e.g. VK_ENTER 0x0D. Windows fixes these
 * values, so they must not be renumbered.
 */
namespace CaldeLix.utils
{
    /// <summary>
    /// 按键拦截用的虚拟键码（Win32 VK）
    /// </summary>
    public static class KeyIntercept
    {
        public const int VK_BACK = 0x08;
        public const int VK_ENTER = 0x0D;
        public const int VK_ESC = 0x1B;
        public const int VK_SPACE = 0x20;
        public const int VK_HOME = 0x24;
        public const int VK_LEFT = 0x25;
        public const int VK_UP = 0x26;
        public const int VK_RIGHT = 0x27;
        public const int VK_DOWN = 0x28;
        public const int VK_DELETE = 0x2E;
        public const int VK_MULTIPLY = 0x6A;
        public const int VK_ADD = 0x6B;
        /// <summary>
        /// 0x6D is the numeric-keypad minus key, not the minus on the main row.
        /// </summary>
        public const int VK_SUBSTRACT = 0x6D;
        public const int VK_LSHIFT = 0xA0;
        public const int VK_LCONTROL = 0xA2;
    }
}
