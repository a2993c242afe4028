/*
 * Dialog that lists the orders returned by GetHangUpOrderInfoListNM for the current shop and lets
 * the user pick one by mouse or keyboard. The shop id is read from local settings at construction;
 * once the window loads, a LikeTask fetches the orders and its completion callback copies them
 * into the ORDER_INFO collection shown by the list and selects the first row. Enter, OK or a
 * double-click stores the selected order in orderInfo and closes with DialogResult true, while
 * Escape or Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CaldeLix.bean.db;
using CaldeLix.dao;
using CaldeLix.page.settle;
using CaldeLix.printer;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// Window_HangUp.xaml 的交互逻辑
    /// </summary>
    public partial class Windows_HangUp : Window
    {
        private String mShopId;

        /// <summary>
        /// Set only when the dialog closes with DialogResult true, so callers should read it after
        /// ShowDialog returns true.
        /// </summary>
        public OrderInfo orderInfo;

        private List<OrderInfo> mOrderList;

        /// <summary>
        /// The setter raises no change notification, so a collection assigned after the binding has
        /// read it would go unnoticed; loaded orders are added to the existing collection instead.
        /// </summary>
        public ObservableCollection<OrderInfo> ORDER_INFO
        {
            get { return _orderInfo; }
            set
            {
                _orderInfo = value;
            }
        }

        private ObservableCollection<OrderInfo> _orderInfo = new ObservableCollection<OrderInfo>();

        public Windows_HangUp()
        {
            InitializeComponent();
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            Loaded += Windows_HangUp_Loaded;
        }

        void Windows_HangUp_Loaded(object sender, RoutedEventArgs e)
        {
            main_grid.Focus();

            new LikeTask(
                () =>
                {
                    // The fetched list travels through the field rather than the return value,
                    // which is always 0.
                    mOrderList = caldeLixDao.GetHangUpOrderInfoListNM(mShopId);
                    return 0;
                },
                (ret) =>
                {
                    // A null result leaves the list empty and keeps focus on the grid.
                    if (mOrderList != null)
                    {
                        foreach (OrderInfo order in mOrderList)
                        {
                            ORDER_INFO.Add(order);
                        }

                        // Selecting row 0 lets Enter choose the first order straight away.
                        if (ORDER_INFO.Count > 0)
                            orderList.SelectedIndex = 0;

                        orderList.Focus();
                    }
                }).Run();
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            DoSelect();
        }        

        private void DoSelect()
        {
            // With nothing selected, Enter or OK does nothing and the dialog stays open.
            if (orderList.SelectedIndex != -1)
            {
                orderInfo = orderList.SelectedItem as OrderInfo;
                DialogResult = true;
            }
        }        

        private void MainKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    DialogResult = false;
                    break;
                case Key.Return:
                    DoSelect();
                    break;
                // Left and Right are caught but do nothing.
                case Key.Left:
                    break;
                case Key.Right:
                    break;
                case Key.Up:
                    DoUp();
                    break;
                case Key.Down:
                    DoDown();
                    break;
            }
        }

        private void DoUp()
        {
            if (ORDER_INFO.Count > 0)
            {
                // With no selection, both Up and Down only select the first row.
                if (orderList.SelectedIndex == -1)
                {
                    orderList.SelectedIndex = 0;
                    return;
                }

                // Stops at the top: at index 0, Up leaves the selection unchanged.
                if (orderList.SelectedIndex - 1 > -1)
                {
                    orderList.SelectedIndex = orderList.SelectedIndex - 1;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
            }
        }

        private void DoDown()
        {
            if (ORDER_INFO.Count > 0)
            {
                if (orderList.SelectedIndex == -1)
                {
                    orderList.SelectedIndex = 0;
                    return;
                }

                // Example: with 3 orders at index 2, Down does nothing; at index 1 it moves to 2
                // and scrolls that row into view.
                if (orderList.SelectedIndex + 1 < ORDER_INFO.Count)
                {
                    orderList.SelectedIndex = orderList.SelectedIndex + 1;
                    orderList.ScrollIntoView(orderList.SelectedItem);
                }
            }
        }

        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses the current selection, so a double-click that leaves nothing selected is
            // ignored.
            OrderInfo info = orderList.SelectedItem as OrderInfo;

            if (info != null)
            {
                orderInfo = orderList.SelectedItem as OrderInfo;
                DialogResult = true;
            }
        }
    }
}
