/*
 * Pops up a goods search over the local SQLite table tbl_GoodsInfo: a key made only of digits is
 * matched against barcodes, any other key against names, both as a LIKE '%key%' pattern. When the
 * window loads, the matches are counted and the first page of ten rows is read on a LikeTask,
 * whose second delegate binds the result to the list. Paging by buttons or by arrow keys from the
 * keyboard hook reloads mDataTable for mPageNum, and Enter, double-click or OK copy the selected
 * row into mTbl_GoodsInfo and close the dialog with a true result. mPageNum, mTotalPage and
 * mDataTable are shared by every paging path, and the list is always bound to the current
 * mDataTable.
 */
using System.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CaldeLix.control;
using CaldeLix.modelv;
using CaldeLix.utils;
using CaldeLix.parent;
using System.Windows.Interop;
using Keys = System.Windows.Input.Key;
using System.Data.SQLite;
using System.Data.Common;
using CaldeLix.page.settle;
using System.Data.Entity;

namespace CaldeLix.ui.dlg
{
    /// <summary>
    /// SearchResultDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SearchResultDialog : KeyHandlerBaseWindow
    {
        /// <summary>
        /// Rows per page, used both for the page count and for the LIMIT/OFFSET of each query.
        /// </summary>
        private static int M_ONE_PAGE_COUNT = 10;

        /// <summary>
        /// Windows virtual-key codes for Enter and the four arrow keys, matched against the code
        /// passed to the keyboard hook.
        /// </summary>
        private const int VK_RETURN = 0x0D;
        private const int VK_LEFT = 0x25;
        private const int VK_UP = 0x26;
        private const int VK_RIGHT = 0x27;
        private const int VK_DOWN = 0x28;

        private bool isLoaded = false;
        public string mail = "";
        public string comment = "";
        private DataTable mDataTable;
        private SearchResultDialogVM vm;
        private string mKey="";
        public tbl_GoodsInfo mTbl_GoodsInfo;

        private int mPageNum;
        private int mTotalGoodsCount;
        private int mTotalPage;
        
        public SearchResultDialog(string key)
        {
            InitializeComponent();

            vm = (SearchResultDialogVM)this.DataContext;
            mKey = key;

            this.Loaded += myDg_Loaded;
            // Key handling for this dialog comes through this hook callback rather than through
            // WPF key events.
            keyHookProc = new Window_LikeMain.KeyHookProc(KeyHookProcFunc);
        }

        /// <summary>
        /// Reads the row of mDataTable at the list's selected index, so the list must be bound to
        /// that same table in the same order. The price columns go through double.Parse and throw
        /// if a value is empty or not numeric.
        /// </summary>
        private void DoSelect()
        {
            if (orderList.SelectedItem != null)
            {
                DataRow row = mDataTable.Rows[orderList.SelectedIndex];
                string goodsName = row["goodsName"].ToString();
                double price = double.Parse(row["goodsSellPrice"].ToString());

                tbl_GoodsInfo info = new tbl_GoodsInfo();
                info.goodsId = row["goodsId"].ToString();
                info.goodsName = row["goodsName"].ToString();
                info.goodsBarCode = row["goodsBarCode"].ToString();
                info.goodsSellPrice = double.Parse(row["goodsSellPrice"].ToString());
                info.goodsVipSelPrice = double.Parse(row["goodsVipSelPrice"].ToString());
                info.goodsBid = double.Parse(row["goodsBid"].ToString());
                info.goodsUnit = row["goodsUnit"].ToString();

                mTbl_GoodsInfo = info;
                
                Console.WriteLine(goodsName + "" + price);

                this.DialogResult = true;
            }
        }

        
        /// <summary>
        /// nCode is treated as the virtual-key code. Up and Down act only on key-down messages and
        /// keep the selection within the current page's rows; Enter, Left and Right act on any
        /// message type passed in.
        /// </summary>
        public int KeyHookProcFunc(int nCode, int nAction)
        {
            int vkCode = nCode;
            switch (vkCode)
            {
                case VK_RETURN:
                    DoSelect();
                    break;
                case VK_DOWN:
                    if ((nAction == KeyboardEventFlag.WM_KEYDOWN ||
                    nAction == KeyboardEventFlag.WM_SYSKEYDOWN) && mDataTable != null)
                    {
                        orderList.SelectedIndex = Math.Min(mDataTable.Rows.Count - 1, orderList.SelectedIndex + 1);
                        orderList.ScrollIntoView(orderList.SelectedItem);
                    }
                    break;
                case VK_UP:
                    if ((nAction == KeyboardEventFlag.WM_KEYDOWN ||
                    nAction == KeyboardEventFlag.WM_SYSKEYDOWN) && mDataTable != null)
                    {
                        orderList.SelectedIndex = Math.Max(0, orderList.SelectedIndex - 1);
                        orderList.ScrollIntoView(orderList.SelectedItem);
                    }
                    break;
                case VK_LEFT:
                    PrevPage();
                    break;
                case VK_RIGHT:
                    NextPage();
                    break;
                default:
                    break;
            }
            
            return 0;
        }
        
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DoSelect();
        }

