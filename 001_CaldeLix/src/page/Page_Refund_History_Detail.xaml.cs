/*
 * Loads the orders for one period on a background task, chosen by type: today, yesterday, this
 * week or this month. It then hands the list to the UI thread, which adjusts each order's shown
 * sale amount and refills the collection in the view model. Set type and ParentWindow before the
 * page loads, because Loaded starts the query. Selecting a row reads that order again by its id
 * from a new database context and passes it to ParentWindow.Select.
 */
using CaldeLix.dao;
using CaldeLix.modelv;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CaldeLix.page
{
    /// <summary>
    /// Page_Refund_History_Detail.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Refund_History_Detail : Page
    {
        public const int TYPE_TODAY = 0;
        public const int TYPE_YESTODAY = 1;
        public const int TYPE_WEEK = 2;
        public const int TYPE_MONTH = 3;

        /// <summary>
        /// Selects the date range InitTask queries. Any value other than the TYPE_ constants runs
        /// no query, and the list keeps whatever rows it already had.
        /// </summary>
        public int type = 0;
        public delegate void DelInitFunc(List<tbl_OrderInfo> orderList);

        private bool isDataLoaded = false;

        public Page_Refund_History_Detail()
        {
            InitializeComponent();

            this.Loaded += Page_Refund_History_Detail_Loaded;
        }

        private Page_Refund_History _parentWin;

        /// <summary>
        /// Must be set before a row can be selected. If it is null, the Select call throws inside
        /// the try and the selection has no effect.
        /// </summary>
        public Page_Refund_History ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        bool isLoading = false;
        private void Page_Refund_History_Detail_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoading) return;

            // The query runs on a thread-pool task so the database call does not block the UI
            // thread while the page appears.
            Task task = new Task(() =>
            {
                InitTask();
            });
            task.Start();
        }

        private void InitTask()
        {
            List<tbl_OrderInfo> OrderList = null;
            switch (type)
            {
                case TYPE_TODAY:

                    OrderList = caldeLixDao.GetOrderInfoList(Utils.TodayZero(), Utils.Today24());
                    break;
                case TYPE_YESTODAY:

                    // The end is today's zero hour, so the range covers exactly the previous day.
                    OrderList = caldeLixDao.GetOrderInfoList(Utils.YesTodayZero(), Utils.TodayZero());
                    break;
                case TYPE_WEEK:

                    OrderList = caldeLixDao.GetOrderInfoList(Utils.WeekStart(), Utils.WeekEnd());
                    break;
                case TYPE_MONTH:

                    OrderList = caldeLixDao.GetOrderInfoList(Utils.MonthStart(), Utils.MonthEnd());
                    break;
                default:
                    break;
            }

            // Nothing is dispatched when no query ran, so the existing rows stay on screen.
            if (OrderList == null) return;

            // Invoke waits until InitFunc finishes on the UI thread. This is needed because the
            // bound collection may only be changed there.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
               new DelInitFunc(InitFunc), OrderList);

        }

        public void InitFunc(List<tbl_OrderInfo> orderList)
        {
            ((RefundHistoryDetailVM)this.DataContext).model.HISTORY_ORDER_DETAIL_INFO.Clear();
            // The collection is cleared first, so repeated loads replace the rows instead of
            // appending to them.
            foreach (var order in orderList)
            {
                // When there is a positive discounted total, it replaces saleAmount before the
                // preferential price is subtracted. For example, 80 discounted minus 5
                // preferential shows 75. With no discount, a saleAmount of 100 shows 95.
                if (order.discountedTotalPrice > 0)
                {
                    order.saleAmount = order.discountedTotalPrice;
                }

                // Only the listed row shows the amount paid; selection hands the parent the stored
                // order.
                order.saleAmount -= order.preferentialPrice;
                ((RefundHistoryDetailVM)this.DataContext).model.HISTORY_ORDER_DETAIL_INFO.Add(order);
                isDataLoaded = true;
            }

            isLoading = false;
        }

 
        //  IQueryable<> 转换为 ObservableCollection<>
        public ObservableCollection<T> ToObservableCollection<T>(IQueryable<T> enumeration)
        {
            return new ObservableCollection<T>(enumeration);

        }
        private void Cash_Select(object sender, RoutedEventArgs e)
        {
           
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.Out.WriteLine("Cash_Select");  
        }

        private void AliPay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((PayMethodVM)this.DataContext).model.CASH_COLOR = Brushes.White;
            ((PayMethodVM)this.DataContext).model.ALIPAY_COLOR = Brushes.Blue;
            ((PayMethodVM)this.DataContext).model.WECHATPAY_COLOR = Brushes.White;
        }

        private void WeChatPay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((PayMethodVM)this.DataContext).model.CASH_COLOR = Brushes.White;
            ((PayMethodVM)this.DataContext).model.ALIPAY_COLOR = Brushes.White;
            ((PayMethodVM)this.DataContext).model.WECHATPAY_COLOR = Brushes.Blue;
        }

        private void txtCash_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the input handled means typed text never reaches the cash box.
            e.Handled = true;
        }

        private void txtCash_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The preview event runs before the text box sees the input, so handling it here
            // blocks typing at the earliest stage.
            e.Handled = true;
        }

        private void txtCash_PreviewKeyDown(object sender, KeyEventArgs e)
        {
           
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBox1.SelectedItem != null)
            {
                try
                {
                    // Only the id is taken from the listed row. The full order is then read fresh,
                    // so the parent never gets the row whose saleAmount was reduced.
                    string orderId = ((tbl_OrderInfo)listBox1.SelectedItem).orderId;
                    using (var db = new likedbEntities())
                    {
                        // First throws when no stored order matches the id. The empty catch then
                        // lets the selection do nothing.
                        ParentWindow.Select(db.tbl_OrderInfo.First(c => c.orderId == orderId));
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
