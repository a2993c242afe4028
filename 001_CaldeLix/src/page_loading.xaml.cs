/*
 * Shows a loading page whose progress bar moves through fixed steps while a background task runs
 * three caldeLixDao calls in turn. Each step is sent to the UI thread through the dispatcher into
 * LoadingFunc. When the value reaches 100, the owner's pageFinishProc callback is told the loading
 * page is finished.
 */
using CaldeLix.dao;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using RestSharp;

namespace CaldeLix {
    /// <summary>
    /// Page_Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Loading : Page {
        /// <summary>
        /// Matches LoadingFunc so Dispatcher.Invoke can pass the step and message to it.
        /// </summary>
        public delegate void DeleLoadingFunc(Int32 step, String msg);


        /// <summary>
        /// Must be set before the final step; if it is null at 100, nothing is signalled.
        /// </summary>
        public Consts.Page_Finish_Proc pageFinishProc;

        private Window_Login _parentWin = null;

        public Window_Login ParentWindow
        {
            get { return this._parentWin; }
            set { this._parentWin = value; }
        }
        public Page_Loading() {
            
            InitializeComponent();
            this.sync_progress.Maximum = 100;
        }


        /// <summary>
        /// The work runs off the UI thread so the bar can redraw, and it starts again each time
        /// this handler runs.
        /// </summary>
        private void sync_progress_Loaded(object sender, RoutedEventArgs e) {
            new System.Threading.Tasks.Task(() => {
                downloadShop();
            }).Start();
        }


        private void downloadShop() {

            // Invoke waits until the UI update has run, so the steps always appear in order.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(LoadingFunc), 5, "正在载入程序...");
            System.Threading.Thread.Sleep(50);

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(LoadingFunc), 20, "正在载入程序...");
            System.Threading.Thread.Sleep(50);

            // Exceptions are swallowed, so a failing call never stops the bar from reaching 100.
            try {
                caldeLixDao.CountOrderDetail();
            } catch(Exception ex) {
            }

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(LoadingFunc), 30, "正在载入程序...");
            System.Threading.Thread.Sleep(50);

            try {
                caldeLixDao.CountGoodsInfo();
            } catch (Exception ex) {
            }

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(LoadingFunc), 40, "正在载入程序...");
            System.Threading.Thread.Sleep(50);

            try {
                caldeLixDao.ScanBarcode("1234567890123", "000001");
            } catch (Exception ex) {

            }

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleLoadingFunc(LoadingFunc), 100, "正在载入程序...");
        }

        private void UpdateProgress(Int32 step, String msg) {
            this.sync_progress.Value = step;
            this.sync_progress_txt.Text = msg;
        }

        public void LoadingFunc(Int32 step, String msg) {

            UpdateProgress(step, msg);
            // Only a step of exactly 100 ends loading; steps 5, 20, 30 and 40 just move the bar.
            if (step == 100 && pageFinishProc != null)  pageFinishProc(Consts.PAGE_ID.PID_LOADING);
        }
    }

}
