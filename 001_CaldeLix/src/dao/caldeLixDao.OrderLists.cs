/*
 * Read-only lookups over the goods, division, class, order and order-detail tables, each method
 * opening its own likedbEntities context in a using block and disposing it before returning, so no
 * state is shared between calls. Most list methods keep only rows whose delFlg is "0", sort the
 * rows, and return null instead of an empty list when nothing matches, so callers must check for
 * null. Orders with orderStatus "02" form the hang-up list, while the time-range listing keeps
 * statuses "01" and "04". The shop-specific hang-up list also looks up each clerk's display name
 * in the same context before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {
        //分類一覧取得
        public static void GeShopClassList()
        {
            using (likedbEntities likedbEntities = new likedbEntities())
            {
                //商品情報
                var query1 = from c in likedbEntities.tbl_GoodsInfo
                             select new { c.delFlg, c.goodsClass, c.goodsDivision };

                //商品分類
                var query2 = likedbEntities.tbl_ClassInfo;

                // Inner join, so goods whose goodsClass has no matching classId in tbl_ClassInfo
                // drop out.
                var query = query1.Join(query2,
                    x => x.goodsClass,
                    p => p.classId,
                    (x, p) => new { x, p });
                // Keeps only goods whose delFlg is "0"; the flag comes from the goods side of the
                // join, not the class side.
                query = query.Where(h => h.x.delFlg == "0");
                query.Select(h => h.x).Distinct();
            }
        }

        //区分一覧取得
        public static List<tbl_DivisionInfo> GeDivisionList()
        {
            using (likedbEntities likedbEntities = new likedbEntities())
            {

                var query = from c in likedbEntities.tbl_DivisionInfo
                            where c.delFlg == "0"
                            select c;

                // Sorted by classId so divisions of the same class come out together.
                query = query.OrderBy(c => c.classId);

                // Any() runs its own round trip before ToList(); when it finds no rows the method
                // returns null rather than an empty list.
                if (query.Any())
                {
                    return query.ToList();
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// 商品情報取得
        /// </summary>
        public static List<tbl_GoodsInfo> GetGoodsList(string barcode, string keyword)
        {
            using (var dbEntity = new likedbEntities())
            {
                IQueryable<tbl_GoodsInfo> query;

                // With neither barcode nor keyword given, the 100 most recently updated goods that
                // are not deleted are returned.
                if (string.IsNullOrEmpty(barcode) && string.IsNullOrEmpty(keyword))
                {
                    var query1 = dbEntity.tbl_GoodsInfo
                    .Where(c => c.delFlg == "0");

                    query = query1.OrderByDescending(c => c.updateDatetime).Skip(0).Take(100);
                }
                else
                {
                    // Matches barcodes by their ending, so a partial scan of the last digits finds
                    // the product; with no barcode, the keyword is looked for in the name.
                    var query1 = string.IsNullOrEmpty(barcode)
                        ? dbEntity.tbl_GoodsInfo.Where(c => c.goodsName.Contains(keyword))
                        : dbEntity.tbl_GoodsInfo.Where(c => c.goodsBarCode.EndsWith(barcode));

                    // The delete filter is applied after the match, so deleted goods never appear
                    // whichever search branch was taken.
                    var query2 = query1.Where(c => c.delFlg == "0");

                    // Caps a search at the 100 newest matches; for example, a barcode ending
                    // shared by 150 goods yields only the 100 most recently updated.
                    query = query2.OrderByDescending(c => c.updateDatetime).Skip(0).Take(100);
                }


                if (query.Any())
                {
                    return query.ToList();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Hang-up orders across all shops (status "02", not deleted), newest first, or null when
        /// there are none.
        /// </summary>
        public static List<tbl_OrderInfo> GetHangUpOrderInfoList()
        {
            using (likedbEntities likedbEntities = new likedbEntities())
            {
                var query = from c in likedbEntities.tbl_OrderInfo
                            where c.orderStatus == "02"
                            select c;

                query = query.Where(c => c.delFlg == "0");

                query = query.OrderByDescending(c => c.orderTime);

                if (query.Any())
                {
                    return query.ToList();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 挂单件数（条件同 GetHangUpOrderInfoList）
        /// </summary>
        public static int GetHangUpOrderCounts()
        {
            using (likedbEntities likedbEntities = new likedbEntities())
            {
                // Same conditions as GetHangUpOrderInfoList, but counted on the server and
                // returning 0 rather than null when there are none.
                return likedbEntities.tbl_OrderInfo.Where(c => c.orderStatus == "02").Where(c => c.delFlg == "0").Count();
            }
        }

        /// <summary>
        /// 店铺的挂单一览（新的在前），带店员名称。店员名称取不到时显示店员ID。没有挂单时返回 null。
        /// </summary>
        public static List<CaldeLix.bean.db.OrderInfo> GetHangUpOrderInfoListNM(string shopId)
        {
            using (likedbEntities likedbEntities = new likedbEntities())
            {
                var query = likedbEntities.tbl_OrderInfo
                    .Where(c => c.orderStatus == "02")
                    .Where(c => c.delFlg == "0")
                    .Where(c => c.shopId == shopId)
                    .OrderByDescending(c => c.orderTime);

                // Returns null when this shop has no hang-up orders, so callers can tell "none"
                // apart from a list.
                if (!query.Any())
                {
                    return null;
                }

                List<CaldeLix.bean.db.OrderInfo> list = new List<CaldeLix.bean.db.OrderInfo>();
                // The orders are loaded first, then one name lookup runs per order, so a list of
                // 20 orders costs 20 further queries.
                foreach (tbl_OrderInfo c in query.ToList())
                {
                    // Copied to a local so the name query below compares against a plain string
                    // value.
                    string clerkId = c.clerkId;
                    CaldeLix.bean.db.OrderInfo order = new CaldeLix.bean.db.OrderInfo(c);
                    // Page_OrderList.Select reads the pick-up's order time from orderDateTime.
                    order.orderDateTime = c.orderTime;
                    // A name is found only when both the user row and its person row are
                    // undeleted; otherwise FirstOrDefault gives null and clerkNm falls back to the
                    // ID, e.g. clerk "U001" with no active user shows "U001".
                    order.clerkNm = (from u in likedbEntities.tbl_UserInfo
                                     join p in likedbEntities.tbl_PersonInfo on u.personId equals p.personId
                                     where u.userId == clerkId && u.delFlg == "0" && p.delFlg == "0"
                                     select p.personName).FirstOrDefault() ?? clerkId;
                    list.Add(order);
                }
                return list;
            }
        }

        public static List<tbl_OrderInfo> GetOrderInfoList(DateTime fromT, DateTime toT)
        {
            using (var dbEntity = new likedbEntities())
            {
                // Half-open range: fromT at midnight and toT at the next midnight covers exactly
                // one day, and an order placed at toT itself is left out.
                var query = dbEntity.tbl_OrderInfo
                .Where(c => c.orderTime >= fromT)
                .Where(c => c.orderTime < toT);

                // Only statuses "01" and "04" are listed, so hang-up orders ("02") do not appear
                // here.
                query = query.Where(c => c.orderStatus == "01" || c.orderStatus == "04");

                query = query.Where(c => c.delFlg == "0");

                query = query.OrderByDescending(c => c.orderTime);

                if (query.Any())
                {
                    return query.ToList();
                }
                else
                {
                    return null;
                }
            }
        }

        public static List<tbl_OrderDetailInfo> GetOrderDetailInfoList(string orderId)
        {
            using (likedbEntities likedbEntities = new likedbEntities())
            {
                var query = from c in likedbEntities.tbl_OrderDetailInfo
                            where c.orderId == orderId
                            select c;

                // Deleted detail rows are dropped; the result has no explicit ordering.
                query = query.Where(c => c.delFlg == "0");

                if (query.Any())
                {
                    return query.ToList();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the numeric suffix of the highest orderDetailId for the order, with deleted rows
        /// included, or 0 when the order has none.
        /// </summary>
        public static int GetOrderDetailInfoList(string orderId, bool all)
        {
            using (likedbEntities likedbEntities = new likedbEntities())
            {
                var query = from c in likedbEntities.tbl_OrderDetailInfo
                            where c.orderId == orderId
                            select c;

                if (query.Any())
                {
                    // Max compares IDs as strings, so the highest ID is only the latest one while
                    // all IDs share one fixed-width format.
                    string orderdetailid = query.Max(c => c.orderDetailId);

                    // The last three characters are parsed, e.g. "D20240005" gives 5; an ID
                    // shorter than three characters, or one ending in non-digits, throws.
                    return int.Parse(orderdetailid.Substring(orderdetailid.Length - 3));
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
