/*
 * Runs a one-shot repair of the main application after the user confirms on load. It downloads a
 * JSON manifest into the working directory and deserializes it into updateInfo, whose flist pairs
 * archive entry names with destination paths. It then downloads the archive into the repair
 * folder, backs up each existing destination into repair/backup, extracts the archive and copies
 * each extracted file over its destination, restoring backups if any copy throws. Each step is
 * started from the previous WebClient completion callback, and every step after the manifest reads
 * updateInfo. Failures show a message with either Retry, which restarts from the manifest, or OK,
 * which launches the application.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;
using RestSharp;
using System.Windows.Threading;

namespace CaldeLixRepair
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Must match the target file name passed in stepCheckNeedUpdate, because the callback
        /// reads the manifest back by this name.
        /// </summary>
        private const string UPDATE_JSON_NAME = "repair.json";
        private const string MAIN_APP = "caldelix.exe";
        /// <summary>
        /// All of these paths are relative, so they resolve against the process working directory.
        /// </summary>
        private const string UPDATE_TMP_FOLDER = "repair";
        private const string UPDATE_TMP_ZIP_FILE = "repair.zip";
        /// <summary>
        /// Backups are named by copyInfo.src, so two manifest entries with the same src share one
        /// backup file.
        /// </summary>
        private const string UPDATE_TMP_ROLL_BACK_FOLDER = "repair/backup";
        
        /// <summary>
        /// Set only when the manifest download succeeds; the download, backup, copy and cleanup
        /// steps all dereference it, so they must run after that.
        /// </summary>
        private UpdateInfo updateInfo;
        /// <summary>
        /// Filled from flist as src to dest; with a duplicate src, the last dest wins.
        /// </summary>
        private Dictionary<string, string> fileDic = new Dictionary<string, string>();
        
        public MainWindow()
		{
			InitializeComponent();

            // A maximum of 100 lets download percentages and the final value of 100 be shown
            // without scaling.
            sync_progress.Maximum = 100.0;

            // Insert code required on object creation below this point.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        /// <summary>
        /// The repair chain starts only on Yes; No closes the window without touching any file.
        /// </summary>
        public void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            MessageBoxResult md = MessageBox.Show("将为您自动修复【立刻收银】，确定吗？", "自动修复", MessageBoxButton.YesNo);
            if (md == MessageBoxResult.Yes )
            {
                stepCheckNeedUpdate();
            }
            else
            {
                this.Close();
            }
        }

        //更新进度
        private void UpdateProgress(Int32 step, string msg)
        {
            // Called from WebClient events, which are raised back on the UI thread that started
            // the download, so controls can be set directly.
            sync_progress.Value = step;
            sync_progress_txt.Text = msg;
        }

        private void UploadProgressCallback(Object sender, UploadProgressChangedEventArgs e)
        {
            Console.WriteLine("{0}    uploaded {1} of {2} bytes. {3} % complete...",
                (String)e.UserState, e.BytesSent, e.TotalBytesToSend, e.ProgressPercentage);
        }

        
        //解压文件到指定路径，不带目录
        private static void UnZipFile(string zipFilePath)
        {
            // A missing archive only logs and returns without throwing, so the caller's catch does
            // not see it.
            if (!File.Exists(zipFilePath))
            {
                Console.WriteLine("Cannot find file '{0}'", zipFilePath);
                return;
            }

            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    Console.WriteLine(theEntry.Name);

                    // For an entry named lib/a.dll, directoryName is lib and fileName is a.dll,
                    // and the file is written to repair/lib/a.dll.
                    string directoryName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);

                    if (directoryName.Length > 0)
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // Directory entries have an empty file name and produce no file.
                    if (fileName != String.Empty)
                    {
                        using (FileStream streamWriter = File.Create(UPDATE_TMP_FOLDER + "/" + theEntry.Name))
                        {
                            // Read returns 0 at the end of the current entry, not of the archive,
                            // so this loop copies one entry in chunks of up to 2048 bytes.
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void sync_progress_Loaded(object sender, RoutedEventArgs e)
        {
        }
     
        private void stepCheckNeedUpdate()
        {
            // A new WebClient per call means a Retry does not attach the completion handler twice.
            WebClient webClient = new WebClient();
            Uri httpUrl = new Uri("http://update.example/repair.json");
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(UpdateDownloadCompletedCallback);
            webClient.DownloadFileAsync(httpUrl, "repair.json");
        }

        private void UpdateDownloadCompletedCallback(Object sender, AsyncCompletedEventArgs e)
        {
            // Any error or cancellation offers only Retry, since nothing has been downloaded or
            // changed yet.
            if (e.Cancelled == false && e.Error == null)
            {
                string jsonStr = System.IO.File.ReadAllText(UPDATE_JSON_NAME);
                updateInfo = (UpdateInfo)SimpleJson.DeserializeObject(jsonStr, typeof(UpdateInfo));
                foreach (CopyInfo copyInfo in updateInfo.flist)
                {
                    fileDic[copyInfo.src] = copyInfo.dest;
                }
                // WebClient does not create folders, so this must exist before stepDownFiles saves
                // the archive into it.
                if (!Directory.Exists(UPDATE_TMP_FOLDER))
                {
                    Directory.CreateDirectory(UPDATE_TMP_FOLDER);
                }
                stepDownFiles();
            }
            else
            {
                UpdateProgress(100, "修复失败, 请检查网络后，点击 重试。");
                btnOK.Visibility = Visibility.Hidden;
                btnRetry.Visibility = Visibility.Visible;

            }
        }

     
        //下载最新文件包
        private void stepDownFiles()
        {
            WebClient webClient = new WebClient();
            Uri httpUrl = new Uri(updateInfo.url);

            // Removes an archive left by an earlier run before downloading a new one.
            if (File.Exists(UPDATE_TMP_FOLDER + "/" + UPDATE_TMP_ZIP_FILE))
            {
                File.Delete(UPDATE_TMP_FOLDER + "/" + UPDATE_TMP_ZIP_FILE);
            }

            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadCompletedCallback);
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
            webClient.DownloadFileAsync(httpUrl, UPDATE_TMP_FOLDER + "/" + UPDATE_TMP_ZIP_FILE);
        }

        private void DownloadCompletedCallback(Object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled == false && e.Error == null)
            {

                // Backup phase: any exception stops before a destination is modified, so Retry is
                // offered instead of launching.
                if (!Directory.Exists(UPDATE_TMP_ROLL_BACK_FOLDER))
                {
                    Directory.CreateDirectory(UPDATE_TMP_ROLL_BACK_FOLDER);
                }
                foreach (CopyInfo copyInfo in updateInfo.flist)
                {
                    try
                    {
                        string bakPath = UPDATE_TMP_ROLL_BACK_FOLDER + "/" + copyInfo.src;
                        if (File.Exists(bakPath))
                        {
                            File.Delete(bakPath);
                        }
                        // Destinations that do not exist yet get no backup file.
                        if (File.Exists(copyInfo.dest))
                        {
                            File.Copy(copyInfo.dest, bakPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        UpdateProgress(100, "文件备份失败, 请检查读写权限后，点击 重试。");
                        btnOK.Visibility = Visibility.Hidden;
                        btnRetry.Visibility = Visibility.Visible;
                        return;
                    }
                }

                // No destination has been modified at this point, so on failure the application is
                // offered unchanged.
                try
                {
                    UnZipFile(UPDATE_TMP_FOLDER + "/" + UPDATE_TMP_ZIP_FILE);
                }
                catch (Exception ex2)
                {
                    ClearTmpFile();
                    UpdateProgress(100, "解压文件失败, 点击 确定 启动程序。");
                    btnOK.Visibility = Visibility.Visible;
                    return;
                }

                // Each destination is deleted and then replaced; if a copy throws partway through
                // the list, earlier destinations are already replaced, hence the restore loop
                // below.
                try
                {
                    foreach (CopyInfo copyInfo in updateInfo.flist)
                    {
                        string src = UPDATE_TMP_FOLDER + "/" + copyInfo.src;
                        string dest = copyInfo.dest;                         

                        if (File.Exists(dest))
                        {
                            File.Delete(dest);
                        }
                        File.Copy(src, dest);
                    }
                }
                catch (Exception ex)
                {
                    // 复制失败，用备份恢复原文件
                    foreach (CopyInfo copyInfo in updateInfo.flist)
                    {
                        // Each restore has its own try so that one failure does not stop the
                        // others; restore errors are not reported.
                        try
                        {
                            string bakPath = UPDATE_TMP_ROLL_BACK_FOLDER + "/" + copyInfo.src;
                            if (File.Exists(bakPath))
                            {
                                File.Copy(bakPath, copyInfo.dest, true);
                            }
                        }
                        catch (Exception ex3)
                        {
                        }
                    }
                    ClearTmpFile();
                    UpdateProgress(100, "文件更新失败, 已恢复原文件, 点击 确定 启动程序。");
                    btnOK.Visibility = Visibility.Visible;
                    return;
                }

                // Reached only when every copy succeeded.
                DoClear();
            }
            else
            {
                // The archive download failed before any backup or copy, so OK launches the
                // existing application.
                UpdateProgress(100, "更新文件下载失败, 点击 确定 启动程序。");
                btnOK.Visibility = Visibility.Visible;
            }
        }


        private void DoClear()
        {
            ClearTmpFile();
            UpdateProgress(100, "更新完成, 点击 确定 启动程序。");
            btnOK.Visibility = Visibility.Visible;
        }

        private void DownloadProgressCallback(Object sender, DownloadProgressChangedEventArgs e)
        {
            string str = String.Format("{0}    downloaded {1} of {2} bytes. {3} % complete...",
                 (String)e.UserState,
                 e.BytesReceived,
                 e.TotalBytesToReceive,
                 e.ProgressPercentage);
            str = "正在下载更新文件...";
            // ProgressPercentage runs from 0 to 100 and matches the bar's Maximum.
            UpdateProgress(e.ProgressPercentage, str);
        }

       private void ClickOK(object sender, RoutedEventArgs e)
        {
            // Resolved against the working directory; the repair tool then shuts down.
            System.Diagnostics.Process.Start("CaldeLix.exe");
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Deletes the archive, the extracted files and the backups named in flist, each in its own
        /// try so that a failed delete is ignored; folders are left in place.
        /// </summary>
        private void ClearTmpFile()
        {
              try
            {
                if (File.Exists(UPDATE_TMP_FOLDER + "/" + UPDATE_TMP_ZIP_FILE))
                {
                    File.Delete(UPDATE_TMP_FOLDER + "/" + UPDATE_TMP_ZIP_FILE);
                }
            }
            catch (Exception ex)
            {
            }
            foreach (CopyInfo copyInfo in updateInfo.flist)
            {
                try
                {
                    string src = UPDATE_TMP_FOLDER + "/" + copyInfo.src;
                    if (File.Exists(src))
                    {
                        File.Delete(src);
                    }
                }
                catch (Exception ex)
                {
                }
            }
            foreach (CopyInfo copyInfo in updateInfo.flist)
            {
                try
                {
                    string src = UPDATE_TMP_ROLL_BACK_FOLDER + "/" + copyInfo.src;
                    if (File.Exists(src))
                    {
                        File.Delete(src);
                    }
                }
                catch (Exception ex)
                {
                }
            }

        }

        private void ClickRetry(object sender, RoutedEventArgs e)
        {
            // Retry restarts from the manifest, so the download, backup and copy steps all run
            // again.
            UpdateProgress(0, "正在检查新版本，请稍候");
            btnRetry.Visibility = Visibility.Collapsed;
            stepCheckNeedUpdate();
        }
	}
}
