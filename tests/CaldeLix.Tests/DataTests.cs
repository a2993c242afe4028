using System;
using System.Collections;
using System.Data.Entity;
using System.IO;
using System.Linq;
using CaldeLix.dao;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    [Collection(LikeDbCollection.Name)]
    public class DataTests
    {
        const string Shop = "S00001";

        /// <summary>
        /// The unpaid order row as Page_OrderList.createNewOrderInfo has caldeLixDao.UpdateOrderInfo
        /// store it. UpdateOrderInfo itself (and GetNextOrderId, through Utils) names WinForms/WPF
        /// types, which the runtime cannot load off Windows.
        /// </summary>
        static tbl_OrderInfo NewOrder(string orderId)
        {
            var now = DateTime.Now;
            var order = new tbl_OrderInfo
            {
                orderId = orderId, shopId = Shop, clerkId = "0007", orderStatus = caldeLixDao.ORDER_STATUS_UN_PAY, paymentMode = "01",
                refundAmount = 0, printNumber = 0, orderPic = "", orderPicName = "", orderTime = now, insertDatetime = now, updateDatetime = now,
                delFlg = "0", isModified = "1"
            };
            using (var db = new likedbEntities())
            {
                db.tbl_OrderInfo.Add(order);
                db.SaveChanges();
            }
            return order;
        }

        /// <summary>
        /// A line numbered as PayFinishTask and the hang-up task number them: orderId plus a
        /// three-digit sequence after the saved lines. (The pages pass the WPF-bound bean
        /// OrderDetailInfo; the entity overload writes the same row.)
        /// </summary>
        static tbl_OrderDetailInfo AddLine(string orderId, double price, double quantity)
        {
            int seq = caldeLixDao.GetOrderDetailInfoList(orderId, true) + 1;
            var line = new tbl_OrderDetailInfo
            {
                orderDetailId = orderId + seq.ToString("D3"), orderId = orderId, goodsId = "G" + seq, goodsName = "goods" + seq, goodsUnit = "0",
                goodsSellPrice = price, goodsQuantity = quantity, backQuantity = 0, orderStatus = caldeLixDao.ORDER_STATUS_UN_PAY,
                paymentMode = "01", returnRefundFlg = "0", delFlg = "0", isModified = "1"
            };
            Assert.Equal(1, caldeLixDao.UpdateOrderDetailInfo(line));
            return line;
        }

        static tbl_OrderInfo Load(string orderId)
        {
            using (var db = new likedbEntities())
                return db.tbl_OrderInfo.Single(c => c.orderId == orderId);
        }

        [LikeDbFact]
        public void ShippedSchemaServesEveryEntitySetAndIsAppliedOnce()
        {
            LikeDb.Fresh();
            NewOrder("A1");
            using (var db = new likedbEntities())
            {
                foreach (var set in typeof(likedbEntities).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
                    ((IEnumerable)set.GetValue(db)).Cast<object>().ToList();
            }
            // a second start finds tbl_GoodsInfo and keeps the data
            caldeLixDao.CreateDB();
            Assert.Equal("A1", Load("A1").orderId);
        }

        [LikeDbFact]
        public void LinesHangUpThenPickUp()
        {
            LikeDb.Fresh();
            var order = NewOrder("S000010007" + DateTime.Now.ToString("yyMMdd") + "0001");
            AddLine(order.orderId, 3.5, 2);
            AddLine(order.orderId, 1, 1);
            // a line removed from the cart stays as a row but leaves the list
            var removed = AddLine(order.orderId, 9, 1);
            Assert.Equal(1, caldeLixDao.UpdateOrderDetailInfo(removed.orderDetailId, 1, true));
            Assert.Equal(new[] { order.orderId + "001", order.orderId + "002" },
                caldeLixDao.GetOrderDetailInfoList(order.orderId).Select(l => l.orderDetailId).OrderBy(s => s));
            Assert.Equal(3, caldeLixDao.GetOrderDetailInfoList(order.orderId, true));

            Assert.Equal(1, caldeLixDao.UpdateOrderStatus(null, order.orderId, caldeLixDao.ORDER_STATUS_HANG_UP, "goods1", "01"));
            Assert.Equal(1, caldeLixDao.GetHangUpOrderCounts());
            Assert.NotNull(Load(order.orderId).hungUpTime);

            // Page_OrderList.Begin: the lines come back and the order is marked fetched
            Assert.Equal(2, caldeLixDao.GetOrderDetailInfoList(order.orderId).Count);
            Assert.Equal(1, caldeLixDao.UpdateOrderPickUpStatus(order.orderId));
            var picked = Load(order.orderId);
            Assert.NotNull(picked.fetchTime);
            Assert.Equal("", picked.vipId);
        }

        [LikeDbFact]
        public void PayFinishThenRefund()
        {
            LikeDb.Fresh();
            var order = NewOrder("P1");
            var line = AddLine(order.orderId, 2.5, 4);

            // PayFinishTask
            order.saleAmount = 10;
            order.discountedTotalPrice = 10;
            order.cashReceipt = 20;
            order.oddChange = 10;
            order.orderPicName = "goods1";
            Assert.Equal(1, caldeLixDao.UpdateOrderInfoFinish(order));
            Assert.Equal(1, caldeLixDao.UpdateOrderStatus(order.vipId, order.orderId, caldeLixDao.ORDER_STATUS_OK, order.orderPicName, "01"));

            var paid = Assert.Single(caldeLixDao.GetOrderInfoList(DateTime.Today, DateTime.Now.AddMinutes(1)));
            Assert.Equal("01", paid.orderStatus);
            Assert.Equal(10, paid.saleAmount);
            Assert.Equal(20, paid.cashReceipt);
            Assert.Equal(0, caldeLixDao.GetHangUpOrderCounts());

            // page_refund RefundALLTask
            Assert.Equal(1, caldeLixDao.RefundOrderInfo(order.orderId, paid.saleAmount));
            caldeLixDao.RefundOrderInfoDetail(line.orderDetailId, line.goodsQuantity);
            var refunded = Load(order.orderId);
            Assert.Equal("04", refunded.orderStatus);
            Assert.Equal(10d, refunded.refundAmount);
            Assert.NotNull(refunded.refundTime);
            var back = Assert.Single(caldeLixDao.GetOrderDetailInfoList(order.orderId));
            Assert.Equal(4d, back.backQuantity);
            Assert.Equal("04", back.orderStatus);
            // a refunded order still counts in the day's list
            Assert.Single(caldeLixDao.GetOrderInfoList(DateTime.Today, DateTime.Now.AddMinutes(1)));
            Assert.Equal(-1, caldeLixDao.RefundOrderInfo("no-such-order", 1));
        }

        /// <summary>
        /// Utils.GetLocalVal falls back to App.config only while the lookup in tbl_Config fails;
        /// SetLocalVal stores into tbl_Config, which then answers.
        /// </summary>
        [LikeDbFact]
        public void SettingsComeFromAppConfigUntilStored()
        {
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            File.Delete("likedb.db");
            // no tables yet: the lookup fails and the program's App.config answers
            Assert.Equal("10001", Utils.GetLocalVal(Utils.SET_KEY_ORDER_NO_SEQ));
            Assert.Equal("http://127.0.0.1:8080", Utils.getAppCfg("HOST"));
            Assert.True(string.IsNullOrEmpty(Utils.GetLocalVal("SHOP_ID")));

            LikeDb.Fresh();
            Assert.Equal("", Utils.GetLocalVal("PHONE_NUM"));
            Utils.SetLocalVal("PHONE_NUM", "13800000000");
            Utils.SetLocalVal("PHONE_NUM", "13900000000");
            Assert.Equal("13900000000", Utils.GetLocalVal("PHONE_NUM"));
        }
    }
}
