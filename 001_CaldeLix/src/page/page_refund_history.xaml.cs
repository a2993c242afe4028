/*
 * Shows refund order history in four frames: today, yesterday, this week and this month. Each
 * frame's Loaded event lazily creates a Page_Refund_History_Detail once, tags it with the matching
 * period constant and a back-reference to this page, then places it in the frame. A selection made
 * in a detail page can flow through Select up to the owning Page_Refund. The page also has
 * pay-method highlight handlers that recolour the cash, Alipay and WeChat options on a
 * PayMethodVM, and handlers that block typing into the cash box. ParentWindow must be assigned
 * before the page loads.
 */
using CaldeLix.page;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CaldeLix.modelv;

namespace CaldeLix.page
{
    /// <summary>
    /// Page_Refund_History.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Refund_History : Page
    {
        /// <summary>
        /// The owning refund page; the Loaded handler and Select both dereference it, so it must be
        /// set first.
        /// </summary>
        private Page_Refund _parentWin;
        /// <summary>
        /// Cached detail pages, one per period, created on the first frame load and reused
        /// afterwards, so revisiting a frame keeps the same page instance.
        /// </summary>
        Page_Refund_History_Detail PAGE_TODAY;
        Page_Refund_History_Detail PAGE_YESTODAY;
        Page_Refund_History_Detail PAGE_WEEK;
        Page_Refund_History_Detail PAGE_MONTH;


        public Page_Refund_History()
        {
            InitializeComponent();
            
            // 添加事件
            this.Loaded += Page_Refund_History_Loaded;
        }

        /// <summary>
        /// Sets the header's right-hand title through the parent's SettleVM; this throws if
        /// ParentWindow is unset or its DataContext is not a SettleVM.
        /// </summary>
        private void Page_Refund_History_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // 顶部右侧显示的文字
            ((SettleVM)ParentWindow.DataContext).model.RIGHT_NM = "历史订单";
        }

        public Page_Refund ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// Forwards an order chosen in a child detail page to the owning Page_Refund, which holds
        /// the selection logic.
        /// </summary>
        public void Select(tbl_OrderInfo orderInfo)
        {
            ParentWindow.Select(orderInfo);
        }

        private void Cash_Select(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Highlights cash in blue and resets the other two options to white, so exactly one option
        /// stands out. This requires the page's DataContext to be a PayMethodVM. The Alipay and
        /// WeChat handlers below follow the same pattern for their own option.
        /// </summary>
        private void StackPanel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            Console.Out.WriteLine("Cash_Select");
            ((PayMethodVM)(this.DataContext)).model.CASH_COLOR = System.Windows.Media.Brushes.Blue;
            ((PayMethodVM)(this.DataContext)).model.ALIPAY_COLOR = System.Windows.Media.Brushes.White;
            ((PayMethodVM)(this.DataContext)).model.WECHATPAY_COLOR = System.Windows.Media.Brushes.White;
            
        }

