/*
 * Loads downloaded shop master data and sales orders into the local database through Entity
 * Framework, and inserts or updates single goods rows. UpdateShopInfo works through each list of
 * the download in a fixed order on one context. Large and middle classes are updated in place
 * among rows whose delete flag is "0"; every other table has a matching row removed and the
 * incoming entity added. It saves in stages, ending with goods in batches of up to 1000, and only
 * then stores the local sync times. InsertGoodsInfo and UpdateGoodsInfo each open their own
 * context and copy fields from a GoodsInfo into a tbl_GoodsInfo row.
 */
using CaldeLix.bean.db;
using CaldeLix.bean.response;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {
        /// <summary>
        /// 下载主数据更新
        /// 商品
        /// 大中分类
        /// 订单状态
        /// 支付方式
        /// 人员
        /// 用户
        /// 角色
        /// 订单
        /// 超市销售订单明细
        /// </summary>
        /// <param name="shopInfo"></param>
        /// <returns></returns>
        public static int UpdateShopInfo(DownloadShopInfoRes shopInfo)
        {
            int result = -1;
            using (var db = new likedbEntities())
            {
                //大分类表   
                foreach (var info in shopInfo.classInfoList)
                {
                    // Only rows with delFlg "0" match, so a class whose stored row carries another
                    // flag falls to the Add branch below.
                    var classInfoList = db.tbl_ClassInfo.Where(c => c.classId == info.classId).Where(c => c.delFlg == "0");
                    if (classInfoList.Any())
                    {
                        var classInfo = classInfoList.First();
                        // Only the name is copied onto the existing row; other fields of the
                        // incoming class are not applied.
                        classInfo.className = info.className;//大分类名称  
                    }
                    else
                    {
                        db.tbl_ClassInfo.Add(info);
                    }
                }
                // Class changes are written here, before any division is looked up.
                db.SaveChanges();
                Console.WriteLine("加载大分类数据完毕");

                //中分类表   
                foreach (var info in shopInfo.divisionInfoList)
                {
                    // Same rule as classes: matching is by id among rows flagged "0", and only the
                    // name is updated.
                    var _infos = db.tbl_DivisionInfo.Where(c => c.divisionId == info.divisionId).Where(c => c.delFlg == "0");
                    if (_infos.Any())
                    {
                        var divisionInfo = _infos.First();
                        divisionInfo.divisionName = info.divisionName;//中分类名称  
                    }
                    else
                    {
                        db.tbl_DivisionInfo.Add(info);
                    }
                }
                // Division changes are not saved yet; they stay pending and go out with the
                // order-status save below.
                Console.WriteLine("加载中分类数据完毕");

                //订单状态表   
                foreach (var info in shopInfo.orderStatusInfoList)
                {
                    // Unlike classes, there is no delete-flag filter, so any stored row with this
                    // id is replaced.
                    var orderStatusList = db.tbl_OrderStatus.Where(c => c.orderStatusId == info.orderStatusId);
                    if (orderStatusList.Any())
                    {
                        // Remove then Add replaces the stored row whole with the downloaded
                        // values, rather than copying fields; the context deletes and inserts on
                        // save.
                        db.tbl_OrderStatus.Remove(orderStatusList.First());
                        db.tbl_OrderStatus.Add(info);
                    }
                    else
                    {
                        db.tbl_OrderStatus.Add(info);
                    }
                }
                // This save writes the pending divisions together with the order statuses.
                db.SaveChanges();
                Console.WriteLine("加载订单状态数据完毕");
                //支付方式表   
                foreach (var info in shopInfo.paymentModeInfoList)
                {
                    // Payment modes, persons, users, roles, orders and order lines all use this
                    // replace pattern and stay pending until the save after order lines.
                    var paymentModeList = db.tbl_PaymentMode.Where(c => c.paymentModeId == info.paymentModeId);
                    if (paymentModeList.Any())
                    {
                        db.tbl_PaymentMode.Remove(paymentModeList.First());
                        db.tbl_PaymentMode.Add(info);
                    }
                    else
                    {
                        db.tbl_PaymentMode.Add(info);
                    }
                }
                Console.WriteLine("加载支付状态数据完毕");
                //人员信息   
                foreach (var info in shopInfo.personInfoList)
                {
                    var personList = db.tbl_PersonInfo.Where(c => c.personId == info.personId);
                    if (personList.Any())
                    {
                        db.tbl_PersonInfo.Remove(personList.First());
                        db.tbl_PersonInfo.Add(info);
                    }
                    else
                    {
                        db.tbl_PersonInfo.Add(info);
                    }
                }
                Console.WriteLine("加载人员信息数据完毕");
                //用户信息   
                foreach (var info in shopInfo.userInfoList)
                {
                    // Users are matched by personId; if several stored rows share it, only the
                    // first one is removed before the incoming user is added.
                    var userList = db.tbl_UserInfo.Where(c => c.personId == info.personId);
                    if (userList.Any())
                    {
                        db.tbl_UserInfo.Remove(userList.First());
                        db.tbl_UserInfo.Add(info);
                    }
                    else
                    {
                        db.tbl_UserInfo.Add(info);
                    }
                }
                Console.WriteLine("加载用户信息数据完毕");
                //角色定义信息  
                foreach (tbl_RoleInfo info in shopInfo.roleInfoList)
                {
                    // Roles are matched by roleId and replaced the same way.
                    var roleInfoList = db.tbl_RoleInfo.Where(c => c.roleId == info.roleId);
                    if (roleInfoList.Any())
                    {
                        db.tbl_RoleInfo.Remove(roleInfoList.First());
                        db.tbl_RoleInfo.Add(info);
                    }
                    else
                    {
                        db.tbl_RoleInfo.Add(info);
                    }
                }
                Console.WriteLine("加载角色定义数据完毕");
                //订单数据
                foreach (tbl_OrderInfo info in shopInfo.orderInfoList)
                {
                    // Orders are matched by orderId; their lines are handled separately by
                    // orderDetailId below.
                    var infoList = db.tbl_OrderInfo.Where(c => c.orderId == info.orderId);
                    if (infoList.Any())
                    {
                        db.tbl_OrderInfo.Remove(infoList.First());
                        db.tbl_OrderInfo.Add(info);
                    }
                    else
                    {
                        db.tbl_OrderInfo.Add(info);
                    }
                }
                Console.WriteLine("加载订单数据完毕");
                //订单详情数据
                foreach (tbl_OrderDetailInfo info in shopInfo.orderDetailInfoList)
                {
                    // Order lines are replaced one by one; a stored line absent from the download
                    // is left untouched.
                    var infoList = db.tbl_OrderDetailInfo.Where(c => c.orderDetailId == info.orderDetailId);
                    if (infoList.Any())
                    {
                        db.tbl_OrderDetailInfo.Remove(infoList.First());
                        db.tbl_OrderDetailInfo.Add(info);
                    }
                    else
                    {
                        db.tbl_OrderDetailInfo.Add(info);
                    }
                }
                Console.WriteLine("加载订单详情数据完毕");
                // This one save writes everything pending since the order-status save: divisions,
                // payment modes, staff, users, roles, orders and order lines. Goods and both sync
                // times are written after it, even when it reports no changed row.
                result = db.SaveChanges();
                if (result >= 0)
                {
                    Console.WriteLine("商品信息以外数据入库完毕");
                    // tmp counts goods added since the last batch save; total counts every goods
                    // item processed so far.
                    int tmp = 0;
                    int total = 0;
                    foreach (tbl_GoodsInfo info in shopInfo.goodsInfoList)
                    {
                        var infoList = db.tbl_GoodsInfo.Where(c => c.goodsId == info.goodsId);

                        if (infoList.Any())
                        {
                            db.tbl_GoodsInfo.Remove(infoList.First());
                            db.tbl_GoodsInfo.Add(info);
                        }
                        else
                        {
                            db.tbl_GoodsInfo.Add(info);
                        }
                        total++;
                        tmp++;
                        // Example: with 2500 goods, saves run after items 1000, 2000 and 2500; the
                        // total check flushes the last partial batch. With an empty goods list no
                        // goods save runs and result keeps the earlier count.
                        if (tmp >= 1000 || total == shopInfo.goodsInfoList.Count())
                        {
                            // A replaced goods row is both a delete and an insert, so it can add
                            // two to the count.
                            int batchSaved = db.SaveChanges();
                            result += batchSaved;
                            Console.WriteLine("本次商品信息=[" + batchSaved + "]条入库完毕");
                            Console.WriteLine("总共商品信息=[" + total + "]条入库完毕");
                            tmp = 0;
                        }
                    }
                    Console.WriteLine("商品信息入库完毕");
                    // The download time is stored only after every goods batch has saved. An
                    // exception in any batch leaves the stored time unchanged, while batches
                    // already saved stay written.
                    Utils.SetLocalVal("LAST_DOWNLOAD_SYN_TIME", shopInfo.downloadSycTime.ToString());
                    Console.WriteLine("更新下行时间 [" + shopInfo.downloadSycTime.ToString() + "]");
                    // The upload time is set to now only when no value is stored yet, so an
                    // existing upload time is never moved here.
                    if (string.IsNullOrEmpty(Utils.GetLocalVal("LAST_UPLOAD_SYN_TIME")))
                    {
                        Utils.SetLocalVal("LAST_UPLOAD_SYN_TIME", Utils.ConvertDateTimeToInt(DateTime.Now).ToString());
                    }
                    Console.WriteLine("所有数据入库完毕");
                }
            }
            // This is the row count from the save before the goods plus the goods batches.
            // Exceptions propagate, so a failed save returns no value at all.
            return result;
        }

        /// <summary>
        ///商品表插入
        /// </summary>
        /// <param name="goodsInfo"></param>
        public static int InsertGoodsInfo(GoodsInfo goodsInfo)
        {
            // The -1 is always overwritten by the save, which returns 1 for this single insert.
            int result = -1;
            using (var db = new likedbEntities())
            {
                tbl_GoodsInfo info = new tbl_GoodsInfo();
                info.shopId = goodsInfo.shopId;
                info.goodsId = goodsInfo.goodsId;
                info.goodsBarCode = goodsInfo.goodsBarCode;
                info.pluCode = goodsInfo.pluCode;
                info.goodsName = goodsInfo.goodsName;
                info.goodsShortName = goodsInfo.goodsShortName;
                info.goodsFullName = goodsInfo.goodsFullName;
                info.goodsFirstPinyin = goodsInfo.firstPinyin;
                info.goodsPicture = goodsInfo.goodsPicture;
                info.goodsBrand = goodsInfo.goodsBrand;
                info.goodsSpecifications = goodsInfo.goodsSpecifications;
                info.goodsManufacturer = goodsInfo.goodsManufacturer;
                info.goodsExpiryDate = goodsInfo.goodsExpiryDate;
                info.goodsClass = goodsInfo.goodsClass;
                info.goodsDivision = goodsInfo.goodsDivision;
                // Unit and common-product flag are stored as strings through ToString.
                info.goodsUnit = goodsInfo.goodsUnit.ToString();
                info.goodsDivision = goodsInfo.goodsDivision;
                info.goodsSellPrice = goodsInfo.goodsSellPrice;
                info.goodsVipSelPrice = goodsInfo.goodsVipSelPrice;
                info.goodsBid = goodsInfo.goodsBid;
                // The date conversions can throw before anything is added, and this method does
                // not wrap such errors.
                info.bidDate = Convert.ToDateTime(goodsInfo.bidDate);
                info.goodsReferencePrice = goodsInfo.goodsReferencePrice;
                info.goodsQuantity = goodsInfo.goodsQuantity;
                info.goodsWarningQuantity = goodsInfo.goodsWarningQuantity;
                info.commonProductFlg = goodsInfo.commonProductFlg.ToString();
                // A flag of "0" marks the row live, matching the filter the class and division
                // lookups use.
                info.delFlg = "0";
                info.priceEtcUpdateDatetime = Convert.ToDateTime(goodsInfo.priceEtcUpdateDatetime);
                info.insertDatetime = GetUpdateNowTime();
                // Insert and update times start equal, so a row never changed since insert can be
                // told apart.
                info.updateDatetime = info.insertDatetime;

                db.tbl_GoodsInfo.Add(info);

                // Validation errors here propagate as a plain DbEntityValidationException, unlike
                // in UpdateGoodsInfo.
                result = db.SaveChanges();
            }
            return result;

        }

        /// <summary>
        ///商品表更新
        /// </summary>
        /// <param name="goodsInfo"></param>
        public static int UpdateGoodsInfo(GoodsInfo goodsInfo)
        {
            // -1 is returned when no row with this goodsId exists; nothing is inserted in that
            // case.
            int result = -1;
            try
            {
                using (var db = new likedbEntities())
                {
                    // There is no delete-flag filter, so a row flagged as deleted is still
                    // updated.
                    var infoList = db.tbl_GoodsInfo.Where(c => c.goodsId == goodsInfo.goodsId);
                    if (infoList.Any())
                    {
                        var info = infoList.First();
                        // Only barcode, prices, bid, name, unit, PLU code, warning quantity and
                        // the price timestamp are copied; shop, stock quantity and the other names
                        // keep their stored values.
                        info.goodsBarCode = goodsInfo.goodsBarCode;
                        info.goodsSellPrice = goodsInfo.goodsSellPrice;
                        info.goodsVipSelPrice = goodsInfo.goodsVipSelPrice;
                        info.goodsBid = goodsInfo.goodsBid;
                        info.goodsName = goodsInfo.goodsName;
                        info.goodsUnit = goodsInfo.goodsUnit.ToString();
                        info.pluCode = goodsInfo.pluCode;
                        info.goodsWarningQuantity = goodsInfo.goodsWarningQuantity;
                        info.priceEtcUpdateDatetime = Convert.ToDateTime(goodsInfo.priceEtcUpdateDatetime);
                        // insertDatetime is left as it was, so only the update time moves.
                        info.updateDatetime = GetUpdateNowTime();

                        result = db.SaveChanges();
                    }

                }
            }
            catch (DbEntityValidationException e)
            {
                // Only validation failures are wrapped into the formatted exception; every other
                // exception propagates unchanged.
                var newException = new FormattedDbEntityValidationException(e);
                throw newException;
            }
            return result;
        }
    }

}
