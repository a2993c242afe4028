/*
 * Covers two order paths of caldeLixDao: recording a refund on an order and its line, and listing
 * one week's orders. Each test empties the database with LikeDb.Fresh and writes its rows through
 * likedbEntities. It then calls the DAO and reads the result back, either from the upload request
 * that GetShopInfo fills or from the order list.
 */
using System;
using System.Linq;
using CaldeLix.bean.request;
using CaldeLix.dao;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    [Collection(LikeDbCollection.Name)]
    public class RefundCountGoodsTests
    {
        // A line refund on an order sold before the last upload marks order and line refunded
        // with the cumulative amounts page_refund.RefundTask passes, and the next upload
        // (UpLinkTask → caldeLixDao.GetShopInfo) carries both.
        [LikeDbFact]
        public void LineRefundGoesUpWithTheNextUpload()
        {
            LikeDb.Fresh();
            // Two hours back is one hour before the last-upload time set below, so the order was
            // sold before the last upload.
            DateTime sold = DateTime.Now.AddHours(-2);
            using (likedbEntities db = new likedbEntities())
            {
                db.tbl_OrderInfo.Add(new tbl_OrderInfo
                {
                    orderId = "R1", shopId = "S1", saleAmount = 30, refundAmount = 0, orderStatus = "01", paymentMode = "01",
                    clerkId = "U1", orderPic = "", orderPicName = "", orderTime = sold, insertDatetime = sold,
                    updateDatetime = sold, delFlg = "0", isModified = "1", vipId = ""
                });
                db.tbl_OrderDetailInfo.Add(new tbl_OrderDetailInfo
                {
                    orderDetailId = "R1001", orderId = "R1", goodsId = "G1", goodsName = "goods", goodsUnit = "0",
                    goodsSellPrice = 10, goodsQuantity = 3, backQuantity = 0, orderStatus = "01", paymentMode = "01",
                    returnRefundFlg = "0", insertDatetime = sold, updateDatetime = sold, delFlg = "0", isModified = "1"
                });
                db.SaveChanges();
            }
            // The last-upload time is stored as the integer that ConvertDateTimeToInt gives.
            Utils.SetLocalVal(Utils.SET_LAST_UPLOAD_SYN_TIME, Utils.ConvertDateTimeToInt(DateTime.Now.AddHours(-1)).ToString());

            // one piece back, then two more: the page sends running totals (1 then 3 pieces, 10 then 30)
            Assert.Equal(1, caldeLixDao.RefundOrderInfo("R1", 10));
            // Line quantities are running totals too: 1 and then 3, which is all three pieces
            // sold.
            Assert.Equal(1, caldeLixDao.RefundOrderInfoDetail("R1001", 1));
            Assert.Equal(1, caldeLixDao.RefundOrderInfo("R1", 30));
            Assert.Equal(1, caldeLixDao.RefundOrderInfoDetail("R1001", 3));

            // GetShopInfo fills both the order list and the detail list of req for shop S1.
            UploadShopInfoReq req = new UploadShopInfoReq();
            caldeLixDao.GetShopInfo(req, "S1");
            tbl_OrderInfo order = Assert.Single(req.orderInfoList, o => o.orderId == "R1");
            // The order has moved from "01" to "04", the refunded status.
            Assert.Equal("04", order.orderStatus);
            // 30 is the last total passed, not 10 + 30 = 40.
            Assert.Equal(30d, order.refundAmount);
            tbl_OrderDetailInfo line = Assert.Single(req.orderDetailInfoList, d => d.orderDetailId == "R1001");
            // 3 is the last quantity passed, not 1 + 3.
            Assert.Equal(3d, line.backQuantity);
            Assert.Equal("04", line.orderStatus);
        }

        // The 本周 list of Page_Refund_History_Detail runs from Monday 00:00 up to the next
        // Monday, so an order sold on Sunday is listed.
        [LikeDbFact]
        public void WeekListTakesSundayOrders()
        {
            LikeDb.Fresh();
            // WeekStart is Monday 00:00; adding 6 days and 12 hours gives Sunday noon, the last
            // day of the week.
            DateTime sunday = Utils.WeekStart().AddDays(6).AddHours(12);
            using (likedbEntities db = new likedbEntities())
            {
                db.tbl_OrderInfo.Add(new tbl_OrderInfo
                {
                    orderId = "W1", shopId = "S1", saleAmount = 30, refundAmount = 0, orderStatus = "01", paymentMode = "01",
                    clerkId = "U1", orderPic = "", orderPicName = "", orderTime = sunday, insertDatetime = sunday,
                    updateDatetime = sunday, delFlg = "0", isModified = "1", vipId = ""
                });
                db.SaveChanges();
            }

            // WeekEnd is the next Monday, so Sunday noon falls inside the range, and Assert.Single
            // requires exactly one W1.
            Assert.Single(caldeLixDao.GetOrderInfoList(Utils.WeekStart(), Utils.WeekEnd()), o => o.orderId == "W1");
        }
    }
}
