/*
 * Writes shop data downloaded from a server into the local SQLite file likedb.db, and edits single
 * order rows in the same store. The BulkInsert overloads each open their own connection and run
 * one parameterized INSERT OR REPLACE per item inside a single transaction. The two SaveShopInfo
 * overloads pass each non-null list of a download response to the matching BulkInsert overload,
 * then record sync markers through Utils. BulkDelGoodsInfo purges three goods tables, and
 * UpdateOrderInfo, RefundOrderInfo and RefundOrderInfoDetail change order rows through the
 * likedbEntities context and report what SaveChanges returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System;
using System.Diagnostics;
using CaldeLix.bean;
using CaldeLix.bean.db;
using CaldeLix.bean.response;
using CaldeLix.utils;
using System.Data.SQLite;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {
        /// <summary>
        /// The bulk insert.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int BulkInsert(IEnumerable<tbl_VirtualGoodsInfo> itemList)
        {
            // Holds the value ExecuteNonQuery returns for each item, so the method can report
            // their total after the loop.
            List<int> count = new List<int>();
            // INSERT OR REPLACE makes the call an upsert: when an incoming row clashes with an
            // existing key, SQLite deletes the old row and inserts the new one, so repeating a
            // download does not fail on duplicates.
            string sqlStr =
                @"INSERT OR REPLACE INTO tbl_VirtualGoodsInfo (shopId, virtualGoodsId, virtualGoodsName, virtualGoodsBid, virtualGoodsSellPrice, insertDatetime, updateDatetime, delFlg, virtualGoodsVipSelPrice) 
                                   VALUES (@shopId, @virtualGoodsId, @virtualGoodsName, @virtualGoodsBid, @virtualGoodsSellPrice, @insertDatetime, @updateDatetime, @delFlg, @virtualGoodsVipSelPrice);";

            // The relative data source is resolved against the process working directory, so every
            // overload here reaches the same file only while that directory stays the same.
            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();

                
                // One transaction around the whole loop keeps SQLite from committing after every
                // row, and the rows become visible together at Commit.
                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlStr;

                        // The enumerable is walked only once. An empty list still opens the
                        // connection and commits an empty transaction, and the method returns 0.
                        foreach (tbl_VirtualGoodsInfo item in itemList)
                        {
                            
                                // In this overload the entity supplies its own insertDatetime and
                                // updateDatetime, so timestamps from the server are stored
                                // unchanged.
                                cmd.Parameters.AddWithValue("@shopId", item.shopId);
                                cmd.Parameters.AddWithValue("@virtualGoodsId", item.virtualGoodsId);
                                cmd.Parameters.AddWithValue("@virtualGoodsName", item.virtualGoodsName);
                                cmd.Parameters.AddWithValue("@virtualGoodsBid", item.virtualGoodsBid);
                                cmd.Parameters.AddWithValue("@virtualGoodsSellPrice", item.virtualGoodsSellPrice);
                                cmd.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                                cmd.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                                cmd.Parameters.AddWithValue("@delFlg", item.delFlg);
                                cmd.Parameters.AddWithValue("@virtualGoodsVipSelPrice", item.virtualGoodsVipSelPrice);
                                

                                // Each statement runs as soon as its values are bound. An
                                // exception here leaves the using blocks before Commit, so
                                // disposing the transaction rolls back every row of this call.
                                count.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    
                    // Commit runs only after the command is disposed and every item has been
                    // written.
                    trans.Commit();
                }
                
            }
            // Adds up the per-row results. Callers in this file ignore the value.
            return count.Sum();
        }

        /// <summary>
        /// The bulk insert.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int BulkInsert(IEnumerable<VirtualGoodsInfo> itemList)
        {
            // Uses the same SQL and flow as the tbl_VirtualGoodsInfo overload. The only difference
            // is that both timestamps are taken from the local clock instead of from the item.
            List<int> count = new List<int>();
            string sqlStr =
                @"INSERT OR REPLACE INTO tbl_VirtualGoodsInfo (shopId, virtualGoodsId, virtualGoodsName, virtualGoodsBid, virtualGoodsSellPrice, insertDatetime, updateDatetime, delFlg, virtualGoodsVipSelPrice) 
                                   VALUES (@shopId, @virtualGoodsId, @virtualGoodsName, @virtualGoodsBid, @virtualGoodsSellPrice, @insertDatetime, @updateDatetime, @delFlg, @virtualGoodsVipSelPrice);";

            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();


                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlStr;

                        foreach (VirtualGoodsInfo item in itemList)
                        {

                            cmd.Parameters.AddWithValue("@shopId", item.shopId);
                            cmd.Parameters.AddWithValue("@virtualGoodsId", item.virtualGoodsId);
                            cmd.Parameters.AddWithValue("@virtualGoodsName", item.virtualGoodsName);
                            cmd.Parameters.AddWithValue("@virtualGoodsBid", item.virtualGoodsBid);
                            cmd.Parameters.AddWithValue("@virtualGoodsSellPrice", item.virtualGoodsSellPrice);
                            // Each DateTime.Now call is separate, so insertDatetime and
                            // updateDatetime can differ by a few ticks. A replaced row also gets a
                            // fresh insertDatetime, because REPLACE writes a whole new row.
                            cmd.Parameters.AddWithValue("@insertDatetime", System.DateTime.Now);
                            cmd.Parameters.AddWithValue("@updateDatetime", System.DateTime.Now);
                            cmd.Parameters.AddWithValue("@delFlg", item.delFlg);
                            cmd.Parameters.AddWithValue("@virtualGoodsVipSelPrice", item.virtualGoodsVipSelPrice);


                            count.Add(cmd.ExecuteNonQuery());
                        }
                    }

                    trans.Commit();
                }

            }
            return count.Sum();
        }



        /// <summary>
        /// The bulk insert.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int BulkInsert(IEnumerable<tbl_MultiCodeAssociationInfo> itemList)
        {
            // Upserts into tbl_MultiCodeAssociationInfo, using the item's own timestamps and the
            // same single-transaction, roll-back-on-exception pattern as the goods overloads.
            List<int> count = new List<int>();
            string sqlStr =
                @"INSERT OR REPLACE INTO tbl_MultiCodeAssociationInfo (shopId, virtualGoodsId, goodsId, goodsName, goodsBarCode, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @virtualGoodsId, @goodsId, @goodsName, @goodsBarCode, @insertDatetime, @updateDatetime, @delFlg);";

            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();


                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlStr;

                        foreach (tbl_MultiCodeAssociationInfo item in itemList)
                        {

                            cmd.Parameters.AddWithValue("@shopId", item.shopId);
                            cmd.Parameters.AddWithValue("@virtualGoodsId", item.virtualGoodsId);
                            cmd.Parameters.AddWithValue("@goodsId", item.goodsId);
                            cmd.Parameters.AddWithValue("@goodsName", item.goodsName);
                            cmd.Parameters.AddWithValue("@goodsBarCode", item.goodsBarCode);
                            // Timestamps are copied from the entity, as in the other tbl_
                            // overloads.
                            cmd.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                            cmd.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                            cmd.Parameters.AddWithValue("@delFlg", item.delFlg);


                            count.Add(cmd.ExecuteNonQuery());
                        }
                    }

                    trans.Commit();
                }

            }
            return count.Sum();
        }
        /// <summary>
        /// The bulk insert.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int BulkInsert(IEnumerable<MultiCodeAssociationInfo> itemList)
        {
            // This counterpart of the tbl_MultiCodeAssociationInfo overload writes to the same
            // table with the same columns, but takes both timestamps from the local clock.
            List<int> count = new List<int>();
            string sqlStr =
                @"INSERT OR REPLACE INTO tbl_MultiCodeAssociationInfo (shopId, virtualGoodsId, goodsId, goodsName, goodsBarCode, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @virtualGoodsId, @goodsId, @goodsName, @goodsBarCode, @insertDatetime, @updateDatetime, @delFlg);";

            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();


                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlStr;

                        foreach (MultiCodeAssociationInfo item in itemList)
                        {

                            cmd.Parameters.AddWithValue("@shopId", item.shopId);
                            cmd.Parameters.AddWithValue("@virtualGoodsId", item.virtualGoodsId);
                            cmd.Parameters.AddWithValue("@goodsId", item.goodsId);
                            cmd.Parameters.AddWithValue("@goodsName", item.goodsName);
                            cmd.Parameters.AddWithValue("@goodsBarCode", item.goodsBarCode);
                            cmd.Parameters.AddWithValue("@insertDatetime", System.DateTime.Now);
                            cmd.Parameters.AddWithValue("@updateDatetime", System.DateTime.Now);
                            cmd.Parameters.AddWithValue("@delFlg", item.delFlg);


                            count.Add(cmd.ExecuteNonQuery());
                        }
                    }

                    trans.Commit();
                }

            }
            return count.Sum();
        }


        /// <summary>
        /// The bulk insert.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int BulkInsert(IEnumerable<tbl_VipInfo> itemList)
        {
            // Upserts into tbl_VipInfo. Like the other tbl_ overloads, it keeps the timestamps
            // carried by each item.
            List<int> count = new List<int>();
            string sqlStr =
                @"INSERT OR REPLACE INTO tbl_VipInfo (shopId, vipId, vipName, phoneNumber, insertDatetime, updateDatetime, delFlg) 
                                              VALUES (@shopId, @vipId, @vipName, @phoneNumber, @insertDatetime, @updateDatetime, @delFlg);";

            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();


                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlStr;

                        foreach (tbl_VipInfo item in itemList)
                        {

                            cmd.Parameters.AddWithValue("@shopId", item.shopId);
                            cmd.Parameters.AddWithValue("@vipId", item.vipId);
                            cmd.Parameters.AddWithValue("@vipName", item.vipName);
                            cmd.Parameters.AddWithValue("@phoneNumber", item.phoneNumber);
                            cmd.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                            cmd.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                            cmd.Parameters.AddWithValue("@delFlg", item.delFlg);


                            count.Add(cmd.ExecuteNonQuery());
                        }
                    }

                    trans.Commit();
                }

            }
            return count.Sum();
        }

        /// <summary>
        /// The bulk insert.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private static int BulkInsert(IEnumerable<VipInfo> itemList)
        {
            // Writes to tbl_VipInfo the same way as the overload above, but stamps insertDatetime
            // and updateDatetime with the current local time.
            List<int> count = new List<int>();
            string sqlStr =
                @"INSERT OR REPLACE INTO tbl_VipInfo (shopId, vipId, vipName, phoneNumber, insertDatetime, updateDatetime, delFlg) 
                                              VALUES (@shopId, @vipId, @vipName, @phoneNumber, @insertDatetime, @updateDatetime, @delFlg);";

            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();


                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlStr;

                        foreach (VipInfo item in itemList)
                        {

                            cmd.Parameters.AddWithValue("@shopId", item.shopId);
                            cmd.Parameters.AddWithValue("@vipId", item.vipId);
                            cmd.Parameters.AddWithValue("@vipName", item.vipName);
                            cmd.Parameters.AddWithValue("@phoneNumber", item.phoneNumber);
                            cmd.Parameters.AddWithValue("@insertDatetime", System.DateTime.Now);
                            cmd.Parameters.AddWithValue("@updateDatetime", System.DateTime.Now);
                            cmd.Parameters.AddWithValue("@delFlg", item.delFlg);


                            count.Add(cmd.ExecuteNonQuery());
                        }
                    }

                    trans.Commit();
                }

            }
            return count.Sum();
        }

        /// <summary>
        /// Removes rows that are flagged as deleted or that belong to any other shop, in three
        /// tables one after another. Each table gets its own connection and no transaction, so if a
        /// later delete throws, the earlier deletes stay done.
        /// </summary>
        public static void BulkDelGoodsInfo(string shopId)
        {
            using (var conn1 = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn1.Open();
                // A row goes if delFlg is '1' or its shopId differs from the argument. A row whose
                // shopId is NULL fails the <> test, because the comparison yields NULL, so it
                // survives unless it is flagged.
                string sql = "delete from tbl_GoodsInfo where delFlg = '1' or shopId <> @shopId;";

                var cmd1 = new SQLiteCommand(conn1);
                cmd1.CommandText = sql;
                // A null shopId is bound as "", so every row with a non-empty shopId counts as
                // foreign and is deleted. For example, passing null removes a row whose shopId is
                // "S01".
                cmd1.Parameters.AddWithValue("@shopId", shopId ?? "");
                cmd1.ExecuteNonQuery();
                conn1.Close();
            }
            // Same purge for the association rows that link virtual goods to real goods.
            using (var conn1 = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn1.Open();
                string sql = "delete from tbl_MultiCodeAssociationInfo where delFlg = '1' or shopId <> @shopId;";

                var cmd1 = new SQLiteCommand(conn1);
                cmd1.CommandText = sql;
                cmd1.Parameters.AddWithValue("@shopId", shopId ?? "");
                cmd1.ExecuteNonQuery();
                conn1.Close();
            }
            // Same purge for the virtual goods table.
            using (var conn1 = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn1.Open();
                string sql = "delete from tbl_VirtualGoodsInfo where delFlg = '1' or shopId <> @shopId;";

                var cmd1 = new SQLiteCommand(conn1);
                cmd1.CommandText = sql;
                cmd1.Parameters.AddWithValue("@shopId", shopId ?? "");
                cmd1.ExecuteNonQuery();
                conn1.Close();
            }

        }

        /// <summary>
        /// Returns -1 for a null response, otherwise 0 once every present list has been written.
        /// The row counts from BulkInsert are discarded, and an exception from any insert
        /// propagates after the earlier tables have already committed.
        /// </summary>
        public static int SaveShopInfo(DownloadShopInfoRes shopInfo, bool initFlg)
        {
            var ret = -1;
            if (shopInfo == null)
            {
                return ret;
            }
            using (new likedbEntities())
            {
                Stopwatch stopWatch = Stopwatch.StartNew();

                if (shopInfo.classInfoList != null)
                {
                    // Each block writes one list only when the server sent it. A null list leaves
                    // that table as it was, and none of these calls delete rows.
                    BulkInsert(shopInfo.classInfoList);
                }
                if (shopInfo.divisionInfoList != null)
                {
                    BulkInsert(shopInfo.divisionInfoList);
                }
                if (shopInfo.orderStatusInfoList != null)
                {
                    BulkInsert(shopInfo.orderStatusInfoList);
                }
                if (shopInfo.personInfoList != null)
                {
                    BulkInsert(shopInfo.personInfoList);
                }
                if (shopInfo.userInfoList != null)
                {
                    BulkInsert(shopInfo.userInfoList);
                }
                if (shopInfo.roleInfoList != null)
                {
                    BulkInsert(shopInfo.roleInfoList);
                }
                if (shopInfo.orderInfoList != null)
                {
                    // Orders are written before their detail rows. Each BulkInsert commits on its
                    // own, so the order of these calls decides which tables are already saved if a
                    // later one throws.
                    BulkInsert(shopInfo.orderInfoList);
                }
                if (shopInfo.orderDetailInfoList != null)
                {
                    BulkInsert(shopInfo.orderDetailInfoList);
                }

                // BulkInsert takes a sequence, so the single shop record is wrapped in a
                // one-element list.
                var ShopInfoLst = new List<tbl_ShopInfo>();
                if (shopInfo.shopInfo != null)
                {
                    ShopInfoLst.Add(shopInfo.shopInfo);
                    BulkInsert(ShopInfoLst);
                }
                if (shopInfo.permissionInfoList != null)
                {
                    BulkInsert(shopInfo.permissionInfoList);
                }

                // Virtual goods, multi-code associations and VIP records are written last, using
                // the tbl_ overloads' item timestamps when the response holds tbl_ entities.
                if (shopInfo.virGoodslst != null)
                {
                    BulkInsert(shopInfo.virGoodslst);
                }

                if (shopInfo.mluCdinflst != null)
                {
                    BulkInsert(shopInfo.mluCdinflst);
                }

                if (shopInfo.vipInflst != null)
                {
                    BulkInsert(shopInfo.vipInflst);
                }



                stopWatch.Stop();

                // The download sync marker is stored only after every insert above has succeeded,
                // so a failed save leaves the previous marker in place.
                Utils.SetLocalVal("LAST_DOWNLOAD_SYN_TIME", shopInfo.downloadSycTime.ToString());

                // The upload marker is seeded with the current time, converted by
                // Utils.ConvertDateTimeToInt, only when none is stored yet. An existing value is
                // never overwritten here.
                if (string.IsNullOrEmpty(Utils.GetLocalVal("LAST_UPLOAD_SYN_TIME")))
                {
                    Utils.SetLocalVal("LAST_UPLOAD_SYN_TIME", Utils.ConvertDateTimeToInt(DateTime.Now).ToString());
                }
            }
            // Reached only when no insert threw. Callers can tell a null input (-1) apart from a
            // completed save (0).
            ret = 0;
            return ret;
        }


        /// <summary>
        /// Follows the same flow and return codes as the overload above, for the extended response
        /// type. It has no stopwatch and no flag parameter.
        /// </summary>
        public static int SaveShopInfo(DownloadShopInfoResEx shopInfo)
        {
            var ret = -1;
            if (shopInfo == null)
            {
                return ret;
            }
            using (new likedbEntities())
            {
                if (shopInfo.classInfoList != null)
                {
                    BulkInsert(shopInfo.classInfoList);
                }
                if (shopInfo.divisionInfoList != null)
                {
                    BulkInsert(shopInfo.divisionInfoList);
                }
                if (shopInfo.orderStatusInfoList != null)
                {
                    BulkInsert(shopInfo.orderStatusInfoList);
                }
                if (shopInfo.personInfoList != null)
                {
                    BulkInsert(shopInfo.personInfoList);
                }
                if (shopInfo.userInfoList != null)
                {
                    BulkInsert(shopInfo.userInfoList);
                }
                if (shopInfo.roleInfoList != null)
                {
                    BulkInsert(shopInfo.roleInfoList);
                }
                if (shopInfo.orderInfoList != null)
                {
                    BulkInsert(shopInfo.orderInfoList);
                }
                if (shopInfo.orderDetailInfoList != null)
                {
                    BulkInsert(shopInfo.orderDetailInfoList);
                }

                // Here the shop record is a ShopInfo rather than a tbl_ShopInfo, so the ShopInfo
                // overload of BulkInsert is chosen.
                var ShopInfoLst = new List<ShopInfo>();
                if (shopInfo.shopInfo != null)
                {
                    ShopInfoLst.Add(shopInfo.shopInfo);
                    BulkInsert(ShopInfoLst);
                }
                if (shopInfo.permissionInfoList != null)
                {
                    BulkInsert(shopInfo.permissionInfoList);
                }

                if (shopInfo.virGoodslst != null)
                {
                    BulkInsert(shopInfo.virGoodslst);
                }

                if (shopInfo.mluCdinflst != null)
                {
                    BulkInsert(shopInfo.mluCdinflst);
                }

                if (shopInfo.vipInflst != null)
                {
                    BulkInsert(shopInfo.vipInflst);
                }
                
                // As in the other overload, the sync markers are written only after every list has
                // been stored without an exception.
                Utils.SetLocalVal("LAST_DOWNLOAD_SYN_TIME", shopInfo.downloadSycTime.ToString());

                if (string.IsNullOrEmpty(Utils.GetLocalVal("LAST_UPLOAD_SYN_TIME")))
                {
                    Utils.SetLocalVal("LAST_UPLOAD_SYN_TIME", Utils.ConvertDateTimeToInt(DateTime.Now).ToString());
                }
            }
            ret = 0;
            return ret;
        }

        /// <summary>
        /// Saves one order by orderId. An existing row gets selected fields from the argument,
        /// while a missing row is created with defaults. Returns the count from SaveChanges, or -1
        /// if saving threw.
        /// </summary>
        public static int UpdateOrderInfo(tbl_OrderInfo orderInfo)
        {
            var result = -1;
            using (var db = new likedbEntities())
            {
                // The query is built once but runs twice, once for Any and once for First. Only
                // the first match is edited.
                IQueryable<tbl_OrderInfo> orderInfoList = from c in db.tbl_OrderInfo where c.orderId == orderInfo.orderId select c;
                if (orderInfoList.Any())
                {
                    // Only the fields assigned below are copied. paymentMode, orderPic,
                    // printNumber, preferentialPrice, oddChange, cashReceipt and delFlg keep their
                    // stored values.
                    var chgItem = orderInfoList.First();
                    chgItem.orderStatus = orderInfo.orderStatus;
                    chgItem.saleAmount = orderInfo.saleAmount;
                    chgItem.orderPicName = orderInfo.orderPicName;
                    chgItem.clerkId = orderInfo.clerkId;
                    chgItem.refundAmount = orderInfo.refundAmount;
                    chgItem.refundTime = orderInfo.refundTime;
                    chgItem.hungUpTime = orderInfo.hungUpTime;
                    chgItem.discountedTotalPrice = orderInfo.discountedTotalPrice;
                    chgItem.updateDatetime = GetUpdateNowTime();
                    chgItem.fetchTime = orderInfo.fetchTime;
                    // Setting isModified to "1" and restamping updateDatetime marks the row as
                    // changed locally.
                    chgItem.isModified = "1";
                    chgItem.vipId = orderInfo.vipId;


                }
                else
                {
                    // These defaults are written onto the caller's own object, so after the call
                    // the caller sees the new timestamps, status "05", zero amounts and empty
                    // picture fields.
                    orderInfo.insertDatetime = GetUpdateNowTime();
                    orderInfo.updateDatetime = orderInfo.insertDatetime;
                    orderInfo.orderTime = orderInfo.insertDatetime;
                    orderInfo.delFlg = "0";
                    // A new order always starts in status "05" with zero sale and refund amounts,
                    // whatever the caller passed in.
                    orderInfo.orderStatus = "05";
                    orderInfo.saleAmount = 0;
                    orderInfo.refundAmount = 0;
                    orderInfo.paymentMode = "01";
                    orderInfo.orderPicName = "";
                    orderInfo.orderPic = "";
                    orderInfo.printNumber = 0;

                    // The new row is a fresh entity filled field by field, so the caller's object
                    // is not attached to the context.
                    var newOrderData = new tbl_OrderInfo();
                    newOrderData.orderId = orderInfo.orderId;
                    newOrderData.shopId = orderInfo.shopId;
                    newOrderData.saleAmount = orderInfo.saleAmount;
                    newOrderData.refundAmount = orderInfo.refundAmount;
                    newOrderData.orderStatus = orderInfo.orderStatus;
                    newOrderData.paymentMode = orderInfo.paymentMode;
                    newOrderData.clerkId = orderInfo.clerkId;
                    newOrderData.orderPic = orderInfo.orderPic;
                    newOrderData.orderPicName = orderInfo.orderPicName;
                    newOrderData.orderTime = orderInfo.orderTime;
                    newOrderData.hungUpTime = orderInfo.hungUpTime;
                    newOrderData.fetchTime = orderInfo.fetchTime;
                    newOrderData.refundTime = orderInfo.refundTime;
                    newOrderData.distroyTime = orderInfo.distroyTime;
                    newOrderData.printNumber = orderInfo.printNumber;
                    newOrderData.insertDatetime = orderInfo.insertDatetime;
                    newOrderData.updateDatetime = orderInfo.updateDatetime;
                    newOrderData.delFlg = orderInfo.delFlg;
                    // The price and change fields start at 0 for every new row, and the caller's
                    // discountedTotalPrice is not used on this path.
                    newOrderData.discountedTotalPrice = 0;
                    newOrderData.preferentialPrice = 0;
                    newOrderData.oddChange = 0;
                    newOrderData.cashReceipt = 0;
                    newOrderData.isModified = "1";
                    newOrderData.vipId = orderInfo.vipId;

                    db.tbl_OrderInfo.Add(newOrderData);
                }

                // Any failure while saving is shown in a message box instead of being thrown, so
                // the method returns -1 and nothing is written.
                try
                {
                    result = db.SaveChanges();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("error SaveChanges " + ex.Message);

                }

            }
            return result;
        }

        /// <summary>
        /// Marks an order as refunded with the given amount. Returns -1 without saving when no
        /// order has that id. Unlike UpdateOrderInfo, an error from SaveChanges is not caught.
        /// </summary>
        public static int RefundOrderInfo(string orderId, double refundAmount)
        {
            var result = -1;
            using (var db = new likedbEntities())
            {
                IQueryable<tbl_OrderInfo> orderInfoList = from c in db.tbl_OrderInfo where c.orderId == orderId select c;
                if (orderInfoList.Any())
                {
                    var chgItem = orderInfoList.First();
                    // The amount replaces any previous refundAmount rather than adding to it. For
                    // example, two refunds of 5.0 leave 5.0 stored, not 10.0.
                    chgItem.orderStatus = ORDER_STATUS_REFUND;
                    chgItem.refundAmount = refundAmount;
                    chgItem.refundTime = GetUpdateNowTime();
                    // refundTime is cast to DateTime, so updateDatetime gets exactly the same
                    // timestamp as the refund.
                    chgItem.updateDatetime = (DateTime) chgItem.refundTime;

                    result = db.SaveChanges();
                }

            }
            return result;
        }
        /// <summary>
        /// Marks one order detail line as refunded.
        /// </summary>
        public static int RefundOrderInfoDetail(string orderDetailId, double refundAmount)
        {
            var result = -1;
            using (var db = new likedbEntities())
            {
                IQueryable<tbl_OrderDetailInfo> orderInfoList = from c in db.tbl_OrderDetailInfo where c.orderDetailId == orderDetailId select c;
                if (orderInfoList.Any())
                {
                    var chgItem = orderInfoList.First();
                    // The refundAmount argument is stored in backQuantity, and the detail's
                    // updateDatetime and orderStatus are refreshed.
                    chgItem.backQuantity = refundAmount;
                    chgItem.updateDatetime = GetUpdateNowTime();
                    chgItem.orderStatus = ORDER_STATUS_REFUND;
                }

                // SaveChanges runs even when no detail matched. In that case it returns 0 rather
                // than -1, which differs from RefundOrderInfo.
                result = db.SaveChanges();
            }
            return result;
        }
    }
}
