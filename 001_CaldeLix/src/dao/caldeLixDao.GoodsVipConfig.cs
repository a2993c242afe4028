/*
 * Static data-access helpers over the likedbEntities context. They delete goods, read goods
 * classes, staff, members and settings, write members and settings, and copy order fields. Each
 * database method opens and disposes its own context, so any entity it returns is no longer
 * attached to a context. The list and member lookups return null instead of an empty result. The
 * write methods return the SaveChanges count, where -1 means nothing was saved or the save threw.
 * The ORDER_STATUS fields hold the two-digit codes used for an order's status.
 */
using System.Data.Entity;
using CaldeLix.bean.db;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {
        /// <summary>
        /// 删除商品信息
        /// </summary>
        /// <param name="goodsInfo"></param>
        /// <returns></returns>
        public static int DelGoodsInfo(GoodsInfo goodsInfo)
        {
            // Stays -1 when no row was removed.
            var result = -1;
            using (var db = new likedbEntities())
            {
                // Both goodsId and shopId must match, and if several rows match, only the first is
                // removed.
                var item =
                    db.tbl_GoodsInfo.Where(c => c.goodsId == goodsInfo.goodsId)
                        .Where(c => c.shopId == goodsInfo.shopId);
                if (item.Any())
                {
                    //删除
                    var info = item.First();
                    db.tbl_GoodsInfo.Remove(info);
                    // SaveChanges returns the number of rows written, so a successful delete gives
                    // a positive count.
                    result = db.SaveChanges();
                }
            }

            return result;
        }

        public static List<tbl_ClassInfo> GetClassInfoList(string mShopId)
        {
            // A non-empty App.gClassInfoList is returned as is, without filtering by mShopId, and
            // the query result below is never stored back into it.
            if (App.gClassInfoList == null || App.gClassInfoList.Count < 1)
            {
                using (var like = new likedbEntities())
                {
                    // Selects the classes whose classId appears among the distinct goodsClass
                    // values of this shop's goods, sorted by classId; for example, goods with
                    // classes 3, 1, 3 yield the class rows 1 and 3.
                    var list = like.tbl_ClassInfo.Where(
                        c => like.tbl_GoodsInfo.Where(b => b.shopId.Equals(mShopId)).Select(b => b.goodsClass).Distinct().Contains(c.classId))
                            .OrderBy(c => c.classId);
                    if (list.Any())
                    {
                        return list.ToList();
                    }
                    // A shop with no matching class gives null, not an empty list, so callers must
                    // check for null.
                    return null;
                }
            }

            return App.gClassInfoList;
        }

        /// <summary>
        /// 获取有效的员工信息
        /// </summary>
        /// <param name="shopId"></param>
        /// <returns></returns>
        public static List<tbl_PermissionManagerInfo> GetPermissionManagerInfoList(string shopId)
        {
            using (var like = new likedbEntities())
            {
                // Only staff rows with delFlg "0" for the given shop are kept, returned as a list,
                // or null when there are none.
                var list = like.tbl_PermissionManagerInfo.Where(c => c.delFlg == "0").Where(c => c.shopId == shopId);
                if (list.Any())
                {
                    return list.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// 拷贝 OrderInfo
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="src"></param>
        public static void Copy(tbl_OrderInfo desc, tbl_OrderInfo src)
        {
            // Copies each order column from src onto desc one field at a time, so the desc object
            // itself stays the same and only its values change.
            desc.orderId= src.orderId;
            desc.shopId= src.shopId;
            desc.saleAmount= src.saleAmount;
            desc.refundAmount= src.refundAmount;
            desc.orderStatus= src.orderStatus;
            desc.paymentMode= src.paymentMode;
            desc.clerkId= src.clerkId;
            desc.orderPic= src.orderPic;
            desc.orderPicName= src.orderPicName;

            desc.orderTime= src.orderTime;
            desc.hungUpTime= src.hungUpTime;
            desc.fetchTime= src.fetchTime;
            desc.refundTime= src.refundTime;
            desc.distroyTime= src.distroyTime;
            desc.printNumber= src.printNumber;

            desc.insertDatetime= src.insertDatetime;
            desc.updateDatetime= src.updateDatetime;
            desc.delFlg= src.delFlg;

            desc.discountedTotalPrice= src.discountedTotalPrice;
            desc.preferentialPrice= src.preferentialPrice;
            desc.oddChange= src.oddChange;
            desc.cashReceipt= src.cashReceipt;
            desc.vipId= src.vipId;
        }
        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <param name="shopId"></param>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public static tbl_VipInfo GetVipInfo(string shopId, string phoneNumber)
        {
            using (var like = new likedbEntities())
            {
                // All three filters apply together; if more than one active member in a shop
                // shares the phone number, the first row returned wins, since no ordering is
                // given.
                var list = like.tbl_VipInfo.Where(c => c.delFlg == "0").Where(c => c.shopId == shopId).Where(c => c.phoneNumber == phoneNumber);
                if (list.Any())
                {
                    return list.First();
                }
                return null;
            }
        }

        public static int UpdateVipInfo(tbl_VipInfo info)
        {
            var result = -1;
            try
            {
                using (var like = new likedbEntities())
                {
                    // The record is set to the not-deleted flag and added as a new entity, so
                    // SaveChanges inserts it.
                    info.delFlg = "0";
                    like.tbl_VipInfo.Add(info);
                    // Any exception from the context or the save is swallowed and leaves result at
                    // -1.
                    result = like.SaveChanges();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetConfigInfo(string key)
        {
            try
            {
                using (var like = new likedbEntities())
                {
                    // Returns SET_VAL of the first row with this key, an empty string when the key
                    // is absent, and null when the query throws, so callers can tell a missing key
                    // from a failed read.
                    var list = like.tbl_Config.Where(c => c.SET_KEY == key);
                    if (list.Count() > 0)
                    {
                        return list.First().SET_VAL;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return "";
        }
        /// <summary>
        /// 更新配置信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int UpdateCfgInfo(string key, string val)
        {
            var result = -1;
            using (var like = new likedbEntities())
            {
                // An existing row is changed in place, and the context's change tracking turns
                // that into an update on save; otherwise a new row is added.
                var list = like.tbl_Config.Where(c => c.SET_KEY == key);
                if (list.Any())
                {
                    var info = list.First();
                    info.SET_VAL = val;
                }
                else
                {
                    tbl_Config info = new tbl_Config();
                    info.SET_KEY = key;
                    info.SET_VAL = val;

                    like.tbl_Config.Add(info);
                }
                try
                {
                    // Only the save is guarded; an exception from the lookup above reaches the
                    // caller.
                    result = like.SaveChanges();
                }
                catch (Exception)
                {
                    result = -1;
                }
            }
            return result;
        }

        /// <summary>
        /// 开单完成
        /// </summary>
        public static string ORDER_STATUS_OK = "01";

        /// <summary>
        /// 开单挂起
        /// </summary>
        public static string ORDER_STATUS_HANG_UP = "02";

        /// <summary>
        /// 删除订单
        /// </summary>
        public static string ORDER_STATUS_DELETED = "03";

        /// <summary>
        /// 退单完成
        /// </summary>
        public static string ORDER_STATUS_REFUND = "04";

        /// <summary>
        /// 待付款
        /// </summary>
        public static string ORDER_STATUS_UN_PAY = "05";
    }
}
