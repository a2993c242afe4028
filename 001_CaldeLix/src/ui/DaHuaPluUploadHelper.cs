/*
 * Sends shop settings, label layout and goods PLU records to a networked scale over TCP, and
 * reports progress through an optional callback. Start runs UploadTask on a new task. UploadTask
 * first finds the scale: it tries the saved address and falls back to a UDP broadcast search. It
 * then connects on port 4001, saves the working address and writes a fixed series of commands,
 * each followed by CR LF, with pauses in between. If a goods record is given, only that record is
 * sent; otherwise every PLU goods item of the shop is sent.
 */
using CaldeLix.dao;
using CaldeLix.ui;
using CaldeLix.utils;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CaldeLix.ui
{
    public class DaHuaPluUploadHelper
    {
        public delegate void ProgressUpdateProc(string[] args);

        /// <summary>
        /// Receives four strings per report: a progress code, a message, a detail such as the host
        /// or a count, and "1" for failure reports or "0" for all others.
        /// </summary>
        public ProgressUpdateProc progressUpdateProc;
        private tbl_ShopInfo mShopInfo;
        private tbl_GoodsInfo mGoodsInfo;

        /// <summary>
        /// A null goodsInfo makes UploadTask send every PLU goods item of the shop instead of one
        /// record.
        /// </summary>
        public DaHuaPluUploadHelper(tbl_ShopInfo shopInfo, tbl_GoodsInfo goodsInfo)
        {
            mShopInfo = shopInfo;
            mGoodsInfo = goodsInfo;
        }

        private void CallUpdateProgress(string[] obj)
        {
            // Reporting is skipped when no callback is attached.
            if (progressUpdateProc != null)
            {
                progressUpdateProc(obj);
            }
        }

        public void Start()
        {
            // Start returns at once; UploadTask and every callback it makes run inside this task.
            Task task = new Task(() =>
            {
                UploadTask(mShopInfo, mGoodsInfo);
            });
            task.Start();
        }

        public void UploadTask(tbl_ShopInfo shopInfo, tbl_GoodsInfo goodsInfo)
        {
            string host = Utils.GetLocalVal(Utils.KEY_WEIGHT_IP_ADDRESS);
            Socket socketClient = null;
            // At most two attempts. The first attempt uses the saved address if there is one. A
            // second attempt, or a missing address, starts a broadcast search.
            for (int i = 0; i < 2; i++)
            {
                if (i != 0 || string.IsNullOrEmpty(host))
                {
                    host = "";
                    try
                    {
                        // The broadcast sends "U" to port 1021 and waits up to five seconds for a
                        // reply. A timeout, or a reply that is not exactly 26 bytes, ends the
                        // whole upload with a not-found report and no TCP attempt.
                        UdpClient socketClientUdp = new UdpClient();
                        socketClientUdp.Client.SendTimeout = 5000;
                        socketClientUdp.Client.ReceiveTimeout = 5000;
                        IPEndPoint sendEp = new IPEndPoint(IPAddress.Parse("255.255.255.255"), 1021);
                        byte[] sendData = Encoding.ASCII.GetBytes("U");
                        socketClientUdp.Send(sendData, sendData.Length, sendEp);
                        IPEndPoint receiveEp = new IPEndPoint(IPAddress.Any, 0);
                        byte[] data = socketClientUdp.Receive(ref receiveEp);
                        if (data.Length != 26)
                        {
                            CallUpdateProgress(new string[] { "99", "没有找到电子秤", "", "1" });
                            return;
                        }
                        else
                        {
                            int offset = 16;
                            host = data[offset] + "." + data[offset + 1] + "." + data[offset + 2] + "." + data[offset + 3];
                        }
                    }
                    catch (Exception)
                    {
                        CallUpdateProgress(new string[] { "99", "没有找到电子秤", "", "1" });
                        return;
                    }
                }

                socketClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    // A saved address that does not parse counts as a failed attempt.
                    IPAddress remoteAddress = IPAddress.Parse(host);
                    //这里BeginConnect进行异步连接 10秒后超时  
                    IAsyncResult asyncResult = socketClient.BeginConnect(remoteAddress, 4001, null, null);
                    // Waits up to ten seconds. The searching report is sent only after this wait
                    // ends.
                    asyncResult.AsyncWaitHandle.WaitOne(10000, true);

                    CallUpdateProgress(new string[] { "3", "正在搜索电子秤", host, "0" });
                    if (asyncResult.IsCompleted)
                    {
                        if (socketClient.Connected)
                        {
                            CallUpdateProgress(new string[] { "3", "电子秤连接成功", host, "0" });
                            // The address that worked is saved so that the next upload tries it
                            // first.
                            Utils.SetLocalVal(Utils.KEY_WEIGHT_IP_ADDRESS, host);
                            break;
                        }
                        else
                        {
                            // A failed connection is closed and set to null, then the loop pauses
                            // before the next attempt. A null socket after the loop means both
                            // attempts failed.
                            socketClient.Close();
                            socketClient.Dispose();
                            socketClient = null;
                            Thread.Sleep(Consts.PLU_UPLOAD_INTERVAL_MSC);
                        }
                    }
                    else
                    {
                        socketClient.Close();
                        socketClient.Dispose();
                        socketClient = null;
                        Thread.Sleep(Consts.PLU_UPLOAD_INTERVAL_MSC);
                    }
                }
                catch
                {
                    // Parse or connect errors drop the socket and go on to the next attempt
                    // without pausing.
                    if (socketClient != null)
                    {
                        socketClient.Dispose();
                        socketClient = null;
                    }

                }
            }
            if (socketClient == null)//如果连接失败，则提示用户，可检查ip及端口号  
            {
                CallUpdateProgress(new string[] { "3", "电子秤连接失败", "", "1" });
                return;
            }

            try
            {
                CallUpdateProgress(new string[] { "7", "正在同步【系统设定】", "", "0" });
                Thread.Sleep(Consts.PLU_UPLOAD_INTERVAL_MSC);
                // Each command is sent as ASCII, followed by a separate CR LF pair.
                String cmd = "!0O010503010501000101010100010001000000000000000001";
                socketClient.Send(Encoding.ASCII.GetBytes(cmd));
                socketClient.Send(new byte[] { 0x0D, 0x0A });

                CallUpdateProgress(new string[] { "7", "正在同步【店铺名字】", shopInfo.shopName, "0" });
                Thread.Sleep(Consts.PLU_UPLOAD_INTERVAL_MSC);
                // The shop name is hex-encoded by DaHua.getHexStringM before it is embedded in the
                // command.
                cmd = "!0Z01A" + DaHua.getHexStringM(shopInfo.shopName) + "0000B";
                socketClient.Send(Encoding.ASCII.GetBytes(cmd));
                socketClient.Send(new byte[] { 0x0D, 0x0A });
                Thread.Sleep(Consts.PLU_UPLOAD_INTERVAL_MSC);

                CallUpdateProgress(new string[] { "7", "正在同步【标签模板】", "", "0" });
                cmd = "!0T00A56300301070000000000000000000000000000000000000000000000002701132717130000002718241924061929081911240000000000000000000000000000000000000000000301210500000007";
                socketClient.Send(Encoding.ASCII.GetBytes(cmd));
                socketClient.Send(new byte[] { 0x0D, 0x0A });
                Thread.Sleep(Consts.PLU_UPLOAD_INTERVAL_MSC);

                cmd = "!0R00A030128030111031611032620000000030125000000000000000000000000000000000000000000000000033220032311000000000000033120030711032211032611033520000000000000000000000000000000000000000000000000000000";
                socketClient.Send(Encoding.ASCII.GetBytes(cmd));
                socketClient.Send(new byte[] { 0x0D, 0x0A });

                CallUpdateProgress(new string[] { "7", "正在同步【商品Plu码】", "", "0" });
                List<tbl_GoodsInfo> list = null;
                if (goodsInfo != null)
                {
                    list = new List<tbl_GoodsInfo>();
                    list.Add(goodsInfo);
                }
                else
                {
                    // Without a single goods record, the list comes from the DAO as all PLU goods
                    // of the shop. A null list sends no goods but still reports success.
                    list = caldeLixDao.GetGoodsListAll(shopInfo.shopId, (int)AppConsts.SearchType.ST_Plu, "", 0, 1);
                }
                if (list != null)
                {
                    int j = 1;
                    foreach (tbl_GoodsInfo item in list)
                    {
                        CallUpdateProgress(new string[] { "7", "正在同步【商品Plu码】", j + "/" + list.Count, "0" });
                        // Expiry defaults to 1 when null and is raised to at least 1, then written
                        // as three digits. Null, 0 and -3 all give "001"; 7 gives "007".
                        int expiry = item.goodsExpiryDate ?? 1;
                        if (expiry < 1)
                        {
                            expiry = 1;
                        }
                        Thread.Sleep(Consts.PLU_UPLOAD_INTERVAL_MSC);
                        // The PLU code appears twice in the command: once bare after the command
                        // prefix, and again after the prefix "2211".
                        String plucode = "2211" + item.pluCode;
                        // The price field is the sell price times 200, rounded and padded to at
                        // least six digits: 12.5 gives 2500, written as "002500". Larger results
                        // are not cut to six digits.
                        cmd = "!0V0" + item.pluCode + "A" + plucode + ((int)Math.Round(item.goodsSellPrice * 2 * 100)).ToString("D6") + "0000000" + expiry.ToString("D3") + "21000000000000000000000000000000000000000000000000B" + DaHua.getHexStringM(item.goodsName) + "C138000000008D138000000008E";
                        System.Console.WriteLine(cmd);
                        socketClient.Send(Encoding.ASCII.GetBytes(cmd));
                        socketClient.Send(new byte[] { 0x0D, 0x0A });
                        j++;
                    }
                }
                // The socket is closed only after the last goods record, and success is reported
                // after it closes.
                socketClient.Close();
                CallUpdateProgress(new string[] { "100", "同步成功！", "", "0" });
            }
            catch
            {
                // A failed send stops the remaining commands and is reported as a failure.
                CallUpdateProgress(new string[] { "99", "电子秤同步失败", "", "1" });
                socketClient.Shutdown(SocketShutdown.Both);
                socketClient.Close();
            }
        }
    }
}
