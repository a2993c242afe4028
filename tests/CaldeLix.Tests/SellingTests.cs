using System;
using System.Linq;
using CaldeLix.dao;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// Selling on tab 结算: the lookups the pages and dialogs make. The pages themselves
    /// (Page_Settle, Page_OrderList, the dialogs) are WPF and cannot run here.
    /// </summary>
    [Collection(LikeDbCollection.Name)]
    public class SellingTests
    {
        const string Shop = "S00001";

        static tbl_GoodsInfo Goods(string id, string barcode, string unit = "0", string classId = "C1", string plu = null, string delFlg = "0")
        {
            var now = DateTime.Now;
            var g = new tbl_GoodsInfo
            {
                shopId = Shop, goodsId = id, goodsBarCode = barcode, goodsName = "goods" + id, goodsUnit = unit, goodsClass = classId,
                pluCode = plu, goodsSellPrice = 10, goodsBid = 8, delFlg = delFlg, insertDatetime = now, updateDatetime = now
            };
            using (var db = new likedbEntities())
            {
                db.tbl_GoodsInfo.Add(g);
                db.SaveChanges();
            }
            return g;
        }

        static tbl_OrderInfo Order(string orderId, string shopId, string status)
        {
            var now = DateTime.Now;
            var order = new tbl_OrderInfo
            {
                orderId = orderId, shopId = shopId, clerkId = "0007", orderStatus = status, paymentMode = "01", printNumber = 0, orderPic = "", orderPicName = "goods1",
                saleAmount = 12.5, orderTime = now, insertDatetime = now, updateDatetime = now, delFlg = "0", isModified = "1"
            };
            using (var db = new likedbEntities())
            {
                db.tbl_OrderInfo.Add(order);
                db.SaveChanges();
            }
            return order;
        }

        /// <summary>insertByBarcode looks the scan up here; a miss opens Window_InsertGoods.</summary>
        [LikeDbFact]
        public void ScanFindsKnownBarcodeOnly()
        {
            LikeDb.Fresh();
            Goods("G1", "6901234567892");
            Assert.Equal("G1", caldeLixDao.ScanBarcode("6901234567892", Shop).goodsId);
            Assert.Null(caldeLixDao.ScanBarcode("6901234567000", Shop));
        }

        /// <summary>SearchGoodsWindow matches the end of a barcode (or, with none, a keyword in the name) and leaves deleted goods out.</summary>
        [LikeDbFact]
        public void SearchGoodsMatchesBarcodeEnding()
        {
            LikeDb.Fresh();
            Goods("G1", "6901234567892");
            Goods("G2", "6909999967892", delFlg: "1");
            Goods("G3", "6901234500000");
            Assert.Equal("G1", Assert.Single(caldeLixDao.GetGoodsList("67892", "")).goodsId);
            Assert.Null(caldeLixDao.GetGoodsList("11111", ""));
            Assert.Equal("G3", Assert.Single(caldeLixDao.GetGoodsList("", "sG3")).goodsId);
        }

        /// <summary>Page_GoodsByClass pages of 12 by class; 无条码商品 and 散称商品 map to their own searches.</summary>
        [LikeDbFact]
        public void ClassPagesOfTwelve()
        {
            LikeDb.Fresh();
            for (int i = 10; i < 23; i++)
                Goods("G" + i, "69000000000" + i);
            Goods("N1", "", classId: "C2");
            Goods("W1", "2110001", unit: "1", classId: "C2", plu: "001");
            Assert.Equal(13, caldeLixDao.GetGoodsListCountByClass(Shop, "C1", "", ""));
            Assert.Equal(12, caldeLixDao.GetGoodsListByClass(Shop, "C1", "", "", 12, 1).Count);
            Assert.Equal("G22", Assert.Single(caldeLixDao.GetGoodsListByClass(Shop, "C1", "", "", 12, 2)).goodsId);
            Assert.Equal("N1", Assert.Single(caldeLixDao.GetGoodsListByClass(Shop, "999997", "", "", 12, 1)).goodsId);
            Assert.Equal("W1", Assert.Single(caldeLixDao.GetGoodsListByClass(Shop, "999999", "", "", 12, 1)).goodsId);
        }

        /// <summary>A typed 0xx code is a PLU code; Page_Plu lists this shop's weighed goods by PLU code.</summary>
        [LikeDbFact]
        public void PluCodeAndPluList()
        {
            LikeDb.Fresh();
            Goods("W2", "2110002", unit: "1", plu: "002");
            Goods("W1", "2110001", unit: "1", plu: "001");
            Goods("G1", "6901234567892");
            Assert.True(Utils.IsPluCode("012"));
            Assert.False(Utils.IsPluCode("12"));
            Assert.False(Utils.IsPluCode("112"));
            Assert.Equal(2, caldeLixDao.GetPluListCount(Shop));
            Assert.Equal(new[] { "W1", "W2" }, caldeLixDao.GetPluList(Shop, 12, 1).Select(g => g.goodsId));
        }

        /// <summary>Page_Settle.DoEnter/GetInputData take a typed amount only in this form.</summary>
        [Fact]
        public void QuickCashAmountForm()
        {
            Assert.True(Utils.IsCashOnly("5"));
            Assert.True(Utils.IsCashOnly("12.50"));
            Assert.False(Utils.IsCashOnly("12."));
            Assert.False(Utils.IsCashOnly("-1"));
            Assert.False(Utils.IsCashOnly("12.345"));
        }

        /// <summary>MemberSettingWindow finds a member of this shop by phone; a created member is found at once.</summary>
        [LikeDbFact]
        public void MemberByPhoneInOwnShop()
        {
            LikeDb.Fresh();
            Assert.Null(caldeLixDao.GetVipInfo(Shop, "13800000000"));
            Assert.Equal(1, caldeLixDao.UpdateVipInfo(new tbl_VipInfo { shopId = Shop, vipId = "V1", vipName = "张三", phoneNumber = "13800000000" }));
            Assert.Equal("V1", caldeLixDao.GetVipInfo(Shop, "13800000000").vipId);
            Assert.Null(caldeLixDao.GetVipInfo("S00002", "13800000000"));
        }

        /// <summary>Windows_HangUp lists the hung orders of this shop, the clerk id standing in for an unknown name.</summary>
        [LikeDbFact]
        public void HungOrdersOfThisShop()
        {
            LikeDb.Fresh();
            Order("H1", Shop, caldeLixDao.ORDER_STATUS_HANG_UP);
            Order("H2", "S00002", caldeLixDao.ORDER_STATUS_HANG_UP);
            Order("U1", Shop, caldeLixDao.ORDER_STATUS_UN_PAY);
            var hung = Assert.Single(caldeLixDao.GetHangUpOrderInfoListNM(Shop));
            Assert.Equal("H1", hung.orderId);
            Assert.Equal("0007", hung.clerkNm);
            Assert.Null(caldeLixDao.GetHangUpOrderInfoListNM("S00003"));
        }

        /// <summary>Deleting the sale voids the order row; it is kept, marked 03.</summary>
        [LikeDbFact]
        public void DeletedSaleIsVoided()
        {
            LikeDb.Fresh();
            Order("D1", Shop, caldeLixDao.ORDER_STATUS_UN_PAY);
            Assert.Equal(1, caldeLixDao.DestoryOrderInfo("D1"));
            using (var db = new likedbEntities())
            {
                var order = db.tbl_OrderInfo.Single(c => c.orderId == "D1");
                Assert.Equal(caldeLixDao.ORDER_STATUS_DELETED, order.orderStatus);
                Assert.NotNull(order.distroyTime);
            }
            Assert.Equal(-1, caldeLixDao.DestoryOrderInfo("no-such-order"));
        }
    }
}