        private void AliPay_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            ((PayMethodVM)(this.DataContext)).model.CASH_COLOR = System.Windows.Media.Brushes.White;
            ((PayMethodVM)(this.DataContext)).model.ALIPAY_COLOR = System.Windows.Media.Brushes.Blue;
            ((PayMethodVM)(this.DataContext)).model.WECHATPAY_COLOR = System.Windows.Media.Brushes.White;
           
        }

        private void WeChatPay_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            ((PayMethodVM)(this.DataContext)).model.CASH_COLOR = System.Windows.Media.Brushes.White;
            ((PayMethodVM)(this.DataContext)).model.ALIPAY_COLOR = System.Windows.Media.Brushes.White;
            ((PayMethodVM)(this.DataContext)).model.WECHATPAY_COLOR = System.Windows.Media.Brushes.Blue;
           
        }

        /// <summary>
        /// Marking the input handled stops typed characters from being inserted into the cash box.
        /// </summary>
        private void txtCash_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Handling the preview event blocks the text before the box sees it, so keyboard entry
        /// into txtCash has no effect.
        /// </summary>
        private void txtCash_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = true;
        }

        private void txtCash_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
        

        private void Frame_Today_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // 今天订单
            NavigateToday();
        }

        /// <summary>
        /// Resolves the detail page type by its full name and creates it through its assembly with
        /// the parameterless constructor. If the lookup returns null, the frame stays empty.
        /// NavigateYesToday, NavigateWeek and NavigateMonth repeat this with their own field and
        /// constant.
        /// </summary>
        private void NavigateToday()
        {
            // 跳转至选择页面
            // 页面存在，获取页面路径并跳转
            string pageName = typeof(Page_Refund_History_Detail).FullName;
            Type type = Type.GetType(pageName);
            if (type != null)
            {
                // Creating only when null means later Loaded events, such as after the frame is
                // reloaded, reuse the existing page instead of building a new one.
                if (PAGE_TODAY==null)
                {
                    // 根据指定路径创建对象
                    object obj = type.Assembly.CreateInstance(pageName);
                    PAGE_TODAY = obj as Page_Refund_History_Detail;
                    // The period and back-reference are set before the page is put into the frame,
                    // so they are already in place when the frame displays it.
                    PAGE_TODAY.type = Page_Refund_History_Detail.TYPE_TODAY;// 今天订单
                    PAGE_TODAY.ParentWindow = this;
                }
                // Assigning the content runs on every load, cached or new, so the frame always
                // shows this period's page.
                Frame_Today.Content = PAGE_TODAY;
            }
        }

        private void Frame_YesToday_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // 昨天订单
            NavigateYesToday();
        }

        private void NavigateYesToday()
        {
            // 跳转至选择页面
            // 页面存在，获取页面路径并跳转
            string pageName = typeof(Page_Refund_History_Detail).FullName;
            Type type = Type.GetType(pageName);
            if (type != null)
            {
                if (PAGE_YESTODAY == null)
                {
                    // 根据指定路径创建对象
                    object obj = type.Assembly.CreateInstance(pageName);
                    PAGE_YESTODAY = obj as Page_Refund_History_Detail;
                    PAGE_YESTODAY.type = Page_Refund_History_Detail.TYPE_YESTODAY;// 昨天订单
                    PAGE_YESTODAY.ParentWindow = this;
                }
                Frame_YesToday.Content = PAGE_YESTODAY;
            }
        }

        private void Frame_Week_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // 本周订单
            NavigateWeek();
        }

        private void NavigateWeek()
        {
            // 跳转至选择页面
            // 页面存在，获取页面路径并跳转
            string pageName = typeof(Page_Refund_History_Detail).FullName;
            Type type = Type.GetType(pageName);
            if (type != null)
            {
                if (PAGE_WEEK == null)
                {
                    // 根据指定路径创建对象
                    object obj = type.Assembly.CreateInstance(pageName);
                    PAGE_WEEK = obj as Page_Refund_History_Detail;
                    PAGE_WEEK.type = Page_Refund_History_Detail.TYPE_WEEK; // 本周订单
                    PAGE_WEEK.ParentWindow = this;
                }
                Frame_Week.Content = PAGE_WEEK;
            }
        }

        private void Frame_Month_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // 本月订单
            NavigateMonth();
        }

        private void NavigateMonth()
        {
            // 跳转至选择页面
            // 页面存在，获取页面路径并跳转
            string pageName = typeof(Page_Refund_History_Detail).FullName;
            Type type = Type.GetType(pageName);
            if (type != null)
            {
                if (PAGE_MONTH == null)
                {
                    // 根据指定路径创建对象
                    object obj = type.Assembly.CreateInstance(pageName);
                    PAGE_MONTH = obj as Page_Refund_History_Detail;
                    PAGE_MONTH.type = Page_Refund_History_Detail.TYPE_MONTH;// 本月订单
                    PAGE_MONTH.ParentWindow = this;
                }
                Frame_Month.Content = PAGE_MONTH;
            }
        }
    }
}
