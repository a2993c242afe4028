using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace CaldeLix.utils
{
    /// <summary>
    /// 客显的指示灯（ESC s n 的 n，以 ASCII 数字发送：2 为“总计”）
    /// </summary>
    public enum PoleDisplayType
    {
        Total = 2
    }

    /// <summary>
    /// 客显（顾客显示屏）：向 KEY_GUEST_DISPLAY_COM_PORT 的串口发送金额。
    /// </summary>
    public class PoleDisplayer
    {
        private const int BAUD_RATE = 2400;

        /// <summary>
        /// Sends ESC s n (the lamp for type) and ESC Q A value CR (the number shown). Does nothing
        /// without a configured port; a display that cannot be reached is only logged, so the sale
        /// goes on.
        /// </summary>
        public static void Display(double value, PoleDisplayType type)
        {
            string port = Utils.GetLocalVal(Utils.SET_KEY_GUEST_DISPLAY_COM_PORT);
            if (string.IsNullOrEmpty(port))
            {
                return;
            }
            List<byte> cmd = new List<byte> { 0x1B, 0x73, (byte)('0' + (int)type), 0x1B, 0x51, 0x41 };
            cmd.AddRange(Encoding.ASCII.GetBytes(value.ToString("0.00", CultureInfo.InvariantCulture)));
            cmd.Add(0x0D);
            try
            {
                TicketPrinterHelper.Display(port, BAUD_RATE, cmd.ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("客显输出失败: " + e.Message);
            }
        }
    }
}
