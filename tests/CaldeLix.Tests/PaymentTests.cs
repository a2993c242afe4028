using System;
using System.Linq;
using System.Text;
using CaldeLix.printer;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// Receipt and drawer below the pay window. (The receipt as a whole,
    /// EscCommand.PrintTicket(OrderInfoPrint...), names the WPF-bound OrderDetailInfo and cannot run
    /// off Windows; the pay pages, Alipay/Wxpay and Uplink answer through the WPF Dispatcher.)
    /// </summary>
    [Collection(LikeDbCollection.Name)]
    public class PaymentTests
    {
        // The receipt's order barcode is CODE128 set B; the length byte counts the "{B".
        [Fact]
        public void ReceiptOrderBarcodeIsCode128SetB()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            EscCommand esc = new EscCommand();
            esc.addSelectPrintModes(EscCommand.FONT.FONTA, EscCommand.ENABLE.OFF, EscCommand.ENABLE.ON, EscCommand.ENABLE.ON, EscCommand.ENABLE.OFF);
            esc.addCODE128(esc.genCodeB("2504010001"));

            byte[] expected = new byte[] { 0x1B, 0x21, 0x30, 0x1D, 0x6B, 73, 12 }.Concat(Encoding.ASCII.GetBytes("{B2504010001")).ToArray();
            Assert.Equal(expected, esc.getPrintData());
        }

        // A drawer kick that cannot reach the serial printer fails, so openCash reports it.
        [LikeDbFact]
        public void DrawerOnUnreachableSerialPrinterFails()
        {
            LikeDb.Fresh();
            Utils.SetLocalVal(Utils.SET_KEY_TICKET_TYPE, ((int)TicketType.Com).ToString());
            Utils.SetLocalVal(Utils.SET_KEY_TICKET_COM_PORT, "COM99");
            Assert.ThrowsAny<Exception>(() => EscCommand.OpenCashBox(new byte[] { 0x1b, 0x70, 0x00, 0x3C, 0xFF }));
        }
    }
}
