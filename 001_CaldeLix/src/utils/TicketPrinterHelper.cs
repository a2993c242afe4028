using System;
using System.IO.Ports;

namespace CaldeLix.utils
{
    /// <summary>
    /// 小票打印机的连接方式和串口输出。
    /// </summary>
    public class TicketPrinterHelper
    {
        /// <summary>
        /// The connection stored under KEY_TICKET_TYPE, as the TicketType name or its number.
        /// Unset or unknown text means the system driver (Usb).
        /// </summary>
        public static TicketType IsComTicketPrinter()
        {
            TicketType ticketType;
            if (Enum.TryParse(Utils.GetLocalVal(Utils.SET_KEY_TICKET_TYPE), true, out ticketType))
            {
                return ticketType;
            }
            return TicketType.Usb;
        }

        /// <summary>
        /// Writes data to the serial port (8N1) and closes it. Throws when the port cannot be
        /// opened.
        /// </summary>
        public static void Display(string port, int baudRate, byte[] data)
        {
            using (SerialPort serialPort = new SerialPort(port, baudRate))
            {
                serialPort.Open();
                serialPort.Write(data, 0, data.Length);
            }
        }
    }
}
