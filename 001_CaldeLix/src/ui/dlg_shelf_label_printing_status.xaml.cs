/*
 * A WPF dialog that shows the progress of an asynchronous XPS print job and lets the user cancel
 * it. The constructor keeps the XpsDocumentWriter and the total page count, and the Loaded handler
 * fills the page counters. The two public handlers match the writer's WritingProgressChanged and
 * WritingCompleted event signatures: one updates the current page and the other reports the
 * outcome to the owner window and closes. A separate routine scans a "label" folder for JSON files
 * on a background task and hands the list back to the UI thread.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Xps;
using System.Windows.Documents.Serialization;
using System.Collections.ObjectModel;
using CaldeLix.utils;
using System.Windows.Threading;

namespace CaldeLix.ui
{
    /// <summary>
    /// Dlg_Shelf_Label_Printing_Status.xaml 的交互逻辑
    /// </summary>
    public partial class Dlg_Shelf_Label_Printing_Status : Window
    {
        public string labelNm = "";
        private XpsDocumentWriter writer;
        private int totalPageCount;
        public CaldeLix.bean.db.OrderInfo orderInfo;

        public CaldeLix.utils.GoodsLabel goodsLabel;

        public void OnWritingProgressChanged(object sender, WritingProgressChangedEventArgs e)
        {
            // e.Number is the page number the writer reports as written, so the counter follows
            // the print job page by page.
            this.curPage.Text = e.Number.ToString();

        }
        public void onWritingCompleted(object sender, WritingCompletedEventArgs e)
        {

            // The owner is a Window_Print, or the main window when the print page runs in its
            // tab. Both outcomes are reported to it.
            if (e.Cancelled == true)
            {
                ShowOwnerMessage("打印取消", 1);
            }
            else
            {
                ShowOwnerMessage("打印完成", 0);

            }

            // Setting DialogResult closes a dialog shown with ShowDialog; it is true for both
            // outcomes, so only the owner message tells a cancel from a completion.
            this.DialogResult = true;

        }

        private void ShowOwnerMessage(string msg, int level)
        {
            // Any owner that is not a Window_Print is cast to Window_LikeMain, so Owner must be
            // one of these two types by the time printing ends, or the cast throws.
            if (this.Owner is CaldeLix.page.Window_Print)
            {
                ((CaldeLix.page.Window_Print)this.Owner).ShowMessage(msg, level);
            }
            else
            {
                ((Window_LikeMain)this.Owner).ShowMessage(msg, level);
            }
        }


        private ObservableCollection<GoodsLabel> _goodsLabelList = new ObservableCollection<GoodsLabel>();
        public ObservableCollection<GoodsLabel> GOODS_LABEL_LIST
        {
            get { return _goodsLabelList; }
            set { _goodsLabelList = value; }
        }

        public Dlg_Shelf_Label_Printing_Status(XpsDocumentWriter writer, int totalPage)
        {
            InitializeComponent();
            this.writer = writer;
            this.totalPageCount = totalPage;
            Loaded += new RoutedEventHandler(Windows_Loaded);
        }


        private void Windows_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows page 1 before the writer raises its first progress event.
            curPage.Text = "1";
            totalPage.Text = this.totalPageCount.ToString();
            
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            // CancelAsync only asks the writer to stop; the result arrives later through
            // onWritingCompleted with Cancelled set to true.
            writer.CancelAsync();
            
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
           
        }

        private void DoSelect()
        {
           
        }

        private void MainKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                     DoSelect();
                   break;
                case Key.Up:
                    DoUp();
                    break;
                case Key.Down:
                    DoDown();
                    break;
                case Key.Escape:
                    // Escape closes the dialog with a false result.
                    this.DialogResult = false;
                    break;
                case Key.Right:
                    break;

                default:
                    break;
            }
        }



        private void DoUp()
        {




        }

        private void DoDown()
        {


        }


        private void GetLabelList()
        {
            // The folder scan runs on a thread-pool task, so file access stays off the UI thread.
            Task tk = new Task(() =>
            {
                GetLabelListTask();

            });

            tk.Start();
        }

        private void GetLabelListTask()
        {

            // The relative path resolves against the process's current directory; if the folder is
            // missing, an empty list is still delivered.
            DirectoryInfo theFolder = new DirectoryInfo("label");
            List<string> fileNmList = new List<string>();

            if (theFolder.Exists)
            {
                foreach (FileInfo NextFile in theFolder.GetFiles("*.json"))
                {
                    // For example, a file named a.json is stored as "label//a.json".
                    fileNmList.Add("label//" + NextFile.Name);
                }
            }

            // Invoke blocks the background task until LabelListFunc has run on the UI thread with
            // the list as its only argument.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                       new DelLabelListFunc(LabelListFunc), fileNmList);

            return;


        }

        public delegate void DelLabelListFunc(List<string> fileNmList);


        public void LabelListFunc(List<string> fileNmList)
        {
        }


    }
}
