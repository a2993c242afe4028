using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CaldeLix;
using CaldeLix.bean.db;
using CaldeLix.bean.request;
using CaldeLix.bean.response;
using CaldeLix.dao;
using CaldeLix.ui;
using CaldeLix.utils;
using RestSharp;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// The cloud stub in-process on a free loopback port. Consts.HOST is read once from appSettings, so the
    /// value is set there before Consts is first touched; if some test touched it earlier, the stub takes
    /// the port Consts.HOST already names (App.config: 127.0.0.1:8080).
    /// </summary>
    public sealed class CloudStub : IDisposable
    {
        readonly CloudServer.Server server = new CloudServer.Server();

        public CloudStub()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ConfigurationManager.AppSettings["HOST"] = "http://127.0.0.1:" + port;
            server.Start(Consts.HOST + "/");
        }

        public void Dispose() => server.Stop();
    }

    /// <summary>
    /// The program's cloud clients against the stub. Off Windows no client callback can run: each one names
    /// Application.Current.Dispatcher (or the window's Dispatcher), and PresentationFramework cannot load, so
    /// the callback fails when RestSharp calls it. RestSharp 106 calls it (twice: once more from its catch) in
    /// the thread-pool task that completes HttpWebRequest.BeginGetResponse, so the exception ends as an
    /// unobserved task exception, which does not end the test host. The tests therefore send through
    /// the program's own client where its sending part runs (Wxpay, Alipay) and read the answers with the
    /// requests and beans the clients use.
    /// </summary>
    [Collection(LikeDbCollection.Name)]
    public class CloudTests : IClassFixture<CloudStub>
    {
        const string Shop = "000001";

        static IRestResponse<T> Get<T>(string resource, Dictionary<string, string> segments, params (string, string)[] query) where T : new()
        {
            var request = new RestRequest(resource, Method.GET);
            foreach (var s in segments) request.AddUrlSegment(s.Key, s.Value);
            foreach (var (k, v) in query) request.AddParameter(k, v);
            request.AddHeader("Accept", "application/json");
            return new RestClient(Consts.HOST).Execute<T>(request);
        }

        /// <summary>
        /// The status the pay pages would poll (GetWxpayStatusRes / GetAlipayStatusRes), once the asynchronous
        /// pay request has reached the server (bounded wait).
        /// </summary>
        static string PayStatus(bool wx, string orderId)
        {
            var seg = new Dictionary<string, string> { ["shopId"] = Shop, ["outTradeNo"] = orderId };
            string none = wx ? "FAIL" : "40004_ACQ.TRADE_NOT_EXIST", status = null;
            for (var until = DateTime.UtcNow.AddSeconds(5); DateTime.UtcNow < until; Thread.Sleep(20))
            {
                status = wx ? Get<GetWxpayStatusRes>("/likeServer/getWxpayStatus/{shopId}/{outTradeNo}", seg).Data?.wxpayStatus
                            : Get<GetAlipayStatusRes>("/likeServer/getAlipayStatus/{shopId}/{outTradeNo}", seg).Data?.alipayStatus;
                if (status != none) break;
            }
            return status;
        }

        static string NewId() => "T" + Guid.NewGuid().ToString("N").Substring(0, 16);

        // A scanned 18-digit code pays; the status the pay page polls is in App's success maps
        // (wxpaySuccessStatusMap "SUCCESS", the Alipay map "10000").
        [Fact]
        public void WxpayAndAlipayPayThenStatusIsPaid()
        {
            string wx = NewId(), ali = NewId();
            Wxpay.wxpayTradePay(Shop, wx, "134567890123456789", wx, 1250, "unknow", new Action<string[]>(r => { }));
            new Alipay().alipayTradePay(Shop, ali, "284567890123456789", ali, "12.5", new Action<string[]>(r => { }));

            Assert.Equal("SUCCESS", PayStatus(true, wx));
            Assert.Equal("10000", PayStatus(false, ali));
        }

        static void AddPaidOrder(likedbEntities db, string orderId, DateTime time, string paymentMode, double amount, double bid)
        {
            var now = DateTime.Now;
            db.tbl_OrderInfo.Add(new tbl_OrderInfo
            {
                orderId = orderId, shopId = Shop, clerkId = "U00001", orderStatus = OrderInfo.STATUS_PAY_OK, paymentMode = paymentMode,
                saleAmount = amount, refundAmount = 0, printNumber = 1, discountedTotalPrice = amount, preferentialPrice = 0, oddChange = 0,
                cashReceipt = amount, orderPic = "", orderPicName = "", orderTime = time, insertDatetime = now, updateDatetime = now,
                delFlg = "0", isModified = "1", vipId = ""
            });
            db.tbl_OrderDetailInfo.Add(new tbl_OrderDetailInfo
            {
                orderDetailId = orderId + "001", orderId = orderId, goodsId = "000001", goodsBarCode = "6901234000016", goodsName = "可口可乐 330ml",
                goodsUnit = "0", goodsBid = bid, goodsSellPrice = amount, goodsQuantity = 1, backQuantity = 0, orderStatus = OrderInfo.STATUS_PAY_OK,
                paymentMode = paymentMode, returnRefundFlg = "0", insertDatetime = now, updateDatetime = now, delFlg = "0", isModified = "1"
            });
        }

        static SettlementInfo Settlement(string start, string end) =>
            Get<SettlementInfo>("/likeServer/statistics/getSettlementInfo/{shopid}", new Dictionary<string, string> { ["shopid"] = Shop },
                ("startDatetime", start), ("endDatetime", end)).Data;

        // The orders changed since the last upload (caldeLixDao.GetShopInfo, as Uplink's callers fill
        // the request) reach the server, and the statistics page's day and month figures come from them. The
        // request body is UploadShopInfoReqEx's wire form: orders through the program's OrderInfo(tbl) (epoch
        // seconds); the lines as rows, because OrderDetailInfo (and so UploadShopInfoReqEx and Uplink) has WPF
        // fields. The periods are what CountM.start_date/end_date send (CountM's BaseModel is WPF-bound too).
        [LikeDbFact]
        public void UploadedOrdersMakeDayAndMonthSettlement()
        {
            LikeDb.Fresh();
            Utils.SetLocalVal("LAST_UPLOAD_SYN_TIME", Utils.ConvertDateTimeToInt(DateTime.Now.AddHours(-1)).ToString());
            string cash = NewId(), wx = NewId();
            using (var db = new likedbEntities())
            {
                AddPaidOrder(db, cash, new DateTime(2021, 3, 10, 10, 0, 0), "01", 20, 12);
                AddPaidOrder(db, wx, new DateTime(2021, 3, 11, 0, 0, 0), "03", 30, 21);
                db.SaveChanges();
            }
            var req = new UploadShopInfoReq();
            caldeLixDao.GetShopInfo(req, Shop);
            req.shopId = Shop;
            req.tabletSerialnNumber = "unknow";

            var request = new RestRequest("/likeServer/uploadShopInfo/{shopId}", Method.POST);
            request.AddUrlSegment("shopId", req.shopId);
            request.AddJsonBody(new
            {
                req.shopId, req.tabletSerialnNumber, goodsInfoList = (object)null,
                orderInfoList = req.orderInfoList.Select(r => new OrderInfo(r)).ToList(),
                req.orderDetailInfoList, storageInfoList = (object)null
            });
            request.AddHeader("Accept", "application/json");
            var up = new RestClient(Consts.HOST).Execute<SendConfirmRes>(request);
            Assert.Equal(HttpStatusCode.OK, up.StatusCode);
            Assert.Equal(0, up.Data.returnCode);

            var day = Settlement("2021-03-10 00:00:00", "2021-03-11 00:00:00");
            Assert.Equal(0, day.returnCode);
            Assert.Equal(1, day.salesOrdersNum);
            Assert.Equal(20, day.saleAmountByCash);
            Assert.Equal(0, day.saleAmountByWechatpay);
            Assert.Equal(8, day.estimatedProfit);

            var month = Settlement("2021-03-01 00:00:00", "2021-04-01 00:00:00");
            Assert.Equal(2, month.salesOrdersNum);
            Assert.Equal(50, month.saleAmount);
            Assert.Equal(30, month.saleAmountByWechatpay);
        }

        // The first download, requested as page_sync builds it, is stored by caldeLixDao into a fresh
        // database: goods, shop data and the signed-in phone's user, and the sync mark. This is page_sync's
        // downloadShop path (DownloadShopInfoRes, tbl beans): the normal path's DownloadShopInfoResEx holds
        // GoodsInfo and OrderDetailInfo, whose WPF fields cannot load here.
        [LikeDbFact]
        public void FirstDownloadIsStoredInFreshDatabase()
        {
            LikeDb.Fresh();
            Utils.SetLocalVal("SHOP_ID", Shop);
            Utils.SetLocalVal("TABLET_SERIALN_NUMBER", "unknow");
            string shopId = Utils.GetLocalVal("SHOP_ID");
            string lastDownloadSynTime = Utils.GetLocalVal("LAST_DOWNLOAD_SYN_TIME");
            Assert.True(string.IsNullOrEmpty(lastDownloadSynTime));

            var req = new LikeRequest("/likeServer/cashier/downloadShopInfo/{shopid}", Method.GET);
            req.AddParameter("initShopFlg", "1");
            req.AddParameter("tabletSerialnNumber", Utils.GetLocalVal("TABLET_SERIALN_NUMBER"));
            req.AddUrlSegment("shopid", shopId);
            req.AddHeader("Accept", "application/json");
            DownloadShopInfoRes res = new RestClient(Consts.HOST).Execute<DownloadShopInfoRes>(req).Data;

            Assert.NotEmpty(res.goodsInfoList);
            caldeLixDao.BulkInsert(res.goodsInfoList);
            Assert.Equal(0, caldeLixDao.SaveShopInfo(res, true));
            caldeLixDao.BulkDelGoodsInfo(shopId);

            using (var db = new likedbEntities())
            {
                Assert.Equal(res.goodsInfoList.Count, db.tbl_GoodsInfo.Count(g => g.shopId == shopId));
                Assert.Equal(6.8, db.tbl_GoodsInfo.Single(g => g.goodsBarCode == "20000011").goodsSellPrice);
            }
            Assert.Equal(res.downloadSycTime.ToString(), Utils.GetLocalVal("LAST_DOWNLOAD_SYN_TIME"));
            tbl_UserInfo owner = caldeLixDao.GetUserInfo("13800000001", shopId);
            Assert.Equal("01", owner.userRole);
            Assert.Equal("张三", caldeLixDao.GetPersonInfo(owner.personId).personName);
            // page_sync then gives the signed-in user his role's permissions
            PERMISSION ownerPermission = PERMISSION.Create(shopId, owner.userRole);
            Assert.Equal("店主", ownerPermission.getRoleLabel());
            Assert.True(ownerPermission.HasPermission("059"));
            Assert.False(PERMISSION.Create(shopId, caldeLixDao.GetUserInfo("13800000002", shopId).userRole).HasPermission("059"));
        }

        // The PLU upload reaches the label scale at KEY_WEIGHT_IP_ADDRESS on port 4001, one CRLF line a
        // command; the price is doubled, in cents. The stand-in scale listens on loopback before the helper
        // starts, so the helper's broadcast search (its fallback when the connect fails) never runs.
        [LikeDbFact]
        public void PluUploadReachesScaleAtSavedAddress()
        {
            LikeDb.Fresh();
            Utils.SetLocalVal(Utils.KEY_WEIGHT_IP_ADDRESS, "127.0.0.1");
            var scale = new TcpListener(IPAddress.Loopback, 4001);
            scale.Start();
            try
            {
                var shop = new tbl_ShopInfo { shopId = Shop, shopName = "立刻便利店" };
                var apple = new tbl_GoodsInfo { shopId = Shop, goodsId = "000005", pluCode = "001", goodsName = "苹果", goodsSellPrice = 6.8, goodsExpiryDate = 15 };
                var progress = new List<string[]>();
                var helper = new DaHuaPluUploadHelper(shop, apple);
                helper.progressUpdateProc = p => { lock (progress) progress.Add(p); };
                Task<TcpClient> accept = scale.AcceptTcpClientAsync();
                Task upload = Task.Run(() => helper.UploadTask(shop, apple));

                Assert.True(accept.Wait(5000));
                var lines = new List<string>();
                using (TcpClient conn = accept.Result)
                {
                    conn.ReceiveTimeout = 5000;
                    var reader = new StreamReader(conn.GetStream(), Encoding.ASCII);
                    while (lines.Count < 5) lines.Add(reader.ReadLine());
                }
                Assert.True(upload.Wait(5000));

                Assert.Equal("!0O010503010501000101010100010001000000000000000001", lines[0]);
                Assert.Equal("!0Z01A" + DaHua.getHexStringM("立刻便利店") + "0000B", lines[1]);
                Assert.Equal("!0V0001A2211001" + "001360" + "0000000" + "015" + "21" + new string('0', 48) + "B" + DaHua.getHexStringM("苹果") + "C138000000008D138000000008E", lines[4]);
                Assert.Equal(new[] { "100", "同步成功！", "", "0" }, progress.Last());
                Assert.Equal("127.0.0.1", Utils.GetLocalVal(Utils.KEY_WEIGHT_IP_ADDRESS));
            }
            finally
            {
                scale.Stop();
            }
        }
    }
}
