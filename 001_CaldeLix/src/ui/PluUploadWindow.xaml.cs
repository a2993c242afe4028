/*
 * Shows the progress of sending one goods record to an electronic scale. On load it reads the shop
 * id, looks up the shop and passes shop and goods to DaHuaPluUploadHelper. The helper's progress
 * callbacks are moved onto the UI thread and applied to the view model. Enter or Escape closes the
 * dialog only once the busy indicator is hidden.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CaldeLix.dao;
using CaldeLix.model;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// PluUploadWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PluUploadWindow : Window
    {
        public delegate void DeleProgressFunc(string[] obj);

        private Alipay payObj = null;

        private modelv.PluUploadVM vm;
        private tbl_GoodsInfo mGoodsinfo;
        private SocketClientManager socket;
        private string mShopId;

        public PluUploadWindow(tbl_GoodsInfo goodsInfo)
        {
            InitializeComponent();
            mGoodsinfo = goodsInfo;
            // Every later vm.model access depends on this cast, so a DataContext that is not a
            // PluUploadVM fails here.
            vm = (modelv.PluUploadVM)this.DataContext;
            Loaded += Window_Loaded;
        }

        #region window

        private void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            theGrid.Focus();
            // Runs after mShopId is read, because DoUpLoadTask looks up the shop by that id.
            DoUpLoadTask();
        }

        #endregion

        private void DoUpLoadTask()
        {
            vm.model.IsBusy = Visibility.Visible;

            // Progress "3" with error flag "0" only sets the messages, so the busy state stays on.
            UpdateProgress(new string[] { "3", "正在连接电子秤" ,"","0"});

            tbl_ShopInfo tshop = caldeLixDao.GetShopInfo(mShopId);
            // The callback is set before Start so that updates raised by Start reach this window.
            DaHuaPluUploadHelper duUploadHelper = new DaHuaPluUploadHelper(tshop, mGoodsinfo)
            {
                progressUpdateProc = new DaHuaPluUploadHelper.ProgressUpdateProc(CallUpdateProgress)
            };

            duUploadHelper.Start(); 
        }

        private string GetAddressIP()
        {
            string AddressIP = string.Empty;

            // Each IPv4 match overwrites the last, so the result is the final IPv4 address, or
            // empty if there is none.
            foreach (IPAddress _IPAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (_IPAddress.AddressFamily.ToString() == "InterNetwork")
                {
                    AddressIP = _IPAddress.ToString();
                }
            }

            return AddressIP;
        }

        public void SoCallback(IAsyncResult ar)
        {
        }

        private void CallUpdateProgress(String[] args)
        {
            // Invoke waits until the update has run on the UI thread, so view model changes happen
            // there whichever thread the helper calls from.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleProgressFunc(ProgressFunc), args);
        }

        public void ProgressFunc(string[] obj)
        {
            UpdateProgress(obj);

        }

        /// <summary>
        /// The array holds progress, detail message, message and error flag, for example
        /// {"100","...","","0"} hides busy and shows success; a non-numeric [0] or [3] makes
        /// int.Parse throw.
        /// </summary>
        private void UpdateProgress(String[] progressData)
        {
            vm.model.MSG_EX = progressData[1];
            vm.model.MSG = progressData[2];

            if (int.Parse(progressData[0]) == 100)
            {
                vm.model.IsBusy = Visibility.Collapsed;
                vm.model.IsPayOK = Visibility.Visible;
            }

            if (int.Parse(progressData[3]) == 1)
            {
                vm.model.IsBusy = Visibility.Collapsed;
                vm.model.IsError = Visibility.Visible;
            }
        }

        private void Dlg_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                case Key.Return:
                    // While busy these keys do nothing, so the dialog cannot close during an
                    // upload.
                    if (vm.model.IsBusy == Visibility.Collapsed)
                    {
                        DialogResult = false;
                    }
                    break;
            }
        }
    }
}
