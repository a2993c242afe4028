/*
 * Dialog that looks up goods by a typed or scanned barcode and, once the user confirms, closes
 * with DialogResult true and the chosen record in goodsInfo. Enter in the box, Enter on the
 * button, or the search button starts a background task that queries the DAO with an empty keyword
 * and hands the list back to the UI thread. Only the first match is offered for confirmation.
 * Escape or Cancel closes the dialog with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using CaldeLix.dao;

namespace CaldeLix.ui
{
    /// <summary>
    /// SearchGoodsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SearchGoodsWindow : Window
    {
        public SearchGoodsWindow()
        {
            InitializeComponent();
            this.Loaded += CashPayWindow_Loaded;
        }

        void CashPayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.barcode.Focus();
        }
        /// <summary>
        /// Lets through Backspace, Enter, numpad digits and the numpad decimal point. Escape closes
        /// the dialog, and every other key, top-row digits and IME input included, is marked
        /// handled so it never reaches the box.
        /// </summary>
        private void barcode_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //BackSpace、回车、小键盘数字、小数点

            if ((e.Key == Key.Back)
                || e.Key == Key.Return
                || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                || e.Key == Key.Decimal
                )
            {
            }
            else if (e.Key == Key.Escape)
            {
                // DialogResult can only be set while the window is shown as a dialog, so it is
                // skipped when the window is not visible.
                if (this.IsVisible)
                {
                    this.DialogResult = false;
                }
            }
            else if (e.Key == Key.ImeProcessed)
            {
                Console.WriteLine("过滤 ImeProcessed" + e.Key);
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
                Console.WriteLine("过滤" + e.Key);
            }

        }

        private void barcode_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Any key other than Enter on the button moves focus back to the barcode box and is
        /// swallowed, so typing resumes in the box.
        /// </summary>
        private void Button_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                barcode.Focus();
                e.Handled = true;
            }
        }
        private void Button_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Searches on Enter only when the box is not empty.
            if (e.Key == Key.Return && !string.IsNullOrEmpty(barcode.Text))
            {
                doSearchGoods(barcode.Text);
            }
        }

        private void doSearchGoods(string barcode)
        {
            // The query runs on a pool task so the window stays responsive while the DAO works.
            Task task = new Task(() =>
            {
                SearchGoods(barcode, "");
            });
            task.Start();
        }
        private void SearchGoods(string barcode, string keyword)
        {
            var list = caldeLixDao.GetGoodsList(barcode, keyword);
            // Invoke blocks this task until SearchGoodsFunc finishes on the UI thread, including
            // any confirmation dialog it opens.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelSearchGoods(this.SearchGoodsFunc), list);
        }
        public delegate void DelSearchGoods(List<tbl_GoodsInfo> list);
        public void SearchGoodsFunc(List<tbl_GoodsInfo> list)
        {
            // The first item of a non-empty list is stored and offered; any further matches are
            // ignored.
            if (list != null && list.Any())
            {
                this.goodsInfo = list.First();
                SelectGoodsConfirm(goodsInfo);
            }
            // goodsInfo is still null here only when this list was null or empty and no earlier
            // search in this window stored a match.
            if (goodsInfo == null)
            {
                MessageBox.Show("没有此条码的商品。");
            }

        }
        public tbl_GoodsInfo goodsInfo;

        public void SelectGoodsConfirm(tbl_GoodsInfo goodsInfo)
        {
            // {0:C2} uses the current culture's currency symbol with two decimals, so a price of
            // 3.5 is shown as 3.50 after that symbol.
            String goodsShow = "确定添加\n[" + goodsInfo.goodsName + "(" + String.Format("{0:C2}", goodsInfo.goodsSellPrice) + ")]吗？";

            ConfirmDialogWindow confirmDialog = new ConfirmDialogWindow(goodsShow);
            confirmDialog.Owner = this;
            // ShowDialog blocks until the confirmation closes; any result other than true leaves
            // this window open for another search.
            bool? confirmResult = confirmDialog.ShowDialog();
            if (confirmResult == true)
            {
                this.goodsInfo = goodsInfo;
                if (this.IsVisible)
                {
                    this.DialogResult = true;
                }
            }
        }

        private void barcode_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Starts a search with the box's current text.
                doSearchGoods(this.barcode.Text);
            }
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            // Closes with false, which tells the caller that nothing was chosen.
            this.DialogResult = false;
        }

        private void ClickSearch(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(barcode.Text))
            {
                doSearchGoods(barcode.Text);
            }
        }
    }
}
