/*
 * Lists hung-up orders and forwards the chosen one to the owning Page_Settle. On first load it
 * fills the view model's HISTORY_ORDER_DETAIL_INFO from caldeLixDao. After that,
 * UpdateTmpHangUpList keeps the collection in step, matching orders by orderId. Payment handlers
 * recolor the cash, Alipay and WeChat Pay choices, and the cash box refuses typed text. The host
 * must set ParentWindow before a selection is made.
 */
namespace CaldeLix.page
{
    using CaldeLix.bean.db;
    using CaldeLix.dao;
    using CaldeLix.modelv;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class Page_Back_Order : Page
    {
        private bool isDataLoaded = false;
        private Page_Settle _parentWin;

        public Page_Back_Order()
        {
            this.InitializeComponent();
            base.Loaded += new RoutedEventHandler(this.Page_Back_Order_Loaded);
        }

        private void AliPay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((PayMethodVM) base.DataContext).model.CASH_COLOR = Brushes.White;
            ((PayMethodVM) base.DataContext).model.ALIPAY_COLOR = Brushes.Blue;
            ((PayMethodVM) base.DataContext).model.WECHATPAY_COLOR = Brushes.White;
        }

        private void Cash_Select(object sender, RoutedEventArgs e)
        {
        }

        public void UpdateTmpHangUpList(tbl_OrderInfo target, bool isDel)
        {
            tbl_OrderInfo info = null;
            // Orders are matched on orderId; when there are duplicates, only the first match is
            // updated or removed.
            if (((RefundHistoryDetailVM) base.DataContext).model.HISTORY_ORDER_DETAIL_INFO.Any<tbl_OrderInfo>(c => c.orderId == target.orderId))
            {
                info = ((RefundHistoryDetailVM) base.DataContext).model.HISTORY_ORDER_DETAIL_INFO.First<tbl_OrderInfo>(c => c.orderId == target.orderId);
            }
            if (isDel)
            {
                if (info != null)
                {
                    ((RefundHistoryDetailVM) base.DataContext).model.HISTORY_ORDER_DETAIL_INFO.Remove(info);
                }
            }
            else if (info != null)
            {
                // An existing order only has its orderPicName refreshed; its other fields are left
                // as they are.
                info.orderPicName = target.orderPicName;
            }
            else
            {
                ((RefundHistoryDetailVM) base.DataContext).model.HISTORY_ORDER_DETAIL_INFO.Insert(0, target);
            }
        }

        private void Page_Back_Order_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the page is reshown, so this flag stops the orders being
            // added twice. The flag is set inside the loop, so an empty result leaves it false and
            // the next load queries again.
            if (!this.isDataLoaded)
            {
                List<tbl_OrderInfo> hangUpOrderInfoList = caldeLixDao.GetHangUpOrderInfoList();
                foreach (tbl_OrderInfo info in hangUpOrderInfoList)
                {
                    ((RefundHistoryDetailVM) base.DataContext).model.HISTORY_ORDER_DETAIL_INFO.Add(info);
                    this.isDataLoaded = true;
                }
            }
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.Out.WriteLine("Cash_Select");
        }

        public ObservableCollection<T> ToObservableCollection<T>(IQueryable<T> enumeration)
        {
            return new ObservableCollection<T>(enumeration);
        }

        private void txtCash_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtCash_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Swallows all typed text, so the cash box cannot be edited from the keyboard.
            e.Handled = true;
        }

        private void txtCash_TextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = true;
        }

        private void WeChatPay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((PayMethodVM) base.DataContext).model.CASH_COLOR = Brushes.White;
            ((PayMethodVM) base.DataContext).model.ALIPAY_COLOR = Brushes.White;
            ((PayMethodVM) base.DataContext).model.WECHATPAY_COLOR = Brushes.Blue;
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.listBox1.SelectedItem != null)
            {
                try
                {
                    // Any exception from Select, including one from a null ParentWindow, is caught
                    // and ignored.
                    this.ParentWindow.Select((tbl_OrderInfo) this.listBox1.SelectedItem);
                }
                catch (Exception)
                {
                }
            }
        }

        public Page_Settle ParentWindow
        {
            get
            {
                return this._parentWin;
            }
            set
            {
                this._parentWin = value;
            }
        }
    }
}
