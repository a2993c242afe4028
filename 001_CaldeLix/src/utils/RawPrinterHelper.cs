/*
 * Sends a byte array to a named Windows printer as one RAW print job through the spooler. The
 * steps are: open the printer, start a document and a page, write, then end the page and the
 * document and close the printer. Each end call runs only when its start succeeded, so a failure
 * at any step still releases what was opened, and the caller sees only the false result.
 */
using System;
using System.Runtime.InteropServices;

namespace CaldeLix.utils
{
    /// <summary>
    /// 不经过驱动排版，把原始字节（ESC/POS）作为一个打印作业送到 Windows 打印机（winspool.drv）。
    /// </summary>
    public class RawPrinterHelper
    {
        /// <summary>
        /// Mirrors DOC_INFO_1W. It is a class rather than a struct, so it is passed by reference as
        /// the pointer StartDocPrinter expects. The fields must stay in the order name, output
        /// file, data type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DOCINFOW
        {
            [MarshalAs(UnmanagedType.LPWStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPWStr)] public string pOutputFile;
            [MarshalAs(UnmanagedType.LPWStr)] public string pDataType;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool OpenPrinter(string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFOW di);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// True when every byte was written to the print queue.
        /// </summary>
        public static bool SendBytesToPrinter(string printerName, byte[] bytes)
        {
            bool success = false;
            IntPtr hPrinter;
            DOCINFOW di = new DOCINFOW();
            di.pDocName = "CaldeLix Ticket";
            // The RAW data type makes the spooler pass the bytes on unchanged. pOutputFile stays
            // null, so the job goes to the printer's port rather than to a file.
            di.pDataType = "RAW";

            // Normalize puts the name into Unicode form C before the printer is looked up by name.
            if (OpenPrinter(printerName.Normalize(), out hPrinter, IntPtr.Zero))
            {
                if (StartDocPrinter(hPrinter, 1, di))
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        int written;
                        // A partial write counts as failure, e.g. 200 bytes written out of 256
                        // gives false even when WritePrinter returns true.
                        success = WritePrinter(hPrinter, bytes, bytes.Length, out written) && written == bytes.Length;
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                ClosePrinter(hPrinter);
            }
            return success;
        }
    }
}
