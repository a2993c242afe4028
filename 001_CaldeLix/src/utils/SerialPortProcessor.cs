/*
 * Wraps a SerialPort. The constructor sets the port name and baud rate and subscribes the receive
 * handler, and Open and Close pass straight through. Each DataReceived event reads whatever bytes
 * are waiting and hands them to the callback as one array.
 */
using System.IO.Ports;

namespace CaldeLix.utils
{
    /// <summary>
    /// 打开串口（电子秤等），把收到的数据原样交给 dataReceivedProc（在串口的接收线程上调用）。
    /// </summary>
    public class SerialPortProcessor
    {
        public delegate void DataReceivedProc(byte[] data);

        private SerialPort serialPort;
        private DataReceivedProc dataReceivedProc;

        public SerialPortProcessor(string portName, int baudRate, DataReceivedProc dataReceivedProc)
        {
            this.serialPort = new SerialPort(portName, baudRate);
            this.dataReceivedProc = dataReceivedProc;
            this.serialPort.DataReceived += SerialPort_DataReceived;
        }

        public void Open()
        {
            serialPort.Open();
        }

        public void Close()
        {
            serialPort.Close();
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // One event can carry part of a message, so the callback must put frames together
            // itself. Read can return fewer bytes than were counted, so the array is trimmed to
            // the real count.
            byte[] data = new byte[serialPort.BytesToRead];
            int count = serialPort.Read(data, 0, data.Length);
            if (count < data.Length)
            {
                System.Array.Resize(ref data, count);
            }
            dataReceivedProc(data);
        }
    }
}
