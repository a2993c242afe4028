/*
 * Opens a parallel port for exclusive writing through CreateFile and writes raw bytes through a
 * FileStream over that handle. Open must succeed before Write or Close, since both use the stream
 * that Open creates.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CaldeLix.utils
{
    /// <summary>
    /// 并口（LPT1 等）输出：用 kernel32 CreateFile 打开端口，写入原始字节。
    /// </summary>
    public class LptControl
    {
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint OPEN_EXISTING = 3;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        private string port;
        private FileStream stream;

        public LptControl(string port)
        {
            this.port = port;
        }

        /// <summary>
        /// False when the port cannot be opened (no such port, or in use).
        /// </summary>
        public bool Open()
        {
            // Share mode 0 requests exclusive access, so a port held by another program fails
            // here. OPEN_EXISTING never creates anything, so a port name that does not exist fails
            // instead of making a file.
            SafeFileHandle handle = CreateFile(port, GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                return false;
            }
            stream = new FileStream(handle, FileAccess.Write);
            return true;
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            // Flush sends the buffered bytes to the port at once instead of waiting for Close.
            stream.Flush();
        }

        public void Close()
        {
            stream.Close();
        }
    }
}
