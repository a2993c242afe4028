/*
 * Lets the user pick a label template, either from the local JSON files in the "label" folder or
 * after syncing newer templates from a server. Loading runs on a background Task, and the file
 * list is passed to the UI thread through the Dispatcher, which builds the GoodsLabel rows and
 * preselects the template saved under KEY_LABEL_TEMPLATE. The download button shows the progress
 * row and starts a background sync that reports each step back through the Dispatcher. At step 100
 * the row is hidden, the list is rebuilt and isDownloading is cleared. While a sync runs, OK,
 * Cancel and Escape do nothing.
 */
using CaldeLix.bean;
using CaldeLix.bean.db;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CaldeLix.ui
{
    /// <summary>
    /// Dlg_Shelf_Label_Setting.xaml 的交互逻辑
    /// </summary>
    public partial class Dlg_Shelf_Label_Setting : System.Windows.Window
    {
        /// <summary>
        /// The selection result is read from goodsLabel and labelNm after DialogResult is set to
        /// true. labelNm stays "" when the dialog is cancelled.
        /// </summary>
        public OrderInfo orderInfo;
        public ObservableCollection<GoodsLabel> GOODS_LABEL_LIST
        {
            get
            {
                return _goodsLabelList;
            }
            set
            {
                _goodsLabelList = value;
            }
        }
        public GoodsLabel goodsLabel;
        public string labelNm = "";
        /// <summary>
        /// Only LabelListFunc, on the UI thread, adds to this collection, and it never clears it;
        /// UpdateProgress clears it before each reload, otherwise rows would duplicate.
        /// </summary>
        private ObservableCollection<GoodsLabel> _goodsLabelList = new ObservableCollection<GoodsLabel>();
        private string mShopId;
        /// <summary>
        /// Set by GetOnlineLabelList and cleared only when progress reaches 100, so one sync runs
        /// at a time and the dialog cannot be closed mid-download.
        /// </summary>
        private bool isDownloading;

        public Dlg_Shelf_Label_Setting()
        {
            InitializeComponent();
            this.Loaded += Windows_HangUp_Loaded;
        }

        private void Windows_HangUp_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            main_grid.Focus();
            // Row 0 holds the sync progress bar; it stays collapsed until ClickDownLoad expands
            // it.
            MainGrid.RowDefinitions[0].Height = new GridLength(0);
            GetLabelList();
            // mShopId is read here but only used later by stepCheckNeedUpdate, so its order
            // relative to GetLabelList does not matter.
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
        }

        private void ClickCancel(object sender, System.Windows.RoutedEventArgs e)
        {
            if (isDownloading)
            {
                return;
            }
            this.DialogResult = false;
        }

        private void ClickOK(object sender, System.Windows.RoutedEventArgs e)
        {
            if (isDownloading)
            {
                return;
            }
            this.DoSelect();
        }

        private void DoSelect()
        {
            // With no row selected (SelectedIndex -1), Enter or OK leaves the dialog open.
            if (datagrid.SelectedIndex != -1)
            {
                goodsLabel = datagrid.SelectedItem as GoodsLabel;
                labelNm = goodsLabel.fname;
                this.DialogResult = true;
            }
        }

        private void MainKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    {
                        this.DoSelect();
                        break;
                    }
                case Key.Up:
                    {
                        DoUp();
                        break;
                    }
                case Key.Down:
                    {
                        DoDown();
                        break;
                    }
                case Key.Escape:
                    {
                        if (isDownloading)
                        {
                            return;
                        }
                        this.DialogResult = false;
                        break;
                    }
                case Key.Right:
                    {
                        break;
                    }
                default: break;
            }
        }

        private void DoUp()
        {
            // Moving up from row 0 leaves the selection at 0; with nothing selected, the first
            // press selects row 0 rather than moving.
            if (GOODS_LABEL_LIST.Count > 0)
            {
                if (datagrid.SelectedIndex == -1)  // select 1
                {
                    datagrid.SelectedIndex = 0;
                }
                else if ((datagrid.SelectedIndex - 1) > -1)
                {
                    datagrid.SelectedIndex = datagrid.SelectedIndex - 1;
                    datagrid.ScrollIntoView(datagrid.SelectedItem);
                }
            }
        }

        private void DoDown()
        {
            if (GOODS_LABEL_LIST.Count > 0)
            {
                if (datagrid.SelectedIndex == -1)  // select 1
                {
                    datagrid.SelectedIndex = 0;
                }
                else if ((datagrid.SelectedIndex + 1) < GOODS_LABEL_LIST.Count)
                {
                    datagrid.SelectedIndex = datagrid.SelectedIndex + 1;
                    datagrid.ScrollIntoView(datagrid.SelectedItem);
                }
            }
        }

        private void GetLabelList()
        {
            var ts = new Task(() =>
            {
                GetLabelListTask();
            });
            ts.Start();
        }

        private void GetLabelListTask()
        {
            // The relative path resolves against the process's current directory, not the
            // executable's folder.
            var d = new System.IO.DirectoryInfo("label");
            var fl = new List<string>();
            if (d.Exists)
            {
                var fs = d.GetFiles("label_*.json");
                foreach (var item in fs)
                {
                    // Entries take the form "label//label_x.json", and KEY_LABEL_TEMPLATE must
                    // hold exactly this string to be preselected.
                    fl.Add("label//" + item.Name);
                }
            }
            // Invoke blocks this background task until the UI thread has added every label,
            // because the collection and datagrid may only be touched there.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new DelLabelListFunc(LabelListFunc), fl);
        }

        //标签列表
        public delegate void DelLabelListFunc(List<string> fileNmList);
        public void LabelListFunc(List<string> fileNmList)
        {
            string keyTemplateFs = Utils.GetLocalVal("KEY_LABEL_TEMPLATE");

            // Stays -1 when the saved template is empty or matches no file, and then no row is
            // selected.
            int seededLabelIndex = -1;
            int ind = 0;
            foreach (var item in fileNmList)
            {
                var l = GoodsLabel.Create(item);
                _goodsLabelList.Add(l);
                if (!string.IsNullOrEmpty(keyTemplateFs) && keyTemplateFs.Equals(item))
                {
                    seededLabelIndex = ind;
                }
                ind++;
            }

            if (seededLabelIndex != -1)
            {
                datagrid.SelectedIndex = seededLabelIndex;
                // Scrolling only works once the rows exist, which is why it comes after the loop
                // has filled the bound collection.
                datagrid.ScrollIntoView(datagrid.SelectedItem, datagrid.Columns[0]);
            }
        }

        private void GetOnlineLabelList()
        {

            if (isDownloading)
            {
                return;
            }
            isDownloading = true;
            var ts = new Task(() =>
            {
                stepCheckNeedUpdate();
            });
            ts.Start();
        }

        //更新列表
        public delegate void DelOnlineLabelListFunc(int step, string progress);

        private void updateGetOnlineLabelProgress(int step, string progress)
        {
            // Called from the sync task; Invoke waits for the UI update, so progress messages
            // appear in order.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new DelOnlineLabelListFunc(OnlineLabelListFunc), step, progress);
        }

        private void UpdateProgress(int step, string msg)
        {
            sync_progress.Value = step;
            sync_progress_txt.Text = msg;
            // Step 100 is the single completion signal sent on both success and failure, so the
            // reload and the reset of isDownloading happen in either case.
            if (step == 100)
            {
                MainGrid.RowDefinitions[0].Height = new GridLength(0);
                GOODS_LABEL_LIST.Clear();
                GetLabelList();
                isDownloading = false;
            }
        }

        public void OnlineLabelListFunc(int step, string progress)
        {
            UpdateProgress(step, progress);
        }

        //第一步，查询是否有更新
        private void stepCheckNeedUpdate()
        {
            WebClient dlTask = new WebClient();
            Uri defLabelUri = new Uri("http://labels.example/label/list.json");
            Uri customLabelUri = new Uri("http://labels.example/label/custom/list_" + mShopId + ".json");
            try
            {
                updateGetOnlineLabelProgress(5, "开始检查模板的信息。");
                try
                {
                    // Tries the shop-specific list first. Any exception, such as a missing file
                    // for this shop id, falls back to the default list. A failure there jumps to
                    // the outer catch.
                    dlTask.DownloadFile(customLabelUri, "list.json");
                }
                catch (Exception ex1)
                {
                    dlTask.DownloadFile(defLabelUri, "list.json");
                }

                // list.json is written to and read from the current directory, and each sync
                // overwrites it.
                string jsonStr = System.IO.File.ReadAllText("list.json");
                LabelInfo info = (LabelInfo)RestSharp.SimpleJson.DeserializeObject(jsonStr, typeof(LabelInfo));
                updateGetOnlineLabelProgress(10, "模板的信息读取完毕");
                int listSize = info.list.Count;
                int i = 0;

                if (!System.IO.Directory.Exists("label"))
                {
                    System.IO.Directory.CreateDirectory("label");
                }

                foreach (LabelVer item in info.list)
                {
                    ++i;
                    // Integer division: with 3 templates 80 / 3 = 26, so progress runs 36, 62, 88.
                    // With more than 80 templates 80 / listSize is 0 and the bar stays at 10. An
                    // empty list skips the loop, so there is no division by zero.
                    updateGetOnlineLabelProgress(10 + (80 / listSize * i), i + "/ " + listSize + "更新中");

                    string fileJson = "label/" + item.name + ".json";
                    string filePic = "label/" + item.name + ".png";
                    // Names that resolve outside the label folder, for example through "..", are
                    // skipped, and nothing is downloaded for them.
                    if (!IsInLabelFolder(fileJson) || !IsInLabelFolder(filePic))
                    {
                        continue;
                    }
                    // A missing local JSON is always downloaded. A failed PNG download is ignored,
                    // so a template can exist without its picture.
                    if (!System.IO.File.Exists(fileJson))
                    {
                        dlTask.DownloadFile(new Uri(info.url + item.name + ".json"), fileJson);
                        try
                        {
                            dlTask.DownloadFile(new Uri(info.url + item.name + ".png"), filePic);
                        }
                        catch (Exception ex1)
                        {

                        }
                        continue;
                    }
                    else
                    {
                        GoodsLabel localObj = (GoodsLabel)RestSharp.SimpleJson.DeserializeObject(System.IO.File.ReadAllText(fileJson), typeof(GoodsLabel));
                        // Re-downloads only when the server version is higher, so equal or newer
                        // local files are kept.
                        if (localObj.ver < item.ver)
                        {
                            dlTask.DownloadFile(new Uri(info.url + item.name + ".json"), fileJson);
                            try
                            {
                                dlTask.DownloadFile(new Uri(info.url + item.name + ".png"), filePic);
                            }
                            catch (Exception ex1)
                            {

                            }
                            continue;
                        }
                    }
                }
                updateGetOnlineLabelProgress(99, "恭喜！,您的标签模板已经是最新的了。");
                // Holds the 99 message on screen for a second before step 100 collapses the
                // progress row.
                Thread.Sleep(1000);
                updateGetOnlineLabelProgress(100, "恭喜！,您的标签模板已经是最新的了。");
            }
            catch (Exception ex)
            {
                // Any failure, whether network, JSON parsing or file I/O, ends the whole sync.
                // Templates already downloaded stay, and the local list is still reloaded at step
                // 100.
                updateGetOnlineLabelProgress(99, "出了点错，请检查网络。");
                Thread.Sleep(1000);
                updateGetOnlineLabelProgress(100, "出了点错，请检查网络。");
            }
        }

        private static bool IsInLabelFolder(string path)
        {
            try
            {
                // A trailing separator is added so that a sibling folder such as "labels" does not
                // pass the prefix test. Any exception from path resolution counts as outside.
                string baseDir = System.IO.Path.GetFullPath("label").TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                string full = System.IO.Path.GetFullPath(path);
                return full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ClickDownLoad(object sender, System.Windows.RoutedEventArgs e)
        {
            // Expands the progress row before the sync starts; UpdateProgress collapses it again
            // at step 100.
            MainGrid.RowDefinitions[0].Height = new GridLength(2, GridUnitType.Star);
            GetOnlineLabelList();
        }
    }
}
