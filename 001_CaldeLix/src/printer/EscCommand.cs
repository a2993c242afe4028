/*
 * Builds ESC/POS byte sequences for a receipt printer and sends them out. An EscCommand instance
 * gathers bytes in a list through add methods that append printer commands or encoded text, and
 * getPrintData hands the list out as an array. The static PrintTicket overload that takes an order
 * lays out a whole receipt as a fixed sequence of these calls, then can pass the bytes to the
 * byte-array PrintTicket. That overload and OpenCashBox pick the parallel port, the serial port or
 * the system printer driver from TicketPrinterHelper.IsComTicketPrinter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaldeLix.utils;
using CaldeLix.bean;
using CaldeLix.bean.db;
using System.Printing;
using CaldeLix.page.settle;
using System.Drawing.Printing;

namespace CaldeLix.printer
{
    public class EscCommand
    {
        /// <summary>
        /// Values are the byte n of GS H n, telling where barcode digits are printed.
        /// </summary>
        public enum HRI_POSITION
        {
            NO_PRINT = 0x00,
            ABOVE = 0x01,
            BELOW = 0x02,
            ABOVE_AND_BELOW = 0x03,
        }

        /// <summary>
        /// Values are the n byte of ESC a n.
        /// </summary>
        public enum JUSTIFICATION
        {
            LEFT = 0,
            CENTER = 1,
            RIGHT = 2,
        }

        public enum FONT
        {

            FONTA = 0,
            FONTB = 1,
        }

        /// <summary>
        /// Switches for addSelectPrintModes; only ON sets a bit.
        /// </summary>
        public enum ENABLE
        {
            OFF = 0,
            ON = 1,
        }

        /// <summary>
        /// Every command and text byte in send order; the add methods append to it and nothing here
        /// removes from it.
        /// </summary>
        private List<byte> Command;
        // 元素个数
        public List<int> CommandSize;

        public EscCommand()
        {
            // 指令
            Command = new List<byte>();
            CommandSize = new List<int>();
        }

        // 获取打印内容的bytes数据
        public byte[] getPrintData()
        {
            // ToArray gives a new array on each call, so the builder can keep growing after a
            // snapshot; the receipt builder calls this twice.
            return Command.ToArray();
        }

        /*添加指令到集合中*/
        private void addArrayToCommand(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                Command.Add(bytes[i]);
            }
            // Records the chunk length only for commands added through this method; initialize,
            // code page, feed lines, justification and the CODE128 data bytes go straight into
            // Command, so these sizes do not add up to the full byte count.
            CommandSize.Add(bytes.Length);
        }

        /*打印机初始化*/
        public void addInitializePrinter()
        {
            // ESC @ resets the printer's modes, so the receipt builder sends it before any layout
            // command.
            Command.Add(0x1B);
            Command.Add(0x40);
        }

        /*选择字符代码表（需要打印机支持）*/
        public void addCodePage(int pageNo)
        {
            Command.Add(0x1B);
            Command.Add(0x52);
            // pageNo is truncated to one byte by the cast.
            Command.Add((byte)pageNo);
        }

        /*打印并进纸n行*/
        public void addPrintAndFeedLines(byte n)
        {
            Command.Add(0x1B);
            Command.Add(0x64);
            // ESC d n prints what is buffered and feeds n lines.
            Command.Add(n);
        }

        /*选择对齐方式*/
        public void addSelectJustification(JUSTIFICATION just)
        {
            Command.Add(0x1B);
            Command.Add(0x61);
            Command.Add((byte)just);

        }

        /*选择打印模式,文本样式*/
        public void addSelectPrintModes(FONT font, ENABLE emphasized, ENABLE doubleheight, ENABLE doublewidth, ENABLE underline)
        {
            // Each ON flag sets one bit of the ESC ! n mode byte: 0x01 font B, 0x08 emphasized,
            // 0x10 double height, 0x20 double width, 0x80 underline. The receipt title (font A,
            // double height and width) gives 0x10 | 0x20 = 0x30.
            byte model = 0;
            if (font == FONT.FONTB)
            {
                model |= 0x01;
            }
            if (emphasized == ENABLE.ON)
            {
                model |= 0x08;
            }
            if (doubleheight == ENABLE.ON)
            {
                model |= 0x10;
            }
            if (doublewidth == ENABLE.ON)
            {
                model |= 0x20;
            }
            if (underline == ENABLE.ON)
            {
                model |= 0x80;
            }
            byte[] command = { 0x1B, 0x21, model };
            addArrayToCommand(command);
        }

        private byte[] getBytes(string text)
        {
            // All text is encoded as GB2312, so Chinese labels go out as two-byte codes and ASCII
            // as single bytes.
            return Encoding.GetEncoding("GB2312").GetBytes(text);
        }

        /*添加文本*/
        public void addText(string text)
        {
            byte[] bytes = getBytes(text);
            // No line feed is added; callers put "\n" in the text or call addPrintAndLineFeed.
            addArrayToCommand(bytes);
        }

        /*打印并换行*/
        public void addPrintAndLineFeed()
        {
            /*打印并换行（水平定位）*/
            byte[] command = { 0x0A };
            addArrayToCommand(command);
        }

        /*设置横向和纵向移动单位*/
        public void addSetHorAndVerMotionUnits(byte x, byte y)
        {
            /* Set horizontal and vertical motion units*/
            byte[] command = { 0x1D, 0x50, x, y };
            // GS P x y sets the motion units that the ESC \ relative moves are measured in.
            addArrayToCommand(command);
        }

        /*选择HRI字符的打印位置*/
        public void addSelectPrintingPositionForHRICharacters(HRI_POSITION position)
        {
            byte[] command = { 0x1D, 0x48, (byte)position };
            addArrayToCommand(command);
        }

        /*设置条码高度*/
        public void addSetBarcodeHeight(byte height)
        {
            byte[] command = { 0x1D, 0x68, height };
            addArrayToCommand(command);
        }

        /*设置条码宽度*/
        public void addSetBarcodeWidth(byte width)
        {
            // The command is built with the raw width and byte 2 is overwritten after clamping:
            // above 6 becomes 6, below 2 becomes 1, so 0 or 1 send 1 and 2 to 6 pass as given.
            byte[] command = { 0x1D, 0x77, width };
            if (width > 6)
            {
                width = 6;
            }
            if (width < 2)
            {
                width = 1;
            }
            command[2] = width;
            addArrayToCommand(command);
        }

        /*CODE128*/
        public void addCODE128(String content)
        {
            byte[] command =
            {
                 0x1D,//GS
                 0x6B,//k
                 73,// CODE128 码制
                 0x00//nL
            };
            // GS k with m = 73 takes a one-byte length and then the data; the length is the
            // character count truncated to a byte. For "{B" plus eight characters the header is 1D
            // 6B 49 0A and ten data bytes follow.
            command[3] = (byte)content.Length;
            addArrayToCommand(command);
            addStrToCommand(content, command[3]);
        }

        // 拼答{B符号
        public string genCodeB(string content)
        {
            // The "{B" prefix is the CODE128 marker that selects code set B for the data after it.
            return "{B" + content;
        }

        /*添加字符串，指定长度的bytes数量直接添加到command中*/
        private void addStrToCommand(string str, int length)
        {

            byte[] bytes = null;
            if (!string.IsNullOrEmpty(str))
            {

                try
                {
                    bytes = getBytes(str);
                }
                catch (Exception)
                {

                }

                // At most length bytes are copied, clipped to the encoded size, so a shorter
                // encoding is copied whole. These bytes are not recorded in CommandSize.
                if (length > bytes.Length)
                {
                    length = bytes.Length;
                }
                for (int i = 0; i < length; i++)
                {
                    Command.Add(bytes[i]);
                }
            }

        }

        /*设置相对打印位置*/
        public void addSetRelativePrintPositon(Int16 n)
        {
            byte[] command = { 0x1B, 0x5C, 0x00, 0x00 };
            // n is split low byte first into nL and nH, so 18 sends 12 00 and 300 sends 2C 01; the
            // move is n times the horizontal motion unit set by GS P.
            byte one = (byte)(n % 256);
            byte two = (byte)(n / 256);
            command[2] = one;
            command[3] = two;
            addArrayToCommand(command);
        }

        /**
         * 状态查询  （自动回应指令）
         */
        public void addQueryPrinterStatus()
        {
            // GS r 1 asks the printer to send back its status; the receipt builder appends it
            // last.
            byte[] command = { 0x1D, 0x72, 0x01 };
            addArrayToCommand(command);
        }

        /*金额行：标签 + 右侧金额*/
        private void addAmountLine(string label, string amount, int width)
        {
            addText(label);
            if (amount.Length < width)
            {
                // The gap shrinks as the amount grows, so amounts of different length end near one
                // column: with width 24, "12.50" moves 19 units. When the amount is as long as
                // width or longer, a fixed move of 10 is used.
                addSetRelativePrintPositon((short)(width - amount.Length));
            }
            else
            {
                addSetRelativePrintPositon(10);
            }
            addText("￥" + amount);
            addPrintAndLineFeed();
        }

        /// <summary>
        /// 向打印机发送开钱箱指令，返回执行状态
        /// </summary>
        public static int OpenCashBox(byte[] data)
        {
            // Only the parallel branch changes the status: 1111 after open, write and close, 11111
            // when the port does not open; the serial and driver branches return 0.
            int status = 0;
            TicketType ticketType = TicketPrinterHelper.IsComTicketPrinter();

            if (ticketType == TicketType.Par)
            {
                //并口
                status = 1;
                String port = CaldeLix.utils.Utils.GetLocalVal(CaldeLix.utils.Utils.SET_KEY_TICKET_PARALLEL_PORT);
                status = 11;
                LptControl lptControl = new LptControl(port);
                status = 111;
                if (lptControl.Open())
                {
                    lptControl.Write(data);
                    lptControl.Close();
                    status = 1111;
                }
                else
                {
                    status = 11111;
                }
            }
            else if (ticketType == TicketType.Com)
            {
                //串口
                string port = Utils.GetLocalVal(Utils.SET_KEY_TICKET_COM_PORT);
                // The serial port is driven at 9600 baud, with the port name from local settings.
                TicketPrinterHelper.Display(port, 9600, data);
            }
            else
            {
                //系统驱动
                PrintDocument pd = new PrintDocument();
                // Drawer bytes go to the printer chosen in the ticket settings, else to the default
                // printer of a new PrintDocument. With no printer name, nothing is sent.
                string printerName = Utils.GetLocalVal(Utils.SET_KEY_TICKET_PRINTER_NAME);
                if (!string.IsNullOrEmpty(printerName)) pd.PrinterSettings.PrinterName = printerName;
                if (pd != null && pd.PrinterSettings != null && !string.IsNullOrEmpty(pd.PrinterSettings.PrinterName))
                {
                    RawPrinterHelper.SendBytesToPrinter(pd.PrinterSettings.PrinterName, data);
                }
            }
            return status;
        }

        public static void PrintTicket(byte[] data, List<int> dataIndex)
        {
            // Same three-way choice of output as OpenCashBox.
            TicketType ticketType = TicketPrinterHelper.IsComTicketPrinter();

            if (ticketType == TicketType.Par)
            {
                //并口
                LikeTask task = new LikeTask(() =>
                    {
                        // The parallel write runs inside a LikeTask delegate; an exception becomes
                        // -1, and the result callback below receives the 0 or -1 and does nothing
                        // with it.
                        try
                        {
                            string port = Utils.GetLocalVal(Utils.SET_KEY_TICKET_PARALLEL_PORT);
                            LptControl lptControl = new LptControl(port);
                            if (lptControl.Open())
                            {
                                lptControl.Write(data);
                                lptControl.Close();
                            }
                            return 0;

                        }
                        catch (Exception)
                        {
                            return -1;
                        }
                    },
                    (int ret) =>
                    {

                    });
                task.Run();
                return;
            }
            else if (ticketType == TicketType.Com)
            {
                //串口
                string port = Utils.GetLocalVal(Utils.SET_KEY_TICKET_COM_PORT);
                TicketPrinterHelper.Display(port, 9600, data);
                return;
            }
            else
            {
                //系统驱动
                PrintDocument pd = new PrintDocument();
                string printerName = Utils.GetLocalVal(Utils.SET_KEY_TICKET_PRINTER_NAME);
                if (!string.IsNullOrEmpty(printerName)) pd.PrinterSettings.PrinterName = printerName;
                if (pd != null && pd.PrinterSettings != null)
                {
                    // Without a printer name the ticket is silently dropped.
                    if (string.IsNullOrEmpty(pd.PrinterSettings.PrinterName))
                        return;
                    RawPrinterHelper.SendBytesToPrinter(pd.PrinterSettings.PrinterName, data);
                }
                return;
            }
        }

        /// <summary>
        /// 生成小票指令，print为true时同时打印
        /// </summary>
        public static byte[] PrintTicket(OrderInfoPrint orderInfo, tbl_ShopInfo shopInfo, bool print)
        {
            // Bytes are produced in print order, so the sequence of calls below is the receipt
            // layout; moving a call moves its line on paper.
            EscCommand esc = new EscCommand();
            esc.addInitializePrinter();
            esc.addText(" \n");
            esc.addText(" \n");
            esc.addPrintAndFeedLines(1);

            // 标题
            esc.addSelectJustification(JUSTIFICATION.CENTER);
            // The title is centered in double height and width, then the mode is switched to font
            // B with left alignment for the body.
            esc.addSelectPrintModes(FONT.FONTA, ENABLE.OFF, ENABLE.ON, ENABLE.ON, ENABLE.OFF);
            esc.addText("立刻收银\n");
            esc.addPrintAndLineFeed();

            esc.addSelectPrintModes(FONT.FONTB, ENABLE.OFF, ENABLE.OFF, ENABLE.OFF, ENABLE.OFF);
            esc.addSelectJustification(JUSTIFICATION.LEFT);
            // Sets the horizontal unit from 15, which every later relative move in the body is
            // measured in.
            esc.addSetHorAndVerMotionUnits(15, 0);

            // 店铺信息
            if (shopInfo != null)
            {
                esc.addText(shopInfo.shopName + "\n");
                esc.addText(shopInfo.address + "\n");
                esc.addPrintAndLineFeed();
            }

            // 订单信息
            if (orderInfo != null)
            {
                string createTime = orderInfo.getOrderCreateTime();
                string orderNo = orderInfo.getOrderNo();
                // The barcode drops the first six characters of the order number, so it needs at
                // least six; a twelve-character number yields a six-character barcode value.
                string barcodeNo = orderNo.Substring(6);
                List<OrderDetailInfo> items = orderInfo.getOrderItems();
                string totalPrice = string.Format("{0:0.00}", orderInfo.getTotalPrice());
                string cashReceipt = string.Format("{0:0.00}", orderInfo.cashReceipt);
                string oddChange = string.Format("{0:0.00}", orderInfo.oddChange);
                string preferentialPrice = string.Format("{0:0.00}", orderInfo.PreferentialPrice);
                // The actual paid amount is the total less the discount; every money value is
                // formatted with two decimals.
                string actualPrice = string.Format("{0:0.00}", orderInfo.getTotalPrice() - orderInfo.PreferentialPrice);
                Consts.SET_PAY_WAY payMode = orderInfo.getPayMode();

                esc.addText(createTime + "\n");
                esc.addPrintAndLineFeed();
                esc.addText("订单号：\n");
                esc.addText(orderNo + "\n");

                // 订单号条码
                esc.addSelectPrintingPositionForHRICharacters(HRI_POSITION.NO_PRINT);
                // Barcode with no readable digits printed, height 60 and module width 2.
                esc.addSetBarcodeHeight(60);
                esc.addSetBarcodeWidth(2);
                esc.addCODE128(esc.genCodeB(barcodeNo));
                esc.addPrintAndLineFeed();

                esc.addText("--------------------------------");
                esc.addPrintAndLineFeed();

                // 商品明细
                if (items != null && items.Count > 0)
                {
                    foreach (OrderDetailInfo item in items)
                    {
                        esc.addSelectJustification(JUSTIFICATION.LEFT);
                        esc.addText(item.goodsName + "\n");
                        esc.addSelectJustification(JUSTIFICATION.RIGHT);
                        string quantity = string.Format("{0:0.00}", item.goodsQuantity);
                        string amount = string.Format("{0:0.00}", item.goodsQuantity * item.GetSellPrice());
                        esc.addText("x " + quantity);
                        // Right alignment plus a gap of 28 minus both string lengths lays out the
                        // line: quantity "2.00" and amount "25.00" give 28 - 4 - 5 = 19 units.
                        esc.addSetRelativePrintPositon((short)(28 - quantity.Length - amount.Length));
                        esc.addText("￥" + amount);
                        esc.addPrintAndLineFeed();
                    }
                }

                esc.addSelectJustification(JUSTIFICATION.LEFT);
                esc.addText("--------------------------------");
                esc.addPrintAndLineFeed();
                esc.addSelectJustification(JUSTIFICATION.LEFT);

                esc.addAmountLine("合计：", totalPrice, 24);
                // The discount line, and the actual-paid line further down, print only when the
                // discount is above zero.
                if (orderInfo.PreferentialPrice > 0d)
                {
                    esc.addAmountLine("优惠：", preferentialPrice, 24);
                }
                esc.addPrintAndFeedLines(1);

                // 收款方式
                string payWayName;
                esc.addText("收款方式：");
                if (payMode == Consts.SET_PAY_WAY.ALI_PAY)
                {
                    // The Alipay name is one character longer than the other two and gets a move
                    // of 16 rather than 18.
                    esc.addSetRelativePrintPositon(16);
                    payWayName = "支付宝";
                }
                else if (payMode == Consts.SET_PAY_WAY.WEINXIN_PAY)
                {
                    esc.addSetRelativePrintPositon(18);
                    payWayName = "微信";
                }
                else
                {
                    esc.addSetRelativePrintPositon(18);
                    payWayName = "现金";
                }
                esc.addText(payWayName);
                esc.addPrintAndLineFeed();

                if (payMode == Consts.SET_PAY_WAY.CASH_PAY)
                {
                    // Cash payments add received and change lines; the longer label "现金收款：" gets a
                    // width of 20 instead of 24.
                    esc.addAmountLine("现金收款：", cashReceipt, 20);
                    esc.addAmountLine("找零：", oddChange, 24);
                }
                if (orderInfo.PreferentialPrice > 0d)
                {
                    esc.addAmountLine("实收：", actualPrice, 24);
                }
            }

            esc.addPrintAndLineFeed();
            esc.addSelectJustification(JUSTIFICATION.LEFT);
            esc.addText("谢谢惠顾！请留存小票，以便于在发生退款时快速为您服务。\r\n");

            // 送货电话
            if (shopInfo != null)
            {
                string phone = shopInfo.phone;
                // The delivery phone prints only when the stored value starts with a space, and
                // that first character is cut off before printing.
                if (!string.IsNullOrEmpty(phone) && phone.StartsWith(" "))
                {
                    esc.addPrintAndLineFeed();
                    esc.addText("送货电话：" + phone.Substring(1, phone.Length - 1) + "\r\n");
                }
            }

            // Five blank lines follow the text, and the status query ends the data.
            esc.addText(" \n");
            esc.addText(" \n");
            esc.addText(" \n");
            esc.addText(" \n");
            esc.addText(" \n");
            esc.addQueryPrinterStatus();

            if (print)
            {
                // Sending goes through the byte-array PrintTicket; the bytes are returned whether
                // or not they were printed.
                PrintTicket(esc.getPrintData(), null);
            }
            return esc.getPrintData();
        }

    }

}
