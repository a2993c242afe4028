/*
 * Reads and writes order headers and order line items through short-lived likedbEntities contexts,
 * and routes goods list and count lookups by class id. Each update method opens its own context,
 * finds the row by orderId or orderDetailId, changes fields in memory and then calls SaveChanges.
 * It returns the number of entries written, or -1 when no row matched. Most writes set isModified
 * to "1" and stamp times from GetUpdateNowTime. Line items may be updated in place or inserted
 * when missing. GetNextOrderId checks the order table for a free sequence number and stores the
 * number it picks in a local value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeLix.utils;
using CaldeLix.bean;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using CaldeLix.utils;
using System.Transactions;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {

        /// <summary>
        /// 清空订单明细
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static int ClearOrderDetail(String orderId)
        {
            // Stays -1 unless SaveChanges runs, so callers can tell "no such row" apart from a
            // write.
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                // The query runs once for ToList, so RemoveRange gets the loaded line items; an
                // order with no lines removes nothing and SaveChanges returns 0.
                var  orderDetailInfos = from p in context.tbl_OrderDetailInfo where p.orderId == orderId  select p;
                context.tbl_OrderDetailInfo.RemoveRange(orderDetailInfos.ToList());

                result = context.SaveChanges();
            }
            return result;
        }

        /// <summary>
        /// 更新订单受单状态
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static int UpdateOrderPickUpStatus(String orderId)
        {
            // Stays -1 when no order has this id, because SaveChanges is only reached inside the
            // Any() branch.
            int result = -1;
            try
            {
                using (likedbEntities context = new likedbEntities())
                {
                    var order = from c in context.tbl_OrderInfo
                                where c.orderId == orderId
                                select c;
                    // Any() and then First() send two queries for the same filter; the entity from
                    // First() is the one the context tracks and saves.
                    if (order.Any())
                    {
                        var t = order.First();
                        // A null vipId is saved as an empty string, so after this call the column
                        // is never null.
                        if (t.vipId ==null)
                        {
                            t.vipId = "";
                        }
                        // fetchTime and updateDatetime each read the clock on their own, so the
                        // two values can differ by a few ticks.
                        t.isModified = "1";
                        t.fetchTime = GetUpdateNowTime();
                        t.updateDatetime = GetUpdateNowTime();
                        result = context.SaveChanges();
                    }
                }
            }
            catch (DbEntityValidationException ex)
            {
                // Retrieve the error messages as a list of strings.
                FormattedDbEntityValidationException t = new FormattedDbEntityValidationException(ex);
                // Entity validation failures are rethrown wrapped in
                // FormattedDbEntityValidationException; other exceptions pass through unchanged.
                throw t;
                
            }
            return result;
        }

        /// <summary>
        /// 废弃订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static int DestoryOrderInfo(String orderId)
        {
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                var order = from c in context.tbl_OrderInfo
                            where c.orderId == orderId
                            select c;
                if (order.Any())
                {
                    // Only the status and time fields change; the row stays in the table and its
                    // line items are not touched.
                    var t = order.First();
                    t.isModified = "1";
                    t.distroyTime = GetUpdateNowTime();
                    t.updateDatetime = GetUpdateNowTime();
                    // A discard is a status change to ORDER_STATUS_DELETED, not a delete.
                    t.orderStatus = ORDER_STATUS_DELETED;
                    result = context.SaveChanges();
                }
            }
            return result;
        }

        /// <summary>
        /// 更改订单状态
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static int UpdateOrderStatus(string vipId,String orderId, String orderStatus, String orderPicName, String paymentMode)
        {
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                var order = from c in context.tbl_OrderInfo
                            where c.orderId == orderId
                            select c;
                if (order.Any())
                {
                    // vipId, picture name and payment mode are overwritten with the arguments even
                    // when they are null.
                    var t = order.First();
                    t.orderPicName = orderPicName;
                    t.orderStatus = orderStatus;
                    t.paymentMode = paymentMode;
                    t.vipId = vipId;
                    t.isModified = "1";
                    // orderStatus must not be null, or Equals throws before SaveChanges. Only one
                    // time field is set: hang-up stamps hungUpTime, OK stamps orderTime, and any
                    // other status stamps updateDatetime. So updateDatetime is left as it was for
                    // the first two.
                    if (orderStatus.Equals(ORDER_STATUS_HANG_UP))
                    {
                        t.hungUpTime = GetUpdateNowTime();
                    }
                    else if (orderStatus.Equals(ORDER_STATUS_OK))
                    {
                        t.orderTime= GetUpdateNowTime();
                    }
                    else {
                    
                        t.updateDatetime=GetUpdateNowTime();
                    }
                    result = context.SaveChanges();
                }
            }
            return result;
        }

        /// <summary>
        /// 更新订单详细完成状态(结帐)
        /// </summary>
        /// <param name="orderInfo"></param>
        /// <returns></returns>
        public static int UpdateOrderInfoFinish(tbl_OrderInfo orderInfo)
        {
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                var order = from c in context.tbl_OrderInfo
                            where c.orderId == orderInfo.orderId
                            select c;
                if (order.Any())
                {
                    // Copies only the checkout amounts, the picture name and vipId from the passed
                    // object; status and time fields are left as they are.
                    var t = order.First();
                    t.orderPicName = orderInfo.orderPicName;
                    t.saleAmount = orderInfo.saleAmount;
                    t.preferentialPrice = orderInfo.preferentialPrice;
                    t.oddChange = orderInfo.oddChange;
                    t.cashReceipt= orderInfo.cashReceipt;
                    t.discountedTotalPrice= orderInfo.discountedTotalPrice;
                    t.vipId = orderInfo.vipId;
                    t.isModified = "1";
                    result = context.SaveChanges();
                }
            }
            return result;

        }

        /// <summary>
        /// 更新订单详细
        /// </summary>
        /// <param name="orderDetailInfo"></param>
        /// <returns></returns>
        public static int UpdateOrderDetailInfo(tbl_OrderDetailInfo orderDetailInfo)
        {
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                // Matches on both orderId and orderDetailId, so the same detail id under another
                // order does not count as a match.
                var order = from c in context.tbl_OrderDetailInfo
                            where c.orderId == orderDetailInfo.orderId
                             && c.orderDetailId == orderDetailInfo.orderDetailId
                            select c;                
                if (order.Any())
                {
                    // An existing row gets only its quantity, delete flag and update time; unlike
                    // the bean overload, isModified is not set here.
                    var t = order.First();
                    t.goodsQuantity = orderDetailInfo.goodsQuantity;
                    t.updateDatetime = GetUpdateNowTime();
                    t.delFlg = orderDetailInfo.delFlg;
                }
                else {
                    // The caller's own object is added to the context, so its insertDatetime and
                    // updateDatetime are changed in place and hold the same value.
                    orderDetailInfo.insertDatetime = GetUpdateNowTime();
                    orderDetailInfo.updateDatetime = orderDetailInfo.insertDatetime;
                    context.tbl_OrderDetailInfo.Add(orderDetailInfo);
                }
                // Runs for both branches, so the result is 1 for an update or an insert, or 0 if
                // nothing changed.
                result = context.SaveChanges();
            }
            return result;
        }

        /// <summary>
        /// Local clock time through DateTime.Now; every timestamp in this class comes from here.
        /// </summary>
        private static DateTime GetUpdateNowTime()
        {
            return DateTime.Now;
            
        }

        /// <summary>
        /// 更新订单数量(加减数量)
        /// </summary>
        /// <param name="orderDetailInfo"></param>
        /// <returns></returns>
        public static int UpdateOrderDetailInfo(bean.db.OrderDetailInfo orderDetailInfo)
        {
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                var order = from c in context.tbl_OrderDetailInfo
                            where c.orderId == orderDetailInfo.orderId
                             && c.orderDetailId == orderDetailInfo.orderDetailId
                            select c;
                // Upsert keyed by orderId and orderDetailId; an existing row takes the new
                // quantity, prices and delete flag.
                if (order.Any())
                {
                    var t = order.First();
                    t.goodsQuantity = orderDetailInfo.goodsQuantity;
                    t.discountPrice = orderDetailInfo.discountPrice;
                    t.goodsSellPrice= orderDetailInfo.goodsSellPrice;
                    t.updateDatetime = GetUpdateNowTime();
                    t.delFlg = orderDetailInfo.delFlg;
                    t.isModified = "1";
                }
                else
                {
                    // A new row is built field by field from the bean, so bean fields not copied
                    // here are not saved.
                    var entity = new tbl_OrderDetailInfo();
                    entity.orderId = orderDetailInfo.orderId;
                    entity.orderDetailId = orderDetailInfo.orderDetailId;
                    entity.goodsName = orderDetailInfo.goodsName;
                    entity.goodsQuantity = orderDetailInfo.goodsQuantity;
                    entity.goodsSellPrice = orderDetailInfo.goodsSellPrice;
                    entity.goodsId = orderDetailInfo.goodsId;
                    entity.goodsBid = orderDetailInfo.goodsBid;
                    entity.goodsBarCode = orderDetailInfo.goodsBarCode;
                    entity.goodsUnit = orderDetailInfo.goodsUnit;
                    // New lines start with fixed status "05", payment mode "01", zero back
                    // quantity and the refund and delete flags at "0".
                    entity.orderStatus = "05";
                    entity.paymentMode = "01";
                    entity.backQuantity = Double.Parse("0");
                    entity.returnRefundFlg = "0";
                    entity.delFlg = "0";
                    entity.discountPrice = orderDetailInfo.discountPrice;
                    entity.insertDatetime = GetUpdateNowTime();
                    // Reuses insertDatetime so a fresh row has equal insert and update times.
                    entity.updateDatetime = entity.insertDatetime;
                    entity.isModified = "1";
                    context.tbl_OrderDetailInfo.Add(entity);
                }
                result = context.SaveChanges();
            }
            return result;
        }

        /// <summary>
        /// 更新详细折扣价
        /// </summary>
        public static int UpdateOrderDetailInfo(string orderDetailId,double discountPrice)
        {
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                // Filters on orderDetailId alone; if several orders share that detail id, First()
                // picks one of them and only that row is changed.
                var order = from c in context.tbl_OrderDetailInfo
                            where c.orderDetailId == orderDetailId
                            select c;
                if (order.Any())
                {
                    var t = order.First();
                    t.discountPrice = discountPrice;
                    t.isModified = "1";
                    t.updateDatetime= GetUpdateNowTime();
                    // Saves inside the branch, so a missing detail row returns -1.
                    result = context.SaveChanges();
                }
            }
            return result;
        }

        /// <summary>
        /// 更新订单详细数量(加减数量)
        /// </summary>
        /// <param name="orderDetailId"></param>
        /// <returns></returns>
        public static int UpdateOrderDetailInfo(string orderDetailId, double goodsQuantity,Boolean del)
        {
            int result = -1;
            using (likedbEntities context = new likedbEntities())
            {
                var order = from c in context.tbl_OrderDetailInfo
                            where c.orderDetailId == orderDetailId
                            select c;
                if (order.Any())
                {
                    var t = order.First();
                    // With del set, only delFlg becomes "1" (a soft delete) and goodsQuantity is
                    // left as it was; otherwise the quantity is replaced, not added to.
                    if (del)
                    {
                        t.delFlg = "1";
                        t.isModified = "1";
                    }
                    else {
                        t.goodsQuantity = goodsQuantity;
                        t.isModified = "1";
                        
                    }
                    // Runs in both branches, so a soft delete also moves updateDatetime.
                    t.updateDatetime = GetUpdateNowTime();
                    result = context.SaveChanges();
                }
            }
            return result;
        }

        /// <summary>
        /// 得到下一个订单号
        /// </summary>
        /// <returns></returns>
        public static String GetNextOrderId(String shopID,String clerkId)
        {
            // Candidate id from Utils.getOrderNo; it is returned as is when no order has this id
            // yet.
            String id = CaldeLix.utils.Utils.getOrderNo(shopID,clerkId);
            CaldeLix.utils.Utils.TodayZero();
            using (likedbEntities context = new likedbEntities())
            {
                var exist = from c in context.tbl_OrderInfo
                            where c.orderId == id
                            select c;
                if (exist.Any())
                {
                    String tid = exist.First().orderId;
                    // The last four characters of the existing id must be digits, or Substring or
                    // int.Parse throws. For example, a tid ending in "0007" gives t = 8.
                    int t = int.Parse(tid.Substring(tid.Length - 4,4))+1;
                    // The id is built as shopID, then clerkId, then the yyMMdd date, then t padded
                    // to at least four digits; with t = 8 it ends in "0008".
                    String _orderId = shopID + clerkId + DateTime.Now.ToString("yyMMdd") + t.ToString("D4");
                    // Tries t, t+1 and so on until no order for this clerk and shop has the built
                    // id. Each try is one query, so a run of taken numbers costs one round trip
                    // per number.
                    while (true)
                    {
                        var _orders = from c in context.tbl_OrderInfo
                                     where c.clerkId == clerkId                                     
                                      && c.shopId == shopID
                                         && c.orderId == _orderId
                                     select c;                        
                        if (_orders.Any())
                        {
                            t++;
                            // The date is read again on each pass, so the loop uses the current
                            // day if the clock passes midnight.
                            _orderId = shopID + clerkId + DateTime.Now.ToString("yyMMdd") + t.ToString("D4");
                        }
                        else {
                            break;
                        }
                    }
                    // Stores "1" followed by the four-digit t, for example "10008" when t is 8,
                    // under KEY_ORDER_NO_SEQ.
                    CaldeLix.utils.Utils.SetLocalVal("KEY_ORDER_NO_SEQ","1"+t.ToString("D4"));
                    return _orderId;
                }
                else { 
                    return id; 
                }
            }
        }

        /// <summary>
        /// 根据分类得到商品数量
        /// </summary>
        /// <param name="classId"></param>
        /// <param name="divisionId"></param>
        /// <returns></returns>
        public static int GetGoodsListCountByClass(string shopId, String classId, String divisionId,String key)
        {
            // Three fixed class ids pick a search type from AppConsts.SearchType; any other id is
            // counted as a plain class with search type 1.
            switch (classId)
            {
                case "999997":
                    return GetGoodsCount(shopId, (int)AppConsts.SearchType.ST_NotRegiste, classId,key);
                case "999999"://其它
                    return GetGoodsCount(shopId, (int)AppConsts.SearchType.ST_Plu, classId,key);
                case "999998"://热销
                    return GetGoodsCount(shopId, (int)AppConsts.SearchType.ST_isWarning, classId,key);//获得热销商品数量
                default://分类
                    return GetGoodsCount(shopId, 1, classId,key);//获得分类数量
            }
        }

        /// <summary>
        /// 根据分类得到商品列表
        /// </summary>
        /// <param name="classId"></param>
        /// <param name="divisionId"></param>
        /// <returns></returns>
        public static List<tbl_GoodsInfo> GetGoodsListByClass(string shopId, String classId, String divisionId, String key, int limit, int page)
        {
            // Uses the same class-id switch as GetGoodsListCountByClass, so a page list and its
            // count use the same search type; limit and page are passed on unchanged.
            switch (classId)
            {
                case "999997":
                    return GetGoodsListAll(shopId, (int)AppConsts.SearchType.ST_NotRegiste, classId, limit, page, key);
                case "999999"://其它
                    return GetGoodsListAll(shopId, (int)AppConsts.SearchType.ST_Plu, classId, limit, page, key);
                case "999998"://热销
                    return GetGoodsListAll(shopId, (int)AppConsts.SearchType.ST_isWarning, classId, limit, page, key);
                default://分类
                    return GetGoodsListAll(shopId, 1, classId, limit, page, key);
            }
        }

        /// <summary>
        /// 得到product 数量
        /// </summary>
        /// <param name="searchType"></param>
        /// <param name="classId"></param>
        /// <returns></returns>
        public static int GetGoodsCount(string shopId, int searchType, string classId)
        {
            // Three-argument form that forwards to the four-argument GetGoodsCount with an empty
            // string as the key.
            return GetGoodsCount(shopId, searchType, classId, "");
        }

    }
}
