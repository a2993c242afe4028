/*
 * The field order and ushort widths must match Win32 SYSTEMTIME exactly. The month runs from 1 to
 * 12, and SetLocalTime ignores wDayOfWeek.
 */
using System.Runtime.InteropServices;

namespace CaldeLix.utils
{
    /// <summary>
    /// Win32 SYSTEMTIME，供 SetLocalTime 使用
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemTime
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
}