        private void DoSearch(bool isFirst,int page)
        {
        }

        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            // The count and the first query run in the task's first delegate and the binding in
            // its second, where list and view model are updated.
            new LikeTask(() =>
            {
                mTotalGoodsCount = getTotalCount(mKey);

                //计算一共有多少个分页
                mTotalPage = mTotalGoodsCount / M_ONE_PAGE_COUNT + ((mTotalGoodsCount % M_ONE_PAGE_COUNT == 0) ? 0 : 1);

                // With no matches mDataTable stays null and the empty notice is shown instead of a
                // list.
                if (mTotalGoodsCount > 0)
                {
                    mPageNum = 1;
                    mDataTable = getSql(mPageNum, mKey);
                }
                return 0;
            }, (ret) =>
            {
                if (mDataTable != null)
                {
                    orderList.DataContext = mDataTable;
                    orderList.SelectedIndex = 0;

                    vm.model.curPage = mPageNum;
                    vm.model.totalPage = mTotalPage;
                }
                else
                {
                    vm.model.Empty = Visibility.Visible;
                }
            }).Run();
        }
        /// <summary>
        /// Runs the same barcode-or-name choice as getSql so the count matches the rows that paging
        /// can reach. The key is bound as a parameter with % wildcards on both sides.
        /// </summary>
        private int getTotalCount(string key)
        {
            int totalCount = 0;

            try
            {
                using (SQLiteConnection sConn = new SQLiteConnection("Data Source=likedb.db;"))
                {
                    string sql = "";
                    if (Utils.IsNumberOnly(key))
                    {
                        sql = "select count(*) from tbl_GoodsInfo where goodsBarCode like @key";
                    }
                    else
                    {
                        sql = "select count(*) from tbl_GoodsInfo where goodsName like @key";
                    }

                    sConn.Open();
                    SQLiteCommand scmd = sConn.CreateCommand();
                    scmd.CommandText = sql;
                    scmd.Parameters.AddWithValue("@key", "%" + key + "%");
                    var num = scmd.ExecuteScalar();
                    totalCount =  int.Parse(num.ToString());

                    Console.Write(totalCount);
                    sConn.Close();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }


            return totalCount;
        }

        /// <summary>
        /// Moves forward only when another page exists. With 23 matches, 23 / 10 = 2: page 1 goes
        /// to 2 by the first test, page 2 goes to 3 because 23 % 10 is 3, and page 3 stays put and
        /// returns.
        /// </summary>
        private void NextPage()
        {
            int _currentPage = mPageNum;
            if (mTotalGoodsCount / M_ONE_PAGE_COUNT > this.mPageNum)
            {
                //未分页完毕，允许点击下一页
                _currentPage++;
            }
            else if (mTotalGoodsCount / M_ONE_PAGE_COUNT == this.mPageNum && mTotalGoodsCount % M_ONE_PAGE_COUNT > 0)
            {
                //最后一页不足一页的会增加一页
                _currentPage++;
            }
            if (_currentPage == mPageNum)
            {
                return;
            }
            mPageNum = _currentPage;
  
            new LikeTask(() =>
            {

                mDataTable = getSql(mPageNum, mKey);
                return 0;
            }, (ret) =>
            {
                if (mDataTable != null)
                {
                    orderList.DataContext = mDataTable;
                    orderList.SelectedIndex = 0;

                    vm.model.curPage = mPageNum;
                }
            }).Run();
        }

        /// <summary>
        /// Loads any page number it is given; the click handlers below check the bounds before
        /// calling it.
        /// </summary>
        private void ShowPage(int page)
        {
            mPageNum = page;

            new LikeTask(() =>
            {

                mDataTable = getSql(mPageNum, mKey);
                return 0;
            }, (ret) =>
            {
                if (mDataTable != null)
                {
                    orderList.DataContext = mDataTable;
                    orderList.SelectedIndex = 0;

                    vm.model.curPage = mPageNum;
                }
            }).Run();
        }

        /// <summary>
        /// Stops at page 1; otherwise steps back and reloads the table.
        /// </summary>
        private void PrevPage()
        {
            if (mPageNum <= 1)
            {
                return;
            }
            mPageNum--;

            new LikeTask(() =>
            {

                mDataTable = getSql(mPageNum, mKey);
                return 0;
            }, (ret) =>
            {
                if (mDataTable != null)
                {
                    orderList.DataContext = mDataTable;
                    orderList.SelectedIndex = 0;
                    vm.model.curPage = mPageNum;
                }
            }).Run();
        }

        /// <summary>
        /// Page numbers start at 1, so page 3 uses OFFSET 20 and returns rows 21 to 30 where they
        /// exist. The limit and offset are built from integers, while the key is bound as a
        /// parameter.
        /// </summary>
        private DataTable getSql(int pageNo,string key)
        {
            DataTable dt = null;

            try
            {
                using (SQLiteConnection sConn = new SQLiteConnection("Data Source=likedb.db;"))
                {
                    sConn.Open();

                    DataSet ds = new DataSet();

                    String sql;
                    if (Utils.IsNumberOnly(key))
                    {
                        sql = "select * from tbl_GoodsInfo where goodsBarCode like @key limit " + M_ONE_PAGE_COUNT + " offset " + (pageNo-1)* M_ONE_PAGE_COUNT;
                    }
                    else
                    {
                        sql = "select * from tbl_GoodsInfo where goodsName like @key limit " + M_ONE_PAGE_COUNT + " offset " + (pageNo-1) * M_ONE_PAGE_COUNT;
                    }

                    SQLiteDataAdapter adapter = new SQLiteDataAdapter();
                    adapter.SelectCommand = new SQLiteCommand();
                    adapter.SelectCommand.CommandText = sql;
                    adapter.SelectCommand.Parameters.AddWithValue("@key", "%" + key + "%");
                    adapter.SelectCommand.Connection = sConn;
					SQLiteCommandBuilder cb = new SQLiteCommandBuilder(adapter);
                    adapter.Fill(ds);
                    // The fill puts the select result into the first table of the DataSet, which
                    // is the table returned.
                    dt = ds.Tables[0];

                    sConn.Close();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }


            return dt;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            mail = "";
            // Setting DialogResult closes the dialog and marks it cancelled, so mTbl_GoodsInfo is
            // not to be used.
            this.DialogResult = false;
        }

        private void ClickNextPage(object sender, RoutedEventArgs e)
        {
            // mTotalPage is 0 while nothing was found, which blocks paging on an empty result.
            if (mTotalPage <= 0 || mPageNum >= mTotalPage)
            {
                return;
            }
            ShowPage(mPageNum + 1); 
        }

        private void ClickPrePage(object sender, RoutedEventArgs e)
        {
            if (mTotalPage <= 0 || mPageNum <= 1)
            {
                return;
            }
            ShowPage(mPageNum - 1);
        }

        private void ClickFirstPage(object sender, RoutedEventArgs e)
        {
            // Jumps to page 1 unless the list is empty or already on it.
            if (this.mTotalPage <= 0 || this.mPageNum == 1)
            {
                return;
            }
            ShowPage(1); 
        }

        private void ClickLastPage(object sender, RoutedEventArgs e)
        {
            // Jumps to the last page unless the list is empty or already there.
            if (this.mTotalPage <= 0 || this.mPageNum == this.mTotalPage)
            {
                return;
            }
            ShowPage(mTotalPage); 
        }

        private void orderList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoSelect();
        }
    }
}
