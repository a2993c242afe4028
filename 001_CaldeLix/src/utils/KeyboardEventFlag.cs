/*
 * Win32 key-down message ids. WM_SYSKEYDOWN arrives with Alt held or for F10.
 */
namespace CaldeLix.utils
{
    /// <summary>
    /// 键盘消息（Win32 WM_*）
    /// </summary>
    public static class KeyboardEventFlag
    {
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_SYSKEYDOWN = 0x0104;
    }
}
