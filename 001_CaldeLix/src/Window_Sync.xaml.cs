/*
 * Downloads shop data from the server and stores it locally while a progress bar reports each
 * stage. When the progress bar loads it starts downloadShop, which reads the shop ID, tablet
 * serial number and last sync time saved earlier. With no sync time it requests everything;
 * otherwise it requests only the changes. The async callback saves the result through caldeLixDao,
 * looks up the user by phone and shop, and stores the user ID and name as temporary values.
 * Progress goes to the UI thread through SyncFunc: reaching 100 closes the dialog with true, and a
 * failed request closes it with false.
 */
using CaldeLix.dao;
using CaldeLix.utils;
using RestSharp;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CaldeLix
{
    /// <summary>
    /// Window_Sync.xaml 的交互逻辑
    /// </summary>
    public partial class Window_Sync : Window
    {
        /// <summary>
        /// Carries a {percent, message} pair to SyncFunc through the dispatcher.
        /// </summary>
        public delegate void DeleSycFunc(string[] obj);

        public Window_Sync()
        {
            InitializeComponent();
            // Every progress value sent by this class is a percentage from 0 to 100.
            sync_progress.Maximum = 100;
        }

        private void downloadShop()
        {
            // Runs directly on the UI thread, before any request is sent.
            UpdateProgress(new string[] { "1", "准备开始同步。" });
            string shopId = Utils.GetLocalVal("SHOP_ID");
            string phone = Utils.GetTmpVal("PHONE_NUM");
            string tabletSerialnNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            string lastDownloadSynTime = Utils.GetLocalVal("LAST_DOWNLOAD_SYN_TIME");
            Utils.ShowDebug("shopId " + shopId);
            Utils.ShowDebug("phone " + phone);
            Utils.ShowDebug("tabletSerialnNumber " + tabletSerialnNumber);
            Utils.ShowDebug("lastDownloadSynTime " + lastDownloadSynTime);

            RestClient client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/cashier/downloadShopInfo/{shopid}", Method.GET);

            // An empty sync time marks the first download: initShopFlg 1 asks for full data, while
            // 0 plus the stored time asks only for changes since then.
            if (String.IsNullOrEmpty(lastDownloadSynTime))
            {
                request.AddParameter("initShopFlg", "1");
            }
            else
            {
                request.AddParameter("initShopFlg", "0");
                request.AddParameter("lastDownloadSynTime", lastDownloadSynTime);
            }
            request.AddParameter("tabletSerialnNumber", tabletSerialnNumber);
            request.AddUrlSegment("shopid", shopId);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            UpdateProgress(new string[] { "5", "正在向服务器发起同步请求。" });
            // execute the request
            client.ExecuteAsync<bean.response.DownloadShopInfoRes>(request, response =>
            {
                // The callback runs off the UI thread, so each progress update goes through the
                // dispatcher; 80 is shown as soon as any response arrives, before it is checked.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Window_Sync.DeleSycFunc(SyncFunc), new String[] { "80", "数据下载完毕，正准备更新。" });
                bean.response.DownloadShopInfoRes res = response.Data;
                if ((response.StatusCode != System.Net.HttpStatusCode.OK) || (res == null))
                {
                    // On failure nothing is saved; the bar drops to 0 and the dialog closes with
                    // false on the UI thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        UpdateProgress(new string[] { "0", "同步失败。" });
                        DialogResult = false;
                    }));
                    return;
                }
                // The same empty-time test that chose the request mode also tells SaveShopInfo
                // whether this is the initial load.
                if (String.IsNullOrEmpty(lastDownloadSynTime))
                {
                    // 初次下载。
                    caldeLixDao.SaveShopInfo(res, true);
                }
                else
                {
                    caldeLixDao.SaveShopInfo(res, false);
                }
                // The lookup runs on the data just saved; if no user matches the phone and shop,
                // USER_ID and USER_NM keep their earlier values.
                tbl_UserInfo userInfo = caldeLixDao.GetUserInfo(phone, shopId);
                if (userInfo != null)
                {
                    tbl_PersonInfo personInfo = caldeLixDao.GetPersonInfo(userInfo.personId);
                    Utils.SetTmpVal("USER_ID", userInfo.userId);
                    Utils.SetTmpVal("USER_NM", personInfo.personName);
                }
                // Only this final update reaches 100, which SyncFunc treats as success.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Window_Sync.DeleSycFunc(SyncFunc), new String[] { "100", "数据更新成功。" });
            });

        }

        /// <summary>
        /// Starting the sync here ensures the bar exists before UpdateProgress writes to it.
        /// </summary>
        private void sync_progress_Loaded(object sender, RoutedEventArgs e)
        {
            downloadShop();
        }

        private void UpdateProgress(string[] progressData)
        {
            // progressData[0] must parse as an integer; Int32.Parse throws on anything else.
            sync_progress.Value = Int32.Parse(progressData[0]);
            sync_progress_txt.Text = progressData[1];
        }

        public void SyncFunc(string[] obj)
        {
            UpdateProgress(obj);
            // Compared as a string, so only exactly "100" closes the dialog; any other value just
            // updates the bar and text.
            if (obj[0].Equals("100"))
            {
                DialogResult = true;
            }
        }
    }
}
