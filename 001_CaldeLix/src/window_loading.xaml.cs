/*
 * Splash dialog that runs a fixed series of DAO calls on a background task once its progress bar
 * loads. It reports 5, 20, 30, 40 and finally 100 with the same loading message, and each report
 * is marshalled to the UI thread through Dispatcher.Invoke.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CaldeLix.dao;

namespace CaldeLix
{
    /// <summary>
    /// Window_Loading.xaml の相互作用ロジック
    /// </summary>
    public partial class Window_Loading : Window
    {
        public Window_Loading()
        {
            InitializeComponent();
            // A Maximum of 100 makes each step value read as a percentage.
            sync_progress.Maximum = 100;
        }

        #region 进度条控制
        private void sync_progress_Loaded(object sender, RoutedEventArgs e)
        {
            // The work runs off the UI thread so the bar can repaint between steps.
            Task task = new Task(() =>
            {
                try
                {
                    downloadShop();
                }
                catch (Exception)
                {
                    // The exception itself is dropped; only the false result reaches the caller.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.DialogResult = false; }));
                }

            });

            task.Start();
        }

        private void downloadShop()
        {
            // Invoke takes the first argument separately and the rest as a params array, so this
            // call passes (5, message) to LoadingFunc.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(this.LoadingFunc), 5, new Object[] { "正在载入程序..." });
            // Each 100 ms pause lets the bar show a step before the next call starts.
            Thread.Sleep(100);
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(this.LoadingFunc), 20, new Object[] { "正在载入程序..." });
            Thread.Sleep(100);

            caldeLixDao.CountOrderDetail();

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(this.LoadingFunc), 30, new Object[]{"正在载入程序..."});
            Thread.Sleep(100);

            caldeLixDao.CountGoodsInfo();

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(this.LoadingFunc), 40, new Object[] { "正在载入程序..." });
            Thread.Sleep(100);

            // Runs a barcode scan with fixed arguments, and its result is not used.
            caldeLixDao.ScanBarcode("1234567890123", "000001");

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(this.LoadingFunc), 100, new Object[] { "正在载入程序..." });

        }
        #endregion

        private void UpdateProgress(int step, String msg)
        {
            // Touches controls, so this must run on the UI thread.
            sync_progress.Value = step;
            this.sync_progress_txt.Text = msg;
        }

        public delegate void DeleLoadingFunc(int step, string msg);
        public void LoadingFunc(int step, string msg)
        {
            UpdateProgress(step, msg);
            // Reaching 100 closes the window with DialogResult true. This only works when the
            // window was opened with ShowDialog. If a DAO call throws, the task stops before 100
            // and the window closes with DialogResult false.
            if (step == 100)
            {
                this.DialogResult = true;
            }
        }
    }


}
