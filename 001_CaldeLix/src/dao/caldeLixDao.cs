/*
 * Static data-access helpers over the local database likedb. Every public query opens its own
 * likedbEntities context in a using block, runs one LINQ query and returns a count, an entity, a
 * list or null, so no context is shared between calls. Person, user-list and password reads filter
 * on delFlg "0" to skip logically deleted rows. UpdatePasswordInfo updates or inserts a password
 * row and reports failures through the caller's msg array. The upload query takes its cutoff from
 * a locally stored last-sync time, and the BulkInsert overloads write raw SQLite statements, each
 * call inside its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SQLite;
using System.Linq;
using CaldeLix.bean.db;
using CaldeLix.bean;
using CaldeLix.utils;
using CaldeLix.bean.request;
using CaldeLix.bean.response;
using System.Linq.Expressions;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {

        #region カウント
        /// <summary>
        ///    レシート数取得
        /// </summary>
        public static int CountOrderDetail()
        {
            // Stays 0 only if the query yields nothing; the using block disposes the context
            // before the value is returned.
            int result = 0;
            using (likedbEntities db = new likedbEntities())
            {
                // Counts every row in the table, including any whose delFlg marks them deleted,
                // because no filter is applied.
                result = db.tbl_OrderDetailInfo.Count();
            }
            return result;
        }

        /// <summary>
        ///    商品数取得
        /// </summary>
        public static int CountGoodsInfo()
        {
            int result = 0;
            using (likedbEntities db = new likedbEntities())
            {
                // Like CountOrderDetail, this counts all goods rows with no delFlg filter.
                result = db.tbl_GoodsInfo.Count();
            }
            return result;
        }
        #endregion

        #region スキャンバーコード
        /* 
         *    バーコードから商品を検索する
         * 
         *    @param barcode バーコード
         */
        public static tbl_GoodsInfo ScanBarcode(string barcode, string shopId)
        {
            using (likedbEntities db = new likedbEntities())
            {
                // Matches on barcode alone with no delFlg filter, so a logically deleted goods row
                // can still be returned.
                var goodsInfos = db.tbl_GoodsInfo.Where(c => c.goodsBarCode == barcode);
                // Any and First run as two separate queries; with several rows sharing one
                // barcode, the query sets no order, so it does not define which row First picks.
                if (goodsInfos.Any())
                {
                    return goodsInfos.First();
                }
                // A barcode with no match yields null, so callers must check before using the
                // result.
                return null;
            }
        }

        #endregion

        #region 担当者情報を問い合わせる
        /* 
         *    担当者情報を問い合わせる
         */
        public static List<tbl_PersonInfo> GetPersonInfoList()
        {
            using (likedbEntities db = new likedbEntities())
            {
                // delFlg "0" marks an active row; any other value is treated as deleted and
                // excluded.
                var personInfos = db.tbl_PersonInfo.Where(c => c.delFlg == "0");
                // An empty result returns null rather than an empty list, so callers must
                // null-check before iterating.
                if (personInfos.Count() > 0)
                {
                    return personInfos.ToList();
                }
            }
            return null;
        }

        /* 
         *    ユーザー情報を問い合わせる
         */
        public static List<tbl_UserInfo> GetUserInfoList()
        {
            using (likedbEntities db = new likedbEntities())
            {
                // Same pattern as the person list: only active users, and null instead of an empty
                // list.
                var userInfos = db.tbl_UserInfo.Where(c => c.delFlg == "0");
                if (userInfos.Count() > 0)
                {
                    return userInfos.ToList();
                }
            }
            return null;
        }
        #endregion

        #region ユーザー情報取得
        /* 
         *    担当者情報を問い合わせる
         * 
         *    @param personId 担当者ID
         */
        public static tbl_PersonInfo GetPersonInfo(int personId)
        {
            using (likedbEntities db = new likedbEntities())
            {
                // The two Where calls combine as AND, so a person whose row is flagged deleted is
                // reported as not found (null).
                var personInfos = db.tbl_PersonInfo.Where(c => c.personId == personId).Where(c => c.delFlg == "0");
                if (personInfos.Count() > 0)
                {
                    return personInfos.First();
                }
            }
            return null;
        }

        /* 
         *    ユーザー情報を問い合わせる
         * 
         *    @param phoneNo ユーザーのログイン用電話番号
         */
        public static tbl_UserInfo GetUserInfo(string phoneNo, string shopId)
        {
            using (likedbEntities db = new likedbEntities())
            {
                // Unlike the other lookups this one has no delFlg filter, so a user row flagged
                // deleted can still be returned for a login phone number.
                var userInfos = db.tbl_UserInfo.Where(c => c.phoneForLogin == phoneNo);
                if (userInfos.Count() > 0)
                {
                    return userInfos.First();
                }
            }
            return null;
        }

        /* 
         *    ユーザーのパスワードを問い合わせる
         * 
         *    @param phoneNo ユーザーのログイン用電話番号
         */
        public static string GetPasswordInfo(string phoneNo)
        {
            // An empty string is returned when no active password row exists, so an empty result
            // cannot be told apart from a stored empty password.
            string result = "";
            using (likedbEntities db = new likedbEntities())
            {
                var passwordInfos = db.tbl_PasswordInfo.Where(c => c.phoneNo == phoneNo).Where(c => c.delFlg == "0");
                if (passwordInfos.Count() > 0)
                {
                    result = passwordInfos.First().userPwd;
                }
            }
            return result;
        }
        #endregion

        #region パスワード情報を更新
        /* 
         *    パスワード情報を更新
         * 
         *    @param phoneNo ユーザーのログイン用電話番号
         *    @param password ユーザーのパスワード
         */
        public static int UpdatePasswordInfo(string phoneNo, string password, string[] msg)
        {
            // -1 signals failure to the caller; on success it is replaced by the SaveChanges
            // count.
            int result = -1;
            using (likedbEntities db = new likedbEntities())
            {
                var passwordInfos = db.tbl_PasswordInfo.Where(c => c.phoneNo == phoneNo).Where(c => c.delFlg == "0");
                // Only an active row (delFlg "0") counts as existing; if just a deleted row
                // exists, a new active row is inserted beside it.
                if (passwordInfos.Any())
                {
                    // Changing the tracked entity is enough; the context's change tracking writes
                    // the new value when SaveChanges runs.
                    passwordInfos.First().userPwd = password;
                }
                else
                {
                    // No active row for this phone number, so a fresh row is built with delFlg "0"
                    // to mark it active.
                    tbl_PasswordInfo passwordInfo = new tbl_PasswordInfo();
                    passwordInfo.userPwd = password;
                    passwordInfo.phoneNo = phoneNo;
                    passwordInfo.insertDatetime = DateTime.Now;
                    // Copies the insert time so both timestamps are equal on a newly created row.
                    passwordInfo.updateDatetime = passwordInfo.insertDatetime;
                    passwordInfo.delFlg = "0";
                    db.tbl_PasswordInfo.Add(passwordInfo);
                }

                try
                {
                    // SaveChanges returns the number of entries written, so one updated or
                    // inserted row normally gives 1.
                    result = db.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    // Walks every entity's validation errors; only dbEx.Message is passed back
                    // through msg.
                    foreach (var validationErrors in dbEx.EntityValidationErrors)
                    {
                        foreach (var validationError in validationErrors.ValidationErrors)
                        {
                            string.Format("Property: {0} Error: {1}", validationError.PropertyName, validationError.ErrorMessage);
                        }
                    }
                    // msg must be non-null with at least one element, or this assignment throws
                    // inside the catch block.
                    msg[0] = dbEx.Message;

                    result = -1;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a database error, is also reported through msg[0]
                    // with the result forced to -1.
                    msg[0] = ex.Message;
                    result = -1;
                }
            }
            return result;
        }
        #endregion

        #region 店舗情報を取得
        /* 
         *    店舗情報を取得
         * 
         *    @param shopId 所属店舗ID
         */
        public static tbl_ShopInfo GetShopInfo(string shopId)
        {
            using (likedbEntities db = new likedbEntities())
            {
                var shopInfoSet = db.tbl_ShopInfo;
                // Selects every shop row with no filter, so the result is whichever row the
                // database returns first, or null for an empty table.
                var shopInfos = from c in shopInfoSet
                                select c;
                if (shopInfos.Any())
                {
                    return shopInfos.First();
                }
            }
            return null;
        }
        #endregion

        #region アップロード対象の会計情報を取得
        /* 
         *    前回同期以降に変更された会計情報を取得
         * 
         *    @param req アップロード要求
         *    @param shopId 所属店舗ID
         */
        public static int GetShopInfo(UploadShopInfoReq req, string shopId)
        {
            // The result is -1 when no last-sync time is stored and 0 once req has been filled;
            // the data itself travels back inside req.
            int result = -1;
            string lastUploadSynTime = "";
            // 前回同期更新日時以後のデーターを含まれる
            using (likedbEntities db = new likedbEntities())
            {
                // The cutoff comes from a locally stored value, not from req or the database.
                lastUploadSynTime = Utils.GetLocalVal("LAST_UPLOAD_SYN_TIME");
                if (string.IsNullOrEmpty(lastUploadSynTime))
                {
                    // Without a stored sync time, req's lists are left untouched.
                    return result;
                }
                DateTime dateTime = Utils.ConvertToTime(lastUploadSynTime);
                // Keeps only rows updated strictly after the last sync and flagged isModified "1";
                // a row updated at exactly the stored time is excluded.
                var orderDetails = db.tbl_OrderDetailInfo.Where(c => c.updateDatetime > dateTime).Where(c => c.isModified == "1");
                // ToList loads the rows while the context is still open; a deferred query would
                // fail once the using block disposes the context.
                req.orderDetailInfoList = orderDetails.ToList();
                var orders = db.tbl_OrderInfo.Where(c => c.updateDatetime > dateTime).Where(c => c.isModified == "1");
                req.orderInfoList = orders.ToList();

            }

            result = 0;
            return result;
        }
        #endregion

        #region クラス情報・HANDY商品分類Ａ情報テーブル情報一括作成
        ///  
        ///  クラス情報・HANDY商品分類Ａ情報テーブル情報 一括作成
        ///  
        ///  @param itemList 行挿入の対象情報        
        private static int BulkInsert(IEnumerable<tbl_ClassInfo> itemList)
        {
            List<int> lines = new List<int>();
            // INSERT OR REPLACE makes SQLite delete a row that conflicts on a unique or primary
            // key and insert the new one, so re-sending the same classId overwrites instead of
            // failing.
            string insertStr = "INSERT OR REPLACE INTO tbl_ClassInfo (classId, className, insertDatetime, updateDatetime, delFlg) " +
                                   "VALUES (@classId, @className, @insertDatetime, @updateDatetime, @delFlg);";
            // Bypasses Entity Framework with a raw connection to a relative file path, which
            // resolves against the process's working directory.
            using (var dbConnection = new SQLiteConnection("Data Source=likedb.db;"))
            {
                dbConnection.Open();
                // One transaction covers every row: if a statement throws before Commit, disposing
                // the transaction rolls back all rows written in this call.
                using (var dbTrans = dbConnection.BeginTransaction())
                using (var dbCmd = dbConnection.CreateCommand())
                {
                    // The command text is set once and the same command is executed for each item.
                    dbCmd.CommandText = insertStr;
                    foreach (var item in itemList)
                    {
                        dbCmd.Parameters.AddWithValue("@classId", item.classId);
                        dbCmd.Parameters.AddWithValue("@className", item.className);
                        // This overload keeps the timestamps carried by the entity rather than
                        // stamping new ones.
                        dbCmd.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                        dbCmd.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                        dbCmd.Parameters.AddWithValue("@delFlg", item.delFlg);
                        // ExecuteNonQuery returns the number of rows the statement changed,
                        // collected for the final total.
                        lines.Add(dbCmd.ExecuteNonQuery());
                    }
                    dbTrans.Commit();
                }
            }
            // The total is the sum of per-statement counts; for example, three items reporting 1
            // each give 3, and an empty itemList gives 0 after committing an empty transaction.
            return lines.Sum();
        }

        ///  
        ///  クラス情報・HANDY商品分類Ａ情報テーブル情報 一括作成
        ///  
        ///  @param itemList 行挿入の対象情報        
        private static int BulkInsert(IEnumerable<ClassInfo> itemList)
        {
            List<int> lines = new List<int>();
            // Same statement as the tbl_ClassInfo overload; only the source of the timestamp
            // values differs.
            string insertStr = "INSERT OR REPLACE INTO tbl_ClassInfo (classId, className, insertDatetime, updateDatetime, delFlg) " +
                                   "VALUES (@classId, @className, @insertDatetime, @updateDatetime, @delFlg);";
            using (var dbConnection = new SQLiteConnection("Data Source=likedb.db;"))
            {
                dbConnection.Open();
                using (var dbTrans = dbConnection.BeginTransaction())
                using (var dbCmd = dbConnection.CreateCommand())
                {
                    dbCmd.CommandText = insertStr;
                    foreach (var item in itemList)
                    {
                        dbCmd.Parameters.AddWithValue("@classId", item.classId);
                        dbCmd.Parameters.AddWithValue("@className", item.className);
                        // Both timestamps use the current time, read by two separate DateTime.Now
                        // calls, so insert and update times on one row can differ by a few ticks.
                        dbCmd.Parameters.AddWithValue("@insertDatetime", DateTime.Now);
                        dbCmd.Parameters.AddWithValue("@updateDatetime", DateTime.Now);
                        dbCmd.Parameters.AddWithValue("@delFlg", item.delFlg);
                        lines.Add(dbCmd.ExecuteNonQuery());
                    }
                    dbTrans.Commit();
                }
            }
            // Sum of the row counts reported by each executed statement.
            return lines.Sum();
        }
        #endregion

        #region 部門情報テーブル情報一括作成
        ///  
        ///  部門情報テーブル情報 一括作成
        ///  
        ///  @param itemList 行挿入の対象情報        
        private static int BulkInsert(IEnumerable<tbl_DivisionInfo> itemList)
        {
            List<int> lines = new List<int>();
            // The division row carries classId alongside its own divisionId; on a key conflict the
            // existing row is replaced as a whole.
            string insertStr = "INSERT OR REPLACE INTO tbl_DivisionInfo (classId, divisionId, divisionName, insertDatetime, updateDatetime, delFlg) " +
                                   "VALUES (@classId, @divisionId, @divisionName, @insertDatetime, @updateDatetime, @delFlg);";
            using (var dbConnection = new SQLiteConnection("Data Source=likedb.db;"))
            {
                dbConnection.Open();
                using (var dbTrans = dbConnection.BeginTransaction())
                using (var dbCmd = dbConnection.CreateCommand())
                {
                    dbCmd.CommandText = insertStr;
                    foreach (var item in itemList)
                    {
                        dbCmd.Parameters.AddWithValue("@classId", item.classId);
                        dbCmd.Parameters.AddWithValue("@divisionId", item.divisionId);
                        dbCmd.Parameters.AddWithValue("@divisionName", item.divisionName);
                        // As with tbl_ClassInfo entities, the entity's own timestamps are written
                        // unchanged.
                        dbCmd.Parameters.AddWithValue("@insertDatetime", item.insertDatetime);
                        dbCmd.Parameters.AddWithValue("@updateDatetime", item.updateDatetime);
                        dbCmd.Parameters.AddWithValue("@delFlg", item.delFlg);
                        lines.Add(dbCmd.ExecuteNonQuery());
                    }
                    dbTrans.Commit();
                }
            }
            // Returns the summed per-statement counts, 0 for an empty input.
            return lines.Sum();
        }

        ///  
        ///  部門情報テーブル情報 一括作成
        ///  
        ///  @param itemList 行挿入の対象情報        
        private static int BulkInsert(IEnumerable<DivisionInfo> itemList)
        {
            List<int> lines = new List<int>();
            string insertStr = "INSERT OR REPLACE INTO tbl_DivisionInfo (classId, divisionId, divisionName, insertDatetime, updateDatetime, delFlg) " +
                                   "VALUES (@classId, @divisionId, @divisionName, @insertDatetime, @updateDatetime, @delFlg);";
            using (var dbConnection = new SQLiteConnection("Data Source=likedb.db;"))
            {
                dbConnection.Open();
                using (var dbTrans = dbConnection.BeginTransaction())
                using (var dbCmd = dbConnection.CreateCommand())
                {
                    dbCmd.CommandText = insertStr;
                    foreach (var item in itemList)
                    {
                        dbCmd.Parameters.AddWithValue("@classId", item.classId);
                        dbCmd.Parameters.AddWithValue("@divisionId", item.divisionId);
                        dbCmd.Parameters.AddWithValue("@divisionName", item.divisionName);
                        // Stamps the current time for both columns, so any timestamps from the
                        // source data are not written.
                        dbCmd.Parameters.AddWithValue("@insertDatetime", DateTime.Now);
                        dbCmd.Parameters.AddWithValue("@updateDatetime", DateTime.Now);
                        dbCmd.Parameters.AddWithValue("@delFlg", item.delFlg);
                        lines.Add(dbCmd.ExecuteNonQuery());
                    }
                    dbTrans.Commit();
                }
            }
            // The count covers every statement in the committed transaction.
            return lines.Sum();
        }
        #endregion

        #region 会計状況テーブル情報一括作成
        ///  
        ///  会計状況テーブル情報 一括作成
        ///  
        ///  @param itemList 行挿入の対象情報        
        private static int BulkInsert(IEnumerable<tbl_OrderStatus> itemList)
        {
            List<int> lines = new List<int>();
            // Only the id and its label are written; this table has no timestamp or delFlg columns
            // in the statement.
            string insertStr = "INSERT OR REPLACE INTO tbl_OrderStatus (orderStatusId, orderStatus) " +
                                   "VALUES (@orderStatusId, @orderStatus);";
            using (var dbConnection = new SQLiteConnection("Data Source=likedb.db;"))
            {
                dbConnection.Open();
                using (var dbTrans = dbConnection.BeginTransaction())
                using (var dbCmd = dbConnection.CreateCommand())
                {
                    dbCmd.CommandText = insertStr;
                    foreach (var item in itemList)
                    {
                        dbCmd.Parameters.AddWithValue("@orderStatusId", item.orderStatusId);
                        dbCmd.Parameters.AddWithValue("@orderStatus", item.orderStatus);
                        // Each executed statement's change count is kept for the returned total.
                        lines.Add(dbCmd.ExecuteNonQuery());
                    }
                    dbTrans.Commit();
                }
            }
            return lines.Sum();
        }

        ///  
        ///  会計状況テーブル情報 一括作成
        ///  
        ///  @param itemList 行挿入の対象情報        
        private static int BulkInsert(IEnumerable<OrderStatusInfo> itemList)
        {
            List<int> lines = new List<int>();
            // Same statement as the entity overload, fed from OrderStatusInfo items instead.
            string insertStr = "INSERT OR REPLACE INTO tbl_OrderStatus (orderStatusId, orderStatus) " +
                                   "VALUES (@orderStatusId, @orderStatus);";
            using (var dbConnection = new SQLiteConnection("Data Source=likedb.db;"))
            {
                dbConnection.Open();
                using (var dbTrans = dbConnection.BeginTransaction())
                using (var dbCmd = dbConnection.CreateCommand())
                {
                    dbCmd.CommandText = insertStr;
                    foreach (var item in itemList)
                    {
                        dbCmd.Parameters.AddWithValue("@orderStatusId", item.orderStatusId);
                        dbCmd.Parameters.AddWithValue("@orderStatus", item.orderStatus);
                        lines.Add(dbCmd.ExecuteNonQuery());
                    }
                    dbTrans.Commit();
                }
            }
            // Returns 0 when itemList is empty, otherwise the summed counts of all statements.
            return lines.Sum();
        }
        #endregion
    }
}
