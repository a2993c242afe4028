using System;
using CaldeLix;
using CaldeLix.bean.request;
using CaldeLix.dao;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    [Collection(LikeDbCollection.Name)]
    public class UtilTests
    {
        // The DaHua scale gets names as GB2312 area/position codes, four digits a character.
        [Fact]
        public void DaHuaEncodesChineseNameAsAreaPositionCodes()
        {
            Assert.Equal("38272591", DaHua.getHexStringM("苹果"));
        }

        // J5: Page_Sync offers an update only when update.json's ver is newer than caldelix.exe's,
        // part by part, also past 255.
        [Fact]
        public void UpdateVersionComparesPartByPart()
        {
            Assert.True(Utils.GetIntEditionStr("1.0.300.0") < Utils.GetIntEditionStr("1.1.0.0"));
        }

        // The receipt and drawer transport follows KEY_TICKET_TYPE.
        [LikeDbFact]
        public void TicketPrinterPortFollowsSetting()
        {
            LikeDb.Fresh();
            Utils.SetLocalVal(Utils.SET_KEY_TICKET_TYPE, ((int)TicketType.Par).ToString());
            Assert.Equal(TicketType.Par, TicketPrinterHelper.IsComTicketPrinter());
            Utils.SetLocalVal(Utils.SET_KEY_TICKET_TYPE, "Com");
            Assert.Equal(TicketType.Com, TicketPrinterHelper.IsComTicketPrinter());
            Utils.SetLocalVal(Utils.SET_KEY_TICKET_TYPE, "");
            Assert.Equal(TicketType.Usb, TicketPrinterHelper.IsComTicketPrinter());
        }

        // The upload carries the orders changed since the last upload, and only those
        // (UploadShopInfoReqEx wraps them in WPF-bound beans, which cannot load off Windows).
        [LikeDbFact]
        public void UploadCarriesOnlyOrdersChangedSinceLastUpload()
        {
            LikeDb.Fresh();
            string changed = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string unchanged = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Utils.SetLocalVal(Utils.SET_LAST_UPLOAD_SYN_TIME, Utils.ConvertDateTimeToInt(DateTime.Now.AddHours(-1)).ToString());
            using (likedbEntities db = new likedbEntities())
            {
                db.tbl_OrderInfo.Add(NewOrder(changed, "1"));
                db.tbl_OrderInfo.Add(NewOrder(unchanged, "0"));
                db.SaveChanges();
            }
            UploadShopInfoReq req = new UploadShopInfoReq();
            caldeLixDao.GetShopInfo(req, "S1");

            Assert.Contains(req.orderInfoList, o => o.orderId == changed);
            Assert.DoesNotContain(req.orderInfoList, o => o.orderId == unchanged);
        }

        private static tbl_OrderInfo NewOrder(string orderId, string isModified)
        {
            DateTime now = DateTime.Now;
            return new tbl_OrderInfo
            {
                orderId = orderId, shopId = "S1", saleAmount = 10, orderStatus = "01", paymentMode = "01",
                clerkId = "U1", orderPic = "", orderPicName = "", orderTime = now, insertDatetime = now,
                updateDatetime = now, delFlg = "0", isModified = isModified, vipId = ""
            };
        }
    }
}
