using System.Linq;
using System.Net;
using System.Net.Sockets;
using CaldeLix.bean.response;
using CaldeLix.dao;
using CaldeLix.utils;
using RestSharp;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// Sign-in and first sync (J3, J4, J6) as page_sync runs them, without its WPF page: the
    /// pages themselves (J1, J2, J5, J7, J8) only run on Windows.
    /// </summary>
    [Collection(LikeDbCollection.Name)]
    public class SignInTests
    {
        const string Shop = "000001";
        const string Owner = "13800000001";
        const string Clerk = "13800000002";

        /// <summary>J3: Page_Sync.SavePasswordTask binds the till and keeps the password; a second setting replaces it.</summary>
        [LikeDbFact]
        public void SetPasswordBindsTheTillAndKeepsThePassword()
        {
            LikeDb.Fresh();
            Assert.Equal("", Utils.GetLocalVal("SHOP_ID"));

            caldeLixDao.UpdateCfgInfo("SHOP_ID", Shop);
            caldeLixDao.UpdateCfgInfo("TABLET_SERIALN_NUMBER", "00:11:22:33:44:55");
            caldeLixDao.UpdateCfgInfo("PHONE_NUM", Owner);
            Assert.Equal(1, caldeLixDao.UpdatePasswordInfo(Owner, "123456", new string[1]));
            caldeLixDao.UpdatePasswordInfo(Owner, "654321", new string[1]);

            // Window_Login.StepInitCheck now skips shop setup
            Assert.Equal(Shop, Utils.GetLocalVal("SHOP_ID"));
            Assert.Equal("00:11:22:33:44:55", Utils.GetLocalVal("TABLET_SERIALN_NUMBER"));
            Assert.Equal("654321", caldeLixDao.GetPasswordInfo(Owner));
        }

        /// <summary>J4: Page_Sync.LoginTask accepts only the password stored for that phone.</summary>
        [LikeDbFact]
        public void PasswordLoginMatchesOnlyThatPhonesPassword()
        {
            LikeDb.Fresh();
            caldeLixDao.UpdatePasswordInfo(Owner, "123456", new string[1]);

            Assert.True("123456".Equals(caldeLixDao.GetPasswordInfo(Owner)));
            Assert.False("123457".Equals(caldeLixDao.GetPasswordInfo(Owner)));
            Assert.False("123456".Equals(caldeLixDao.GetPasswordInfo(Clerk)));
        }

        /// <summary>
        /// J6: the stub's download reply, fetched through LikeRequest and stored by the dao as
        /// Page_Sync.downloadShop does, fills a fresh database, and the signed-in user gets his
        /// role's permissions.
        /// </summary>
        [LikeDbFact]
        public void DownloadFillsFreshDatabaseAndGivesTheUserHisRole()
        {
            LikeDb.Fresh();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string host = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new CloudServer.Server();
            server.Start(host + "/");
            try
            {
                LikeRequest req = new LikeRequest("/likeServer/cashier/downloadShopInfo/{shopid}", Method.GET);
                req.AddParameter("initShopFlg", "1");
                req.AddParameter("tabletSerialnNumber", "00:11:22:33:44:55");
                req.AddUrlSegment("shopid", Shop);
                DownloadShopInfoRes res = new RestClient(host).Execute<DownloadShopInfoRes>(req).Data;

                caldeLixDao.BulkInsert(res.goodsInfoList);
                caldeLixDao.SaveShopInfo(res, true);
                caldeLixDao.BulkDelGoodsInfo(Shop);
            }
            finally
            {
                server.Stop();
            }

            using (var db = new likedbEntities())
                Assert.Equal(6, db.tbl_GoodsInfo.Count(c => c.shopId == Shop));
            Assert.NotEqual("", Utils.GetLocalVal("LAST_DOWNLOAD_SYN_TIME"));
            tbl_UserInfo owner = caldeLixDao.GetUserInfo(Owner, Shop);
            Assert.Equal("张三", caldeLixDao.GetPersonInfo(owner.personId).personName);
            PERMISSION ownerPermission = PERMISSION.Create(Shop, owner.userRole);
            Assert.Equal("店主", ownerPermission.getRoleLabel());
            Assert.True(ownerPermission.HasPermission("059"));
            Assert.False(PERMISSION.Create(Shop, caldeLixDao.GetUserInfo(Clerk, Shop).userRole).HasPermission("059"));
            // a phone with no local user gets no permission (page_sync builds it with no role)
            Assert.False(PERMISSION.Create(Shop, null).HasPermission("003"));
        }
    }
}
