/*
 * Payment dialog whose frame shows one of three lazily created pages (cash, Alipay, WeChat), each
 * built once with the price, the parent order page and this window. The constructor's pay way sets
 * the matching checked flag on the view model when the window loads. PayTypeChecked reacts to
 * radio-button changes by tag and swaps the frame content, unless payment has finished. A keyboard
 * hook callback maps A/S/D to the three pay ways, Shift to ticket printing after payment and Ctrl
 * to opening the cash drawer, both delegated to the parent page. Closing always sets DialogResult
 * to true, and an optional scanned barcode is left in barcode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CaldeLix.modelv;
using CaldeLix.page.settle;
using CaldeLix.parent;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// PayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PayWindow : KeyHandlerBaseWindow
    {
        private PayVM vm;
        private Page_OrderList pageParent;

        private Consts.SET_PAY_WAY mPayWay = Consts.SET_PAY_WAY.CASH_PAY;
        private bool payFinish;
        private double mPrice;
        public string barcode = "";

        private Page_Pay_Cash PAGE_PAY_CASH;
        private Page_Pay_Ali PAGE_PAY_ALI;
        private Page_Pay_Wx PAGE_PAY_WX;
        public bool isPayFinish;
        public bool isPaying;


        public PayWindow(Consts.SET_PAY_WAY payWay, double price, Page_OrderList page)
        {
            this.InitializeComponent();
            // The view model comes from the DataContext set up by InitializeComponent, so this
            // line must follow it.
            vm = (PayVM)this.DataContext;
            mPayWay = payWay;
            this.mPrice = price;
            pageParent = page;
            this.Loaded += Window_Loaded;
            // Registers the callback used by the Window_LikeMain key hook; KeyHookProcFunc
            // receives the key codes.
            keyHookProc = new Window_LikeMain.KeyHookProc(KeyHookProcFunc);

        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //切换页面
            LoadSubPayPage();
        }


        //切换到相应的支付页面
        private void LoadSubPayPage()
        {

            // Only sets a view-model flag; the page switch itself happens in PayTypeChecked, which
            // the radio-button change triggers.
            switch (mPayWay)
            {
                case Consts.SET_PAY_WAY.CASH_PAY:
                    {
                        vm.model.CASH_PAY_CHECKED = true;
                        break;
                    }
                case Consts.SET_PAY_WAY.ALI_PAY:
                    {
                        vm.model.ALI_PAY_CHECKED = true;
                        break;
                    }
                case Consts.SET_PAY_WAY.WEINXIN_PAY:
                    {
                        vm.model.WX_PAY_CHECKED = true;
                        break;
                    }
            }
        }


        //设置支付是否就绪
        public void SetPayReady(bool isReady)
        {
            vm.model.PAY_READY = isReady;
        }



        private void myEventHandler(object sender, EventArgs e)
        {
        }


        private void PayTypeChecked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            String tag = rb.Tag as string;
            // 支付完成后订单已清空，不再切换支付方式
            if (isPayFinish)
            {
                return;
            }

            switch (tag)
            {
                case "0":
                    {
                        NavigatePayCash();
                        break;
                    }
                case "1":
                    {
                        NavigatePayAli();
                        break;
                    }
                case "2":
                    {
                        NavigatePayWx();
                        break;
                    }
            }

        }

        void NavigatePayCash()
        {
            String pageName = "CaldeLix.ui.Page_Pay_Cash";
            // Type.GetType with a namespace-qualified name resolves only in the calling assembly
            // or mscorlib. If it returns null, the frame keeps its current content.
            Type t = Type.GetType(pageName);
            if (t != null)
            {
                // Created and initialised once, then reused, so the page keeps its state when the
                // user switches pay ways and back.
                if (PAGE_PAY_CASH == null)
                {
                    object pageObj = t.Assembly.CreateInstance(pageName);
                    PAGE_PAY_CASH = pageObj as Page_Pay_Cash;
                    PAGE_PAY_CASH.Init(mPrice, pageParent, this);
                }
                frame_page_pay.Content = PAGE_PAY_CASH;
            }
        }

        void NavigatePayAli()
        {
            String pageName = "CaldeLix.ui.Page_Pay_Ali";
            Type t = Type.GetType(pageName);
            if (t != null)
            {
                if (PAGE_PAY_ALI == null)
                {
                    object pageObj = t.Assembly.CreateInstance(pageName);
                    PAGE_PAY_ALI = pageObj as Page_Pay_Ali;
                    PAGE_PAY_ALI.Init(mPrice, pageParent, this);
                }
                frame_page_pay.Content = PAGE_PAY_ALI;
            }
        }

        void NavigatePayWx()
        {
            String pageName = "CaldeLix.ui.Page_Pay_Wx";
            Type t = Type.GetType(pageName);
            if (t != null)
            {
                if (PAGE_PAY_WX == null)
                {
                    object pageObj = t.Assembly.CreateInstance(pageName);
                    PAGE_PAY_WX = pageObj as Page_Pay_Wx;
                    PAGE_PAY_WX.Init(mPrice, pageParent, this);
                }
                frame_page_pay.Content = PAGE_PAY_WX;
            }
        }


        private void frame_page_pay_loaded(object sender, RoutedEventArgs e)
        {

        }


        public void DoClose()
        {
            this.DialogResult = true;
        }


        /// <summary>
        /// Stores the scanned code in barcode for the caller to read after ShowDialog returns.
        /// </summary>
        public void DoClose(string scan)
        {
            barcode = scan;
            this.DialogResult = true;
        }

        /// <summary>
        /// Owner must be a Window_LikeMain; otherwise the cast throws.
        /// </summary>
        public void ShowMessage(string msg, int level)
        {
            ((Window_LikeMain)Owner).ShowMessage(msg, level);
        }

        public int KeyHookProcFunc(int nCode, int nAction)
        {
            {
                // nCode is treated as a virtual-key code, which System.Windows.Forms.Keys values
                // match; nAction is not used.
                int vKey = nCode;
                switch (vKey)
                {
                    case (int)System.Windows.Forms.Keys.A:           //现金支付
                        {
                            vm.model.CASH_PAY_CHECKED = true;
                            break;
                        }
                    case (int)System.Windows.Forms.Keys.S:           //支付宝支付
                        {
                            vm.model.ALI_PAY_CHECKED = true;
                            break;
                        }
                    case (int)System.Windows.Forms.Keys.D:           //微信支付
                        {
                            vm.model.WX_PAY_CHECKED = true;
                            break;
                        }
                    // Printing the ticket is allowed only after payment has finished, which
                    // matches PrintTicket.
                    case (int)System.Windows.Forms.Keys.ShiftKey:           //支付完成，继续交易
                    case (int)System.Windows.Forms.Keys.LShiftKey:           //支付完成，继续交易
                        {
                            if (isPayFinish)
                            {
                                pageParent.DoPrintTicket();
                            }
                            break;
                        }
                    // Opening the cash drawer is not gated by payment state.
                    case (int)System.Windows.Forms.Keys.ControlKey:       //打开钱箱
                    case (int)System.Windows.Forms.Keys.LControlKey:       //打开钱箱
                        {
                            pageParent.DoOpenCash();
                            break;
                        }
                }
            }
            // The return value is always 0, whichever key was pressed.
            return 0;
        }

        public void PrintTicket()
        {
            if (isPayFinish)
            {
                pageParent.DoPrintTicket();
            }
        }

        public void OpenCash()
        {
            pageParent.DoOpenCash();
        }

        private void Down(object sender, MouseButtonEventArgs e)
        {
            // Clicking the window closes it only once payment is ready or finished; any other
            // click does nothing.
            if (vm.model.PAY_READY || isPayFinish)
            {
                this.DoClose();
            }
        }


    }
}
