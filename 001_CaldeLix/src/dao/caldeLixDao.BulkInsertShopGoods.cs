/*
 * Writes shop and goods records into the local SQLite file likedb.db in batches, with one
 * BulkInsert overload for each source type. Each overload opens its own connection and starts one
 * transaction. It then runs a single INSERT OR REPLACE command once per item, binding that item's
 * fields, and commits once after the loop, so a batch is written as a unit. The tbl_ types are
 * bound as they are stored, while ShopInfo and GoodsInfo have their timestamps set or converted on
 * the way in. Two goods overloads take startIndex and size so a caller can write a long list in
 * slices, each in its own transaction, and every overload returns the summed affected-row counts.
 */
using CaldeLix.bean.db;
using CaldeLix.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {
        //LikeShop shopInfo
        private static int BulkInsert(IEnumerable<tbl_ShopInfo> itemList)
        {
            // Collects one affected-row count per executed statement; the method returns their
            // sum, so an empty itemList yields 0.
            List<int> effectedRowList = new List<int>();

            // INSERT OR REPLACE makes this an upsert: when the new row clashes with an existing
            // one on a unique or primary key of tbl_ShopInfo, SQLite deletes the old row and
            // inserts this one, so every listed column, insertDatetime included, takes the
            // incoming value. The column names and @ names here must stay in step with the
            // AddWithValue calls in the loop.
            string query = @"INSERT OR REPLACE INTO tbl_ShopInfo (shopId, shopName, shopDescription, addrPR, addrCity, addrDistCY, address, phone, businessLicence, businessLicencePicture, alipayAccount, vcharAccount, alipayQrCode, vcharQrCode, wechatCtctPsnl, wechatCtctPsnlQrCodePic, busStartTime, busEndTime, shopArea, frontPic, envPic, shopPicture1, shopPicture2, shopPicture3, shopQrCode, receiptPrintFlg, cashMode, uploadSynTimeInterval, downloadSynTimeInterval, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @shopName, @shopDescription, @addrPR, @addrCity, @addrDistCY, @address, @phone, @businessLicence, @businessLicencePicture, @alipayAccount, @vcharAccount, @alipayQrCode, @vcharQrCode, @wechatCtctPsnl, @wechatCtctPsnlQrCodePic, @busStartTime, @busEndTime, @shopArea, @frontPic, @envPic, @shopPicture1, @shopPicture2, @shopPicture3, @shopQrCode, @receiptPrintFlg, @cashMode, @uploadSynTimeInterval, @downloadSynTimeInterval, @insertDatetime, @updateDatetime, @delFlg);";

            // The data source is a relative path, so SQLite resolves the file against the
            // process's current working directory; every overload in this class uses the same
            // string and opens and disposes its own connection per call.
            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();

                // One transaction wraps every statement of the call. Commit is reached only after
                // the loop ends; if any ExecuteNonQuery throws, the using block disposes the
                // transaction without a commit and the rows written so far in this call are rolled
                // back.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    using (SQLiteCommand command = conn.CreateCommand())
                    {
                        // The command text is set once and the same command object is executed for
                        // each item; only the bound values change from pass to pass.
                        command.CommandText = query;

                        // itemList is enumerated once, in its own order; if two items share a key,
                        // the later one replaces the earlier inside the same transaction, so the
                        // last one wins.
                        foreach (tbl_ShopInfo item in itemList)
                        {
                            // Each tbl_ShopInfo property is bound as it is, including the stored
                            // insertDatetime and updateDatetime; the ShopInfo overload below
                            // stamps the current time instead.
                            command.Parameters.AddWithValue("@shopId", item.shopId);
                            command.Parameters.AddWithValue("@shopName", item.shopName);
                            command.Parameters.AddWithValue("@shopDescription", item.shopDescription);
                            command.Parameters.AddWithValue("@addrPR", item.addrPR);
                            command.Parameters.AddWithValue("@addrCity", item.addrCity);
                            command.Parameters.AddWithValue("@addrDistCY", item.addrDistCY);
                            command.Parameters.AddWithValue("@address", item.address);
                            command.Parameters.AddWithValue("@phone", item.phone);
                            command.Parameters.AddWithValue("@businessLicence", item.businessLicence);
                            command.Parameters.AddWithValue("@businessLicencePicture", item.businessLicencePicture);
                            command.Parameters.AddWithValue("@alipayAccount", item.alipayAccount);
                            command.Parameters.AddWithValue("@vcharAccount", item.vcharAccount);
                            command.Parameters.AddWithValue("@alipayQrCode", item.alipayQrCode);
                            command.Parameters.AddWithValue("@vcharQrCode", item.vcharQrCode);
                            command.Parameters.AddWithValue("@wechatCtctPsnl", item.wechatCtctPsnl);
                            command.Parameters.AddWithValue("@wechatCtctPsnlQrCodePic", item.wechatCtctPsnlQrCodePic);
                            command.Parameters.AddWithValue("@busStartTime", item.busStartTime);
                            command.Parameters.AddWithValue("@busEndTime", item.busEndTime);
                            command.Parameters.AddWithValue("@shopArea", item.shopArea);
                            command.Parameters.AddWithValue("@frontPic", item.frontPic);
                            command.Parameters.AddWithValue("@envPic", item.envPic);
                            command.Parameters.AddWithValue("@shopPicture1", item.shopPicture1);
                            command.Parameters.AddWithValue("@shopPicture2", item.shopPicture2);
                            command.Parameters.AddWithValue("@shopPicture3", item.shopPicture3);
                            command.Parameters.AddWithValue("@shopQrCode", item.shopQrCode);
                            command.Parameters.AddWithValue("@receiptPrintFlg", item.receiptPrintFlg);
                            command.Parameters.AddWithValue("@cashMode", item.cashMode);
                            command.Parameters.AddWithValue("@uploadSynTimeInterval", item.uploadSynTimeInterval);
                            command.Parameters.AddWithValue("@downloadSynTimeInterval", item.downloadSynTimeInterval);
                            command.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                            command.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                            command.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                            command.Parameters.AddWithValue("@delFlg", item.delFlg);
                            // ExecuteNonQuery runs the statement for this item and returns the row
                            // count SQLite reports as changed; for three items that each write one
                            // row the list holds 1, 1, 1.
                            effectedRowList.Add(command.ExecuteNonQuery());
                        }
                    }
                    // Reached only when every item executed without an exception; with an empty
                    // itemList an empty transaction is committed.
                    transaction.Commit();
                }
            }
            // Adds up the per-item counts, e.g. 1 + 1 + 1 = 3 for three items.
            return effectedRowList.Sum();
        }

        /// <summary>
        /// Overload for ShopInfo items: same table, column list and transaction pattern as the
        /// tbl_ShopInfo version, except that insertDatetime and updateDatetime are not read from
        /// the item but taken from the clock at binding time.
        /// </summary>
        private static int BulkInsert(IEnumerable<ShopInfo> itemList)
        {
            // Same per-statement count list as above; an empty itemList still returns 0.
            List<int> effectedRowList = new List<int>();

            // Same statement text as the tbl_ShopInfo overload, so both source types land in the
            // same rows of tbl_ShopInfo and either one can replace a row the other wrote.
            string query = @"INSERT OR REPLACE INTO tbl_ShopInfo (shopId, shopName, shopDescription, addrPR, addrCity, addrDistCY, address, phone, businessLicence, businessLicencePicture, alipayAccount, vcharAccount, alipayQrCode, vcharQrCode, wechatCtctPsnl, wechatCtctPsnlQrCodePic, busStartTime, busEndTime, shopArea, frontPic, envPic, shopPicture1, shopPicture2, shopPicture3, shopQrCode, receiptPrintFlg, cashMode, uploadSynTimeInterval, downloadSynTimeInterval, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @shopName, @shopDescription, @addrPR, @addrCity, @addrDistCY, @address, @phone, @businessLicence, @businessLicencePicture, @alipayAccount, @vcharAccount, @alipayQrCode, @vcharQrCode, @wechatCtctPsnl, @wechatCtctPsnlQrCodePic, @busStartTime, @busEndTime, @shopArea, @frontPic, @envPic, @shopPicture1, @shopPicture2, @shopPicture3, @shopQrCode, @receiptPrintFlg, @cashMode, @uploadSynTimeInterval, @downloadSynTimeInterval, @insertDatetime, @updateDatetime, @delFlg);";

            // Opens a fresh connection to the same relative likedb.db file used by the other
            // overloads.
            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();

                // As above, an exception in the loop leaves this transaction uncommitted and the
                // whole batch is rolled back.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    using (SQLiteCommand command = conn.CreateCommand())
                    {
                        command.CommandText = query;

                        // Items are written in enumeration order; with repeated keys the last item
                        // in the sequence is the one left in the table.
                        foreach (ShopInfo item in itemList)
                        {
                            // The shop fields map one-to-one onto columns of the same name; only
                            // the two timestamps below differ from the tbl_ShopInfo overload.
                            command.Parameters.AddWithValue("@shopId", item.shopId);
                            command.Parameters.AddWithValue("@shopName", item.shopName);
                            command.Parameters.AddWithValue("@shopDescription", item.shopDescription);
                            command.Parameters.AddWithValue("@addrPR", item.addrPR);
                            command.Parameters.AddWithValue("@addrCity", item.addrCity);
                            command.Parameters.AddWithValue("@addrDistCY", item.addrDistCY);
                            command.Parameters.AddWithValue("@address", item.address);
                            command.Parameters.AddWithValue("@phone", item.phone);
                            command.Parameters.AddWithValue("@businessLicence", item.businessLicence);
                            command.Parameters.AddWithValue("@businessLicencePicture", item.businessLicencePicture);
                            command.Parameters.AddWithValue("@alipayAccount", item.alipayAccount);
                            command.Parameters.AddWithValue("@vcharAccount", item.vcharAccount);
                            command.Parameters.AddWithValue("@alipayQrCode", item.alipayQrCode);
                            command.Parameters.AddWithValue("@vcharQrCode", item.vcharQrCode);
                            command.Parameters.AddWithValue("@wechatCtctPsnl", item.wechatCtctPsnl);
                            command.Parameters.AddWithValue("@wechatCtctPsnlQrCodePic", item.wechatCtctPsnlQrCodePic);
                            command.Parameters.AddWithValue("@busStartTime", item.busStartTime);
                            command.Parameters.AddWithValue("@busEndTime", item.busEndTime);
                            command.Parameters.AddWithValue("@shopArea", item.shopArea);
                            command.Parameters.AddWithValue("@frontPic", item.frontPic);
                            command.Parameters.AddWithValue("@envPic", item.envPic);
                            command.Parameters.AddWithValue("@shopPicture1", item.shopPicture1);
                            command.Parameters.AddWithValue("@shopPicture2", item.shopPicture2);
                            command.Parameters.AddWithValue("@shopPicture3", item.shopPicture3);
                            command.Parameters.AddWithValue("@shopQrCode", item.shopQrCode);
                            command.Parameters.AddWithValue("@receiptPrintFlg", item.receiptPrintFlg);
                            command.Parameters.AddWithValue("@cashMode", item.cashMode);
                            command.Parameters.AddWithValue("@uploadSynTimeInterval", item.uploadSynTimeInterval);
                            command.Parameters.AddWithValue("@downloadSynTimeInterval", item.downloadSynTimeInterval);
                            // Because REPLACE deletes and reinserts the whole row, a shop that
                            // already exists also gets a new insertDatetime, not only a new
                            // updateDatetime. The two DateTime.Now calls are separate, so the two
                            // values can differ by a few ticks, and both are local time.
                            command.Parameters.AddWithValue("@insertDatetime", DateTime.Now);
                            command.Parameters.AddWithValue("@updateDatetime", DateTime.Now);
                            command.Parameters.AddWithValue("@delFlg", item.delFlg);
                            // Records this item's affected-row count for the total returned below.
                            effectedRowList.Add(command.ExecuteNonQuery());
                        }
                    }
                    // Single commit for the whole batch, reached only after every item executed.
                    transaction.Commit();
                }
            }
            // Returns the total of all per-item counts, 0 for an empty sequence.
            return effectedRowList.Sum();
        }

        //GoodSInfo
        public static int BulkInsert(IEnumerable<tbl_GoodsInfo> goodsInfoList, int startIndex, int size)
        {
            // One affected-row count is added per item actually written in the requested slice.
            List<int> effectedRowList = new List<int>();

            // The column list leaves out goodsUnitStr and priceEtcUpdateDatetime, which the
            // GoodsInfo overloads write. Since REPLACE deletes the old row before inserting, a
            // goods row replaced through this overload ends up with those two columns at their
            // column default, not at their previous values.
            string query = @"INSERT OR REPLACE INTO tbl_GoodsInfo (shopId, goodsId, goodsBarCode, pluCode, goodsName, goodsShortName, goodsFullName, goodsFirstPinyin, goodsPicture, goodsBrand, goodsSpecifications, goodsManufacturer, goodsExpiryDate, goodsClass, goodsDivision, goodsUnit, goodsSellPrice, goodsBid, bidDate, goodsReferencePrice, goodsQuantity, commonProductFlg, insertDatetime, updateDatetime, delFlg, goodsWarningQuantity, goodsVipSelPrice) 
                                   VALUES (@shopId, @goodsId, @goodsBarCode, @pluCode, @goodsName, @goodsShortName, @goodsFullName, @goodsFirstPinyin, @goodsPicture, @goodsBrand, @goodsSpecifications, @goodsManufacturer, @goodsExpiryDate, @goodsClass, @goodsDivision, @goodsUnit, @goodsSellPrice, @goodsBid, @bidDate, @goodsReferencePrice, @goodsQuantity, @commonProductFlg, @insertDatetime, @updateDatetime, @delFlg, @goodsWarningQuantity, @goodsVipSelPrice);";

            // Each slice call opens its own connection, so writing a list in several slices opens
            // the database once per slice.
            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();

                // Each slice has its own transaction; a failure inside it rolls back only the rows
                // of this slice.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    using (SQLiteCommand command = conn.CreateCommand())
                    {
                        // The command text is set once per slice and reused for every item in it.
                        command.CommandText = query;

                        // Walks indexes startIndex up to startIndex + size - 1. Example: 250
                        // items, startIndex 200, size 100 gives i = 200..249, and the check below
                        // ends the loop at 250, so 50 rows are written. A size of 0 or less writes
                        // nothing, and if startIndex + size overflows int the bound wraps negative
                        // and the loop does not run.
                        for (int i = startIndex; i < size + startIndex; i++)
                        {
                            // Ends the loop at the end of the sequence, so the last slice can be
                            // shorter than size. Count() is evaluated on every pass and ElementAt
                            // indexes from the start, so goodsInfoList must not change during the
                            // call.
                            if (i >= goodsInfoList.Count())
                                break;
                            // A negative startIndex passes the check above but makes ElementAt
                            // throw ArgumentOutOfRangeException, which leaves the transaction
                            // uncommitted and nothing from this slice written.
                            tbl_GoodsInfo item = goodsInfoList.ElementAt(i);

                            // Each tbl_GoodsInfo property is bound unchanged, stored timestamps
                            // included; no value is converted or filled in.
                            command.Parameters.AddWithValue("@shopId", item.shopId);
                            command.Parameters.AddWithValue("@goodsId", item.goodsId);
                            command.Parameters.AddWithValue("@goodsBarCode", item.goodsBarCode);
                            command.Parameters.AddWithValue("@pluCode", item.pluCode);
                            command.Parameters.AddWithValue("@goodsName", item.goodsName);
                            command.Parameters.AddWithValue("@goodsShortName", item.goodsShortName);
                            command.Parameters.AddWithValue("@goodsFullName", item.goodsFullName);
                            command.Parameters.AddWithValue("@goodsFirstPinyin", item.goodsFirstPinyin);
                            command.Parameters.AddWithValue("@goodsPicture", item.goodsPicture);
                            command.Parameters.AddWithValue("@goodsBrand", item.goodsBrand);
                            command.Parameters.AddWithValue("@goodsSpecifications", item.goodsSpecifications);
                            command.Parameters.AddWithValue("@goodsManufacturer", item.goodsManufacturer);
                            command.Parameters.AddWithValue("@goodsExpiryDate", item.goodsExpiryDate);
                            command.Parameters.AddWithValue("@goodsClass", item.goodsClass);
                            command.Parameters.AddWithValue("@goodsDivision", item.goodsDivision);
                            command.Parameters.AddWithValue("@goodsUnit", item.goodsUnit);
                            command.Parameters.AddWithValue("@goodsSellPrice", item.goodsSellPrice);
                            command.Parameters.AddWithValue("@goodsBid", item.goodsBid);
                            command.Parameters.AddWithValue("@bidDate", item.bidDate);
                            command.Parameters.AddWithValue("@goodsReferencePrice", item.goodsReferencePrice);
                            command.Parameters.AddWithValue("@goodsQuantity", item.goodsQuantity);
                            command.Parameters.AddWithValue("@commonProductFlg", item.commonProductFlg);
                            // The item's own insertDatetime is written even when an existing row
                            // is replaced, so the stored value follows the item, not the first
                            // time the row was created.
                            command.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                            command.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                            command.Parameters.AddWithValue("@delFlg", item.delFlg);
                            command.Parameters.AddWithValue("@goodsWarningQuantity", item.goodsWarningQuantity);
                            command.Parameters.AddWithValue("@goodsVipSelPrice", item.goodsVipSelPrice);
                            // Records this item's affected-row count for the slice total.
                            effectedRowList.Add(command.ExecuteNonQuery());
                        }
                    }
                    // Each slice commits on its own, so when a caller writes a long list as
                    // several calls, slices already committed stay in the table if a later slice
                    // fails.
                    transaction.Commit();
                }
                // Runs after the commit; the using block still disposes the connection afterwards.
                conn.Close();
            }
            // Returns the count for this slice only, e.g. 50 for the 200..249 example above; a
            // caller writing several slices has to add the results itself.
            return  effectedRowList.Sum();
        }

        /// <summary>
        /// Unpaged tbl_GoodsInfo overload: writes the whole sequence in one transaction, with the
        /// same column list and bindings as the paged version above.
        /// </summary>
        public static int BulkInsert(IEnumerable<tbl_GoodsInfo> goodsInfoList)
        {
            // Per-item counts; an empty goodsInfoList returns 0.
            List<int> effectedRowList = new List<int>();

            // Same column list as the paged tbl_GoodsInfo overload, so a replaced row here also
            // loses its goodsUnitStr and priceEtcUpdateDatetime values to the column defaults.
            string query = @"INSERT OR REPLACE INTO tbl_GoodsInfo (shopId, goodsId, goodsBarCode, pluCode, goodsName, goodsShortName, goodsFullName, goodsFirstPinyin, goodsPicture, goodsBrand, goodsSpecifications, goodsManufacturer, goodsExpiryDate, goodsClass, goodsDivision, goodsUnit, goodsSellPrice, goodsBid, bidDate, goodsReferencePrice, goodsQuantity, commonProductFlg, insertDatetime, updateDatetime, delFlg, goodsWarningQuantity, goodsVipSelPrice) 
                                   VALUES (@shopId, @goodsId, @goodsBarCode, @pluCode, @goodsName, @goodsShortName, @goodsFullName, @goodsFirstPinyin, @goodsPicture, @goodsBrand, @goodsSpecifications, @goodsManufacturer, @goodsExpiryDate, @goodsClass, @goodsDivision, @goodsUnit, @goodsSellPrice, @goodsBid, @bidDate, @goodsReferencePrice, @goodsQuantity, @commonProductFlg, @insertDatetime, @updateDatetime, @delFlg, @goodsWarningQuantity, @goodsVipSelPrice);";

            // Opens its own connection to the shared likedb.db file.
            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();

                // The whole sequence is one unit: an exception on any item rolls back every row of
                // the call.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    using (SQLiteCommand command = conn.CreateCommand())
                    {
                        command.CommandText = query;

                        // A single pass in enumeration order; for large inputs, the whole list is
                        // held in one transaction rather than split into slices.
                        foreach (tbl_GoodsInfo item in goodsInfoList)
                        {
                            // Bindings match the paged tbl_GoodsInfo overload exactly; changing a
                            // column here without changing it there makes the two overloads store
                            // different data.
                            command.Parameters.AddWithValue("@shopId", item.shopId);
                            command.Parameters.AddWithValue("@goodsId", item.goodsId);
                            command.Parameters.AddWithValue("@goodsBarCode", item.goodsBarCode);
                            command.Parameters.AddWithValue("@pluCode", item.pluCode);
                            command.Parameters.AddWithValue("@goodsName", item.goodsName);
                            command.Parameters.AddWithValue("@goodsShortName", item.goodsShortName);
                            command.Parameters.AddWithValue("@goodsFullName", item.goodsFullName);
                            command.Parameters.AddWithValue("@goodsFirstPinyin", item.goodsFirstPinyin);
                            command.Parameters.AddWithValue("@goodsPicture", item.goodsPicture);
                            command.Parameters.AddWithValue("@goodsBrand", item.goodsBrand);
                            command.Parameters.AddWithValue("@goodsSpecifications", item.goodsSpecifications);
                            command.Parameters.AddWithValue("@goodsManufacturer", item.goodsManufacturer);
                            command.Parameters.AddWithValue("@goodsExpiryDate", item.goodsExpiryDate);
                            command.Parameters.AddWithValue("@goodsClass", item.goodsClass);
                            command.Parameters.AddWithValue("@goodsDivision", item.goodsDivision);
                            command.Parameters.AddWithValue("@goodsUnit", item.goodsUnit);
                            command.Parameters.AddWithValue("@goodsSellPrice", item.goodsSellPrice);
                            command.Parameters.AddWithValue("@goodsBid", item.goodsBid);
                            command.Parameters.AddWithValue("@bidDate", item.bidDate);
                            command.Parameters.AddWithValue("@goodsReferencePrice", item.goodsReferencePrice);
                            command.Parameters.AddWithValue("@goodsQuantity", item.goodsQuantity);
                            command.Parameters.AddWithValue("@commonProductFlg", item.commonProductFlg);
                            command.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                            command.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                            command.Parameters.AddWithValue("@delFlg", item.delFlg);
                            command.Parameters.AddWithValue("@goodsWarningQuantity", item.goodsWarningQuantity);
                            command.Parameters.AddWithValue("@goodsVipSelPrice", item.goodsVipSelPrice);
                            // Records this item's affected-row count.
                            effectedRowList.Add(command.ExecuteNonQuery());
                        }
                    }
                    // Commit is reached only once every item has executed.
                    transaction.Commit();
                }
            }
            // Total rows reported across the whole sequence.
            return effectedRowList.Sum();
        }

        /// <summary>
        /// Overload for GoodsInfo items, which carry two more columns, goodsUnitStr and
        /// priceEtcUpdateDatetime, and whose date fields go through Utils.JavaToUtc before binding.
        /// </summary>
        public static int BulkInsert(IEnumerable<GoodsInfo> goodsInfoList)
        {
            // Per-item counts; an empty goodsInfoList returns 0 after committing an empty
            // transaction.
            List<int> effectedRowList = new List<int>();

            // This column list is a superset of the tbl_GoodsInfo one; since REPLACE rewrites the
            // whole row, every listed column takes the incoming value, including insertDatetime.
            string query = @"INSERT OR REPLACE INTO tbl_GoodsInfo (shopId, goodsId, goodsBarCode, pluCode, goodsName, goodsShortName, goodsFullName, goodsFirstPinyin, goodsPicture, goodsBrand, goodsSpecifications, goodsManufacturer, goodsExpiryDate, goodsClass, goodsDivision, goodsUnit, goodsUnitStr, goodsSellPrice, goodsBid, bidDate, goodsReferencePrice, goodsQuantity, commonProductFlg, priceEtcUpdateDatetime, insertDatetime, updateDatetime, delFlg, goodsWarningQuantity, goodsVipSelPrice) 
                                   VALUES (@shopId, @goodsId, @goodsBarCode, @pluCode, @goodsName, @goodsShortName, @goodsFullName, @goodsFirstPinyin, @goodsPicture, @goodsBrand, @goodsSpecifications, @goodsManufacturer, @goodsExpiryDate, @goodsClass, @goodsDivision, @goodsUnit, @goodsUnitStr, @goodsSellPrice, @goodsBid, @bidDate, @goodsReferencePrice, @goodsQuantity, @commonProductFlg, @priceEtcUpdateDatetime, @insertDatetime, @updateDatetime, @delFlg, @goodsWarningQuantity, @goodsVipSelPrice);";

            // Opens its own connection to the shared likedb.db file.
            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();

                // All items of the call are committed together or rolled back together.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    using (SQLiteCommand command = conn.CreateCommand())
                    {
                        command.CommandText = query;

                        // Single pass in enumeration order; with repeated keys the last item wins.
                        foreach (GoodsInfo item in goodsInfoList)
                        {
                            command.Parameters.AddWithValue("@shopId", item.shopId);
                            command.Parameters.AddWithValue("@goodsId", item.goodsId);
                            command.Parameters.AddWithValue("@goodsBarCode", item.goodsBarCode);
                            command.Parameters.AddWithValue("@pluCode", item.pluCode);
                            command.Parameters.AddWithValue("@goodsName", item.goodsName);
                            command.Parameters.AddWithValue("@goodsShortName", item.goodsShortName);
                            command.Parameters.AddWithValue("@goodsFullName", item.goodsFullName);
                            // The column goodsFirstPinyin is filled from the property firstPinyin,
                            // whose name on GoodsInfo differs from the column name.
                            command.Parameters.AddWithValue("@goodsFirstPinyin", item.firstPinyin);
                            command.Parameters.AddWithValue("@goodsPicture", item.goodsPicture);
                            command.Parameters.AddWithValue("@goodsBrand", item.goodsBrand);
                            command.Parameters.AddWithValue("@goodsSpecifications", item.goodsSpecifications);
                            command.Parameters.AddWithValue("@goodsManufacturer", item.goodsManufacturer);
                            command.Parameters.AddWithValue("@goodsExpiryDate", item.goodsExpiryDate);
                            command.Parameters.AddWithValue("@goodsClass", item.goodsClass);
                            command.Parameters.AddWithValue("@goodsDivision", item.goodsDivision);
                            command.Parameters.AddWithValue("@goodsUnit", item.goodsUnit);
                            // goodsUnitStr is bound next to goodsUnit; the tbl_GoodsInfo overloads
                            // bind goodsUnit alone.
                            command.Parameters.AddWithValue("@goodsUnitStr", item.goodsUnitStr);
                            command.Parameters.AddWithValue("@goodsSellPrice", item.goodsSellPrice);
                            command.Parameters.AddWithValue("@goodsBid", item.goodsBid);
                            // bidDate, priceEtcUpdateDatetime, insertDatetime and updateDatetime
                            // are passed through Utils.JavaToUtc, and the converted values are
                            // what is stored; goodsExpiryDate is bound without conversion.
                            command.Parameters.AddWithValue("@bidDate", Utils.JavaToUtc(item.bidDate));
                            command.Parameters.AddWithValue("@goodsReferencePrice", item.goodsReferencePrice);
                            command.Parameters.AddWithValue("@goodsQuantity", item.goodsQuantity);
                            command.Parameters.AddWithValue("@commonProductFlg", item.commonProductFlg);
                            command.Parameters.AddWithValue("@priceEtcUpdateDatetime", Utils.JavaToUtc(item.priceEtcUpdateDatetime));
                            command.Parameters.AddWithValue("@insertDatetime", Utils.JavaToUtc(item.insertDatetime));
                            command.Parameters.AddWithValue("@updateDatetime", Utils.JavaToUtc(item.updateDatetime));
                            command.Parameters.AddWithValue("@delFlg", item.delFlg);
                            command.Parameters.AddWithValue("@goodsWarningQuantity", item.goodsWarningQuantity);
                            command.Parameters.AddWithValue("@goodsVipSelPrice", item.goodsVipSelPrice);
                            // Records this item's affected-row count.
                            effectedRowList.Add(command.ExecuteNonQuery());
                        }
                    }
                    // Commit only after every item executed without an exception.
                    transaction.Commit();
                }
            }
            // Total rows reported across the whole sequence.
            return effectedRowList.Sum();
        }

        /// <summary>
        /// Paged form of the GoodsInfo overload: same slice rules as the paged tbl_GoodsInfo
        /// version and the same field mapping and date conversions as the unpaged GoodsInfo
        /// version.
        /// </summary>
        public static int BulkInsert(IEnumerable<GoodsInfo> goodsInfoList, int startIndex, int size)
        {
            // Counts only the items inside the requested slice.
            List<int> effectedRowList = new List<int>();

            // Same columns as the unpaged GoodsInfo statement; the extra space before goodsUnitStr
            // has no effect on the SQL.
            string query = @"INSERT OR REPLACE INTO tbl_GoodsInfo (shopId, goodsId, goodsBarCode, pluCode, goodsName, goodsShortName, goodsFullName, goodsFirstPinyin, goodsPicture, goodsBrand, goodsSpecifications, goodsManufacturer, goodsExpiryDate, goodsClass, goodsDivision, goodsUnit,  goodsUnitStr, goodsSellPrice, goodsBid, bidDate, goodsReferencePrice, goodsQuantity, commonProductFlg, priceEtcUpdateDatetime, insertDatetime, updateDatetime, delFlg, goodsWarningQuantity, goodsVipSelPrice) 
                                   VALUES (@shopId, @goodsId, @goodsBarCode, @pluCode, @goodsName, @goodsShortName, @goodsFullName, @goodsFirstPinyin, @goodsPicture, @goodsBrand, @goodsSpecifications, @goodsManufacturer, @goodsExpiryDate, @goodsClass, @goodsDivision, @goodsUnit, @goodsUnitStr, @goodsSellPrice, @goodsBid, @bidDate, @goodsReferencePrice, @goodsQuantity, @commonProductFlg, @priceEtcUpdateDatetime, @insertDatetime, @updateDatetime, @delFlg, @goodsWarningQuantity, @goodsVipSelPrice);";

            // One connection per slice, as in the other paged overload.
            using (var conn = new SQLiteConnection("Data Source=likedb.db;"))
            {
                conn.Open();

                // Each slice commits or rolls back on its own.
                using (SQLiteTransaction transaction = conn.BeginTransaction())
                {
                    using (SQLiteCommand command = conn.CreateCommand())
                    {
                        command.CommandText = query;

                        // Same slice bounds as the paged tbl_GoodsInfo overload: indexes
                        // startIndex to startIndex + size - 1, e.g. startIndex 0 and size 100 over
                        // 30 items writes indexes 0..29 and stops.
                        for (int i = startIndex; i < size + startIndex; i++)
                        {
                            // Stops at the end of the sequence; Count() is taken again on every
                            // pass.
                            if (i >= goodsInfoList.Count())
                                break;
                            // ElementAt counts from the start of the sequence each time; a
                            // negative startIndex makes it throw and the slice is rolled back.
                            GoodsInfo item = goodsInfoList.ElementAt(i);

                            command.Parameters.AddWithValue("@shopId", item.shopId);
                            command.Parameters.AddWithValue("@goodsId", item.goodsId);
                            command.Parameters.AddWithValue("@goodsBarCode", item.goodsBarCode);
                            command.Parameters.AddWithValue("@pluCode", item.pluCode);
                            command.Parameters.AddWithValue("@goodsName", item.goodsName);
                            command.Parameters.AddWithValue("@goodsShortName", item.goodsShortName);
                            command.Parameters.AddWithValue("@goodsFullName", item.goodsFullName);
                            // As in the unpaged GoodsInfo overload, the goodsFirstPinyin column
                            // comes from the firstPinyin property.
                            command.Parameters.AddWithValue("@goodsFirstPinyin", item.firstPinyin);
                            command.Parameters.AddWithValue("@goodsPicture", item.goodsPicture);
                            command.Parameters.AddWithValue("@goodsBrand", item.goodsBrand);
                            command.Parameters.AddWithValue("@goodsSpecifications", item.goodsSpecifications);
                            command.Parameters.AddWithValue("@goodsManufacturer", item.goodsManufacturer);
                            command.Parameters.AddWithValue("@goodsExpiryDate", item.goodsExpiryDate);
                            command.Parameters.AddWithValue("@goodsClass", item.goodsClass);
                            command.Parameters.AddWithValue("@goodsDivision", item.goodsDivision);
                            command.Parameters.AddWithValue("@goodsUnit", item.goodsUnit);
                            command.Parameters.AddWithValue("@goodsUnitStr", item.goodsUnitStr);
                            command.Parameters.AddWithValue("@goodsSellPrice", item.goodsSellPrice);
                            command.Parameters.AddWithValue("@goodsBid", item.goodsBid);
                            // Same Utils.JavaToUtc conversion as the unpaged GoodsInfo overload
                            // for bidDate and the three datetime columns, so both GoodsInfo paths
                            // store matching values.
                            command.Parameters.AddWithValue("@bidDate", Utils.JavaToUtc(item.bidDate));
                            command.Parameters.AddWithValue("@goodsReferencePrice", item.goodsReferencePrice);
                            command.Parameters.AddWithValue("@goodsQuantity", item.goodsQuantity);
                            command.Parameters.AddWithValue("@commonProductFlg", item.commonProductFlg);
                            command.Parameters.AddWithValue("@priceEtcUpdateDatetime", Utils.JavaToUtc(item.priceEtcUpdateDatetime));
                            command.Parameters.AddWithValue("@insertDatetime", Utils.JavaToUtc(item.insertDatetime));
                            command.Parameters.AddWithValue("@updateDatetime", Utils.JavaToUtc(item.updateDatetime));
                            command.Parameters.AddWithValue("@delFlg", item.delFlg);
                            command.Parameters.AddWithValue("@goodsWarningQuantity", item.goodsWarningQuantity);
                            command.Parameters.AddWithValue("@goodsVipSelPrice", item.goodsVipSelPrice);
                            // Records this item's affected-row count for the slice total.
                            effectedRowList.Add(command.ExecuteNonQuery());
                        }
                    }
                    // Commits this slice only; earlier slices are already committed by their own
                    // calls.
                    transaction.Commit();
                }
                conn.Close();
            }
            // Returns the count for this slice; callers that loop over slices add the results
            // themselves.
            return effectedRowList.Sum();
        }
    }
}
