/*
 * Writes batches of row objects into the SQLite database file likedb.db, with one BulkInsert
 * overload per element type; the compiler picks the overload from the static element type of the
 * sequence passed in. Every overload takes the same path: open a new connection, begin a
 * transaction, set one INSERT OR REPLACE command for its table, run it once per item, commit, then
 * return the summed affected-row counts. For tables with timestamps, the tbl_ overloads bind the
 * stored values as they are, while the other overload of each pair stamps DateTime.Now or converts
 * through Utils first. No state is shared between calls, because each call creates and disposes
 * its own connection, transaction and command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Windows;
using CaldeLix.bean.db;
using CaldeLix.utils;

namespace CaldeLix.dao {
    public partial class caldeLixDao {
        /// <summary>
        /// Upserts each tbl_PersonInfo into tbl_PersonInfo inside one transaction and returns the
        /// sum of the counts ExecuteNonQuery reported. An empty sequence runs no statement, commits
        /// an empty transaction and returns 0. For example, three persons that each report 1 give
        /// 3.
        /// </summary>
        private static int BulkInsert(IEnumerable<tbl_PersonInfo> itemList) {
            // Collects one affected-row count per executed item, in enumeration order, and is only
            // summed after the transaction has been committed.
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_PersonInfo (personId, personName, nickName, sex, birthday, idNumber, phone, address, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@personId, @personName, @nickName, @sex, @birthday, @idNumber, @phone, @address, @insertDatetime, @updateDatetime, @delFlg);";

            // The Data Source is a relative file name, so it resolves against the process's
            // current directory; a different working directory means a different database file.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                // All upserts share this transaction and become durable together at Commit. If
                // enumeration or any ExecuteNonQuery throws, Commit is never reached, and
                // disposing the uncommitted transaction rolls the whole batch back, so none of its
                // rows remain.
                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    // A single command with fixed text is reused for every item rather than
                    // created per row.
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        // The sequence is enumerated exactly once, while the connection and
                        // transaction are open, so a lazily built sequence does its work while the
                        // database is held.
                        foreach (tbl_PersonInfo person in itemList) {

                            // Each parameter name has to match an @ placeholder in sqlStatement
                            // exactly; renaming a column means changing both places.
                            cmd.Parameters.AddWithValue("@personId", person.personId);
                            cmd.Parameters.AddWithValue("@personName", person.personName);
                            cmd.Parameters.AddWithValue("@nickName", person.nickName);
                            cmd.Parameters.AddWithValue("@sex", person.sex);
                            cmd.Parameters.AddWithValue("@birthday", person.birthday);
                            cmd.Parameters.AddWithValue("@idNumber", person.idNumber);
                            cmd.Parameters.AddWithValue("@phone", person.phone);
                            cmd.Parameters.AddWithValue("@address", person.address);
                            // The tbl_ object's own insertDatetime and updateDatetime are written
                            // unchanged, unlike the PersonInfo overload, which stamps the current
                            // time.
                            cmd.Parameters.AddWithValue("@insertDatetime", person.insertDatetime);
                            cmd.Parameters.AddWithValue("@updateDatetime", person.updateDatetime);
                            cmd.Parameters.AddWithValue("@delFlg", person.delFlg);

                            // ExecuteNonQuery returns the number of rows the statement changed.
                            // For INSERT OR REPLACE, SQLite counts the inserted row but not a row
                            // it deleted to resolve the conflict, so replacing an existing row
                            // still adds 1 and not 2.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // Commit is reached only after every item ran without throwing.
                    transaction.Commit();
                }
            }

            // Sum runs after all the usings have closed, so a count is returned only for a
            // committed batch. With items reporting 1, 1 and 1, the list [1,1,1] gives 3.
            return resultList.Sum();

        }

        /// <summary>
        /// Performs the same upsert into tbl_PersonInfo for PersonInfo objects, with one
        /// difference: insertDatetime and updateDatetime come from the local clock rather than from
        /// the object.
        /// </summary>
        private static int BulkInsert(IEnumerable<PersonInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_PersonInfo (personId, personName, nickName, sex, birthday, idNumber, phone, address, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@personId, @personName, @nickName, @sex, @birthday, @idNumber, @phone, @address, @insertDatetime, @updateDatetime, @delFlg);";

            // This overload opens its own connection and transaction, so a failure here cannot
            // undo rows committed by an earlier BulkInsert call.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (PersonInfo person in itemList) {

                            cmd.Parameters.AddWithValue("@personId", person.personId);
                            cmd.Parameters.AddWithValue("@personName", person.personName);
                            cmd.Parameters.AddWithValue("@nickName", person.nickName);
                            cmd.Parameters.AddWithValue("@sex", person.sex);
                            cmd.Parameters.AddWithValue("@birthday", person.birthday);
                            cmd.Parameters.AddWithValue("@idNumber", person.idNumber);
                            cmd.Parameters.AddWithValue("@phone", person.phone);
                            cmd.Parameters.AddWithValue("@address", person.address);
                            // Two separate DateTime.Now reads can differ by a few ticks. Because
                            // REPLACE rewrites the whole row, replacing an existing person also
                            // sets its insertDatetime to now.
                            cmd.Parameters.AddWithValue("@insertDatetime", DateTime.Now);
                            cmd.Parameters.AddWithValue("@updateDatetime", DateTime.Now);
                            cmd.Parameters.AddWithValue("@delFlg", person.delFlg);

                            // Adds this item's changed-row count; each item normally adds 1.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // Commit happens only once the loop has finished without an exception.
                    transaction.Commit();
                }
            }

            return resultList.Sum();

        }

        /// <summary>
        /// Upserts tbl_UserInfo objects into tbl_UserInfo, binding all ten columns, timestamps
        /// included, from the object. It returns the summed row counts, which is 0 for an empty
        /// sequence.
        /// </summary>
        private static int BulkInsert(IEnumerable<tbl_UserInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_UserInfo (shopId, userId, personId, phoneForLogin, userPwd, userRole, errCount, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @userId, @personId, @phoneForLogin, @userPwd, @userRole, @errCount, @insertDatetime, @updateDatetime, @delFlg);";

            // This call has its own connection and transaction, so calling it together with the
            // person overload gives two independent commits and not one atomic unit.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (tbl_UserInfo user in itemList) {

                            cmd.Parameters.AddWithValue("@shopId", user.shopId);
                            cmd.Parameters.AddWithValue("@userId", user.userId);
                            cmd.Parameters.AddWithValue("@personId", user.personId);
                            cmd.Parameters.AddWithValue("@phoneForLogin", user.phoneForLogin);
                            cmd.Parameters.AddWithValue("@userPwd", user.userPwd);
                            cmd.Parameters.AddWithValue("@userRole", user.userRole);
                            // errCount is copied from the object, so upserting an existing user
                            // overwrites the stored count with whatever the object holds.
                            cmd.Parameters.AddWithValue("@errCount", user.errCount);
                            // The stored timestamps pass through as they are; this is what
                            // separates this overload from the UserInfo one.
                            cmd.Parameters.AddWithValue("@insertDatetime", user.insertDatetime);
                            cmd.Parameters.AddWithValue("@updateDatetime", user.updateDatetime);
                            cmd.Parameters.AddWithValue("@delFlg", user.delFlg);

                            // Records the rows changed by this user's statement.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // If an earlier item threw, this line is skipped and disposal rolls back every
                    // user row in the batch.
                    transaction.Commit();
                }
            }

            // Returns the total of the per-item counts.
            return resultList.Sum();

        }

        /// <summary>
        /// Performs the same ten-column upsert into tbl_UserInfo for UserInfo objects, except that
        /// both timestamp columns are set to DateTime.Now instead of being copied.
        /// </summary>
        private static int BulkInsert(IEnumerable<UserInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_UserInfo (shopId, userId, personId, phoneForLogin, userPwd, userRole, errCount, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @userId, @personId, @phoneForLogin, @userPwd, @userRole, @errCount, @insertDatetime, @updateDatetime, @delFlg);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (UserInfo user in itemList) {

                            cmd.Parameters.AddWithValue("@shopId", user.shopId);
                            cmd.Parameters.AddWithValue("@userId", user.userId);
                            cmd.Parameters.AddWithValue("@personId", user.personId);
                            cmd.Parameters.AddWithValue("@phoneForLogin", user.phoneForLogin);
                            cmd.Parameters.AddWithValue("@userPwd", user.userPwd);
                            cmd.Parameters.AddWithValue("@userRole", user.userRole);
                            cmd.Parameters.AddWithValue("@errCount", user.errCount);
                            // Stamps the current local time twice. An upsert of an existing user
                            // therefore also moves its insertDatetime forward, since REPLACE
                            // rewrites every column.
                            cmd.Parameters.AddWithValue("@insertDatetime", DateTime.Now);
                            cmd.Parameters.AddWithValue("@updateDatetime", DateTime.Now);
                            cmd.Parameters.AddWithValue("@delFlg", user.delFlg);

                            // Collects this user's changed-row count for the final sum.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // All of the batch's user rows become visible together here.
                    transaction.Commit();
                }
            }

            // For an empty sequence this is Sum of an empty list, which is 0.
            return resultList.Sum();
        }

        /// <summary>
        /// Upserts tbl_PermissionManagerInfo objects into tbl_PermissionManagerInfo. The loop
        /// variable is named user but holds a permission row, and the timestamps are taken from the
        /// object.
        /// </summary>
        private static int BulkInsert(IEnumerable<tbl_PermissionManagerInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_PermissionManagerInfo (shopId, permissionId, permissionName, ownerFlag, managerFlag, clerkFlag, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @permissionId, @permissionName, @ownerFlag, @managerFlag, @clerkFlag, @insertDatetime, @updateDatetime, @delFlg);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (tbl_PermissionManagerInfo user in itemList) {

                            cmd.Parameters.AddWithValue("@shopId", user.shopId);
                            cmd.Parameters.AddWithValue("@permissionId", user.permissionId);
                            cmd.Parameters.AddWithValue("@permissionName", user.permissionName);
                            // ownerFlag, managerFlag and clerkFlag are bound exactly as the object
                            // holds them, with no conversion or validation here.
                            cmd.Parameters.AddWithValue("@ownerFlag", user.ownerFlag);
                            cmd.Parameters.AddWithValue("@managerFlag", user.managerFlag);
                            cmd.Parameters.AddWithValue("@clerkFlag", user.clerkFlag);
                            // The stored timestamps are written unchanged, in contrast to the
                            // PermissionManagerInfo overload.
                            cmd.Parameters.AddWithValue("@insertDatetime", user.insertDatetime);
                            cmd.Parameters.AddWithValue("@updateDatetime", user.updateDatetime);
                            cmd.Parameters.AddWithValue("@delFlg", user.delFlg);

                            // Adds this permission row's changed-row count.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // Committed only if every permission row executed without throwing.
                    transaction.Commit();
                }
            }

            // Returns the total rows reported across the batch.
            return resultList.Sum();

        }

        /// <summary>
        /// Performs the same nine-column upsert for PermissionManagerInfo objects, with
        /// insertDatetime and updateDatetime replaced by the current local time.
        /// </summary>
        private static int BulkInsert(IEnumerable<PermissionManagerInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_PermissionManagerInfo (shopId, permissionId, permissionName, ownerFlag, managerFlag, clerkFlag, insertDatetime, updateDatetime, delFlg) 
                                   VALUES (@shopId, @permissionId, @permissionName, @ownerFlag, @managerFlag, @clerkFlag, @insertDatetime, @updateDatetime, @delFlg);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (PermissionManagerInfo user in itemList) {

                            cmd.Parameters.AddWithValue("@shopId", user.shopId);
                            cmd.Parameters.AddWithValue("@permissionId", user.permissionId);
                            cmd.Parameters.AddWithValue("@permissionName", user.permissionName);
                            cmd.Parameters.AddWithValue("@ownerFlag", user.ownerFlag);
                            cmd.Parameters.AddWithValue("@managerFlag", user.managerFlag);
                            cmd.Parameters.AddWithValue("@clerkFlag", user.clerkFlag);
                            // Separate DateTime.Now reads mean the two stamps can differ slightly,
                            // and a replaced row also gets a new insertDatetime.
                            cmd.Parameters.AddWithValue("@insertDatetime", DateTime.Now);
                            cmd.Parameters.AddWithValue("@updateDatetime", DateTime.Now);
                            cmd.Parameters.AddWithValue("@delFlg", user.delFlg);

                            // Records the count for this permission row.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // The permission batch is written as one unit here.
                    transaction.Commit();
                }
            }

            // Returns the summed counts, or 0 when nothing was passed.
            return resultList.Sum();
        }

        /// <summary>
        /// Upserts only roleId and role into tbl_RoleInfo. With no timestamp or flag columns, this
        /// overload and the RoleInfo one bind identically.
        /// </summary>
        private static int BulkInsert(IEnumerable<tbl_RoleInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_RoleInfo (roleId, role) 
                                   VALUES (@roleId, @role);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (tbl_RoleInfo roleInfo in itemList) {

                            // roleId and role are the only two placeholders, so the parameters
                            // added here match the whole column list.
                            cmd.Parameters.AddWithValue("@roleId", roleInfo.roleId);
                            cmd.Parameters.AddWithValue("@role", roleInfo.role);

                            // For four roles that each report 1, resultList holds [1,1,1,1] and
                            // the method returns 4.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // Commits the role batch once the loop has finished without an exception.
                    transaction.Commit();
                }
            }

            // Returns the summed role counts.
            return resultList.Sum();
        }

        /// <summary>
        /// Upserts RoleInfo objects into tbl_RoleInfo with the same two-column mapping as the
        /// tbl_RoleInfo overload.
        /// </summary>
        private static int BulkInsert(IEnumerable<RoleInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_RoleInfo (roleId, role) 
                                   VALUES (@roleId, @role);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (RoleInfo roleInfo in itemList) {

                            // Binds the same two fields as the tbl_RoleInfo version; no timestamp
                            // is involved.
                            cmd.Parameters.AddWithValue("@roleId", roleInfo.roleId);
                            cmd.Parameters.AddWithValue("@role", roleInfo.role);

                            // Stores this role's changed-row count.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // Any exception before this line leaves the transaction uncommitted, and
                    // disposal rolls it back.
                    transaction.Commit();
                }
            }

            // Returns 0 for an empty sequence and otherwise the total of the per-role counts.
            return resultList.Sum();
        }

        /// <summary>
        /// Upserts tbl_OrderInfo objects into tbl_OrderInfo, 24 columns per row. Every time column
        /// is bound exactly as stored, and isModified is the only column not taken from the object.
        /// </summary>
        private static int BulkInsert(IEnumerable<tbl_OrderInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_OrderInfo (orderId, shopId, saleAmount, refundAmount, orderStatus, paymentMode, clerkId, orderPic, orderPicName, orderTime, hungUpTime, fetchTime, refundTime, distroyTime, printNumber, insertDatetime, updateDatetime, delFlg, discountedTotalPrice, preferentialPrice, oddChange, cashReceipt, isModified, vipId) 
                                   VALUES (@orderId, @shopId, @saleAmount, @refundAmount, @orderStatus, @paymentMode, @clerkId, @orderPic, @orderPicName, @orderTime, @hungUpTime, @fetchTime, @refundTime, @distroyTime, @printNumber, @insertDatetime, @updateDatetime, @delFlg, @discountedTotalPrice, @preferentialPrice, @oddChange, @cashReceipt, @isModified, @vipId);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (tbl_OrderInfo orderInfo in itemList) {

                            // The 24 parameters added below have to stay in step, by name, with
                            // the 24 columns and placeholders in sqlStatement.
                            cmd.Parameters.AddWithValue("@orderId", orderInfo.orderId);
                            cmd.Parameters.AddWithValue("@shopId", orderInfo.shopId);
                            cmd.Parameters.AddWithValue("@saleAmount", orderInfo.saleAmount);
                            cmd.Parameters.AddWithValue("@refundAmount", orderInfo.refundAmount); 
                            cmd.Parameters.AddWithValue("@orderStatus", orderInfo.orderStatus);   
                            cmd.Parameters.AddWithValue("@paymentMode", orderInfo.paymentMode);   
                            cmd.Parameters.AddWithValue("@clerkId", orderInfo.clerkId);
                            cmd.Parameters.AddWithValue("@orderPic", orderInfo.orderPic);
                            cmd.Parameters.AddWithValue("@orderPicName", orderInfo.orderPicName);
                            // orderTime, the four event times and both audit timestamps are bound
                            // untouched here, whereas the OrderInfo overload converts them first.
                            cmd.Parameters.AddWithValue("@orderTime", orderInfo.orderTime);
                            cmd.Parameters.AddWithValue("@hungUpTime", orderInfo.hungUpTime);
                            cmd.Parameters.AddWithValue("@fetchTime", orderInfo.fetchTime);
                            cmd.Parameters.AddWithValue("@refundTime", orderInfo.refundTime);
                            cmd.Parameters.AddWithValue("@distroyTime", orderInfo.distroyTime);
                            cmd.Parameters.AddWithValue("@printNumber", orderInfo.printNumber);
                            cmd.Parameters.AddWithValue("@insertDatetime", orderInfo.insertDatetime);
                            cmd.Parameters.AddWithValue("@updateDatetime", orderInfo.updateDatetime);
                            cmd.Parameters.AddWithValue("@delFlg", orderInfo.delFlg);
                            cmd.Parameters.AddWithValue("@discountedTotalPrice", orderInfo.discountedTotalPrice);
                            cmd.Parameters.AddWithValue("@preferentialPrice", orderInfo.preferentialPrice);
                            cmd.Parameters.AddWithValue("@oddChange", orderInfo.oddChange);
                            cmd.Parameters.AddWithValue("@cashReceipt", orderInfo.cashReceipt);
                            // isModified is forced to the string "0" for every upserted order,
                            // whatever the object holds, so a replaced row also gets "0" in that
                            // column.
                            cmd.Parameters.AddWithValue("@isModified", "0");
                            cmd.Parameters.AddWithValue("@vipId", orderInfo.vipId);

                            // Adds this order's changed-row count.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // The whole order batch is committed together here.
                    transaction.Commit();
                }
            }

            // Returns the summed counts for the order batch.
            return resultList.Sum();
        }

        /// <summary>
        /// Performs the same 24-column upsert for OrderInfo objects. Their time fields go through
        /// Utils helpers before binding instead of being bound directly.
        /// </summary>
        private static int BulkInsert(IEnumerable<OrderInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_OrderInfo (orderId, shopId, saleAmount, refundAmount, orderStatus, paymentMode, clerkId, orderPic, orderPicName, orderTime, hungUpTime, fetchTime, refundTime, distroyTime, printNumber, insertDatetime, updateDatetime, delFlg, discountedTotalPrice, preferentialPrice, oddChange, cashReceipt, isModified, vipId) 
                                   VALUES (@orderId, @shopId, @saleAmount, @refundAmount, @orderStatus, @paymentMode, @clerkId, @orderPic, @orderPicName, @orderTime, @hungUpTime, @fetchTime, @refundTime, @distroyTime, @printNumber, @insertDatetime, @updateDatetime, @delFlg, @discountedTotalPrice, @preferentialPrice, @oddChange, @cashReceipt, @isModified, @vipId);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (OrderInfo orderInfo in itemList) {

                            cmd.Parameters.AddWithValue("@orderId", orderInfo.orderId);
                            cmd.Parameters.AddWithValue("@shopId", orderInfo.shopId);
                            cmd.Parameters.AddWithValue("@saleAmount", orderInfo.saleAmount);
                            cmd.Parameters.AddWithValue("@refundAmount", orderInfo.refundAmount);
                            cmd.Parameters.AddWithValue("@orderStatus", orderInfo.orderStatus);
                            cmd.Parameters.AddWithValue("@paymentMode", orderInfo.paymentMode);
                            cmd.Parameters.AddWithValue("@clerkId", orderInfo.clerkId);
                            cmd.Parameters.AddWithValue("@orderPic", orderInfo.orderPic);
                            cmd.Parameters.AddWithValue("@orderPicName", orderInfo.orderPicName);
                            // orderTime is passed through Utils.JavaToUtc, so the stored value is
                            // whatever that conversion returns rather than the raw field; the same
                            // applies to insertDatetime and updateDatetime below.
                            cmd.Parameters.AddWithValue("@orderTime", Utils.JavaToUtc(orderInfo.orderTime));
                            // The four event times go through Utils.AddDateTime, which receives
                            // the parameter collection and the name and adds the parameter itself.
                            // Every other column here uses AddWithValue directly.
                            Utils.AddDateTime(cmd.Parameters, "@hungUpTime", orderInfo.hungUpTime);
                            Utils.AddDateTime(cmd.Parameters, "@fetchTime", orderInfo.fetchTime);
                            Utils.AddDateTime(cmd.Parameters, "@refundTime", orderInfo.refundTime);
                            Utils.AddDateTime(cmd.Parameters, "@distroyTime", orderInfo.distroyTime);
                            cmd.Parameters.AddWithValue("@printNumber", orderInfo.printNumber);
                            cmd.Parameters.AddWithValue("@insertDatetime", Utils.JavaToUtc(orderInfo.insertDatetime));
                            cmd.Parameters.AddWithValue("@updateDatetime", Utils.JavaToUtc(orderInfo.updateDatetime));
                            cmd.Parameters.AddWithValue("@delFlg", orderInfo.delFlg);
                            cmd.Parameters.AddWithValue("@discountedTotalPrice", orderInfo.discountedTotalPrice);
                            cmd.Parameters.AddWithValue("@preferentialPrice", orderInfo.preferentialPrice);
                            cmd.Parameters.AddWithValue("@oddChange", orderInfo.oddChange);
                            cmd.Parameters.AddWithValue("@cashReceipt", orderInfo.cashReceipt);
                            // As in the tbl_OrderInfo overload, isModified is always written as
                            // "0".
                            cmd.Parameters.AddWithValue("@isModified", "0");
                            cmd.Parameters.AddWithValue("@vipId", orderInfo.vipId);

                            // Records this order's changed-row count.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // Committed only after every order bound and executed without an exception.
                    transaction.Commit();
                }
            }

            // Returns the total rows reported for the batch.
            return resultList.Sum();
        }

        /// <summary>
        /// Upserts tbl_OrderDetailInfo objects into tbl_OrderDetailInfo, 18 columns per row, with
        /// the stored timestamps bound unchanged and isModified fixed to "0".
        /// </summary>
        private static int BulkInsert(IEnumerable<tbl_OrderDetailInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_OrderDetailInfo (orderDetailId, orderId, goodsId, goodsBarCode, goodsName, goodsUnit, goodsBid, goodsSellPrice, goodsQuantity, backQuantity, orderStatus, paymentMode, returnRefundFlg, insertDatetime, updateDatetime, delFlg, discountPrice, isModified) 
                                   VALUES (@orderDetailId, @orderId, @goodsId, @goodsBarCode, @goodsName, @goodsUnit, @goodsBid, @goodsSellPrice, @goodsQuantity, @backQuantity, @orderStatus, @paymentMode, @returnRefundFlg, @insertDatetime, @updateDatetime, @delFlg, @discountPrice, @isModified);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (tbl_OrderDetailInfo orderDetailInfo in itemList) {

                            // orderId is written as given, and nothing here checks that a matching
                            // order row exists. Orders and details sent through two BulkInsert
                            // calls are committed in two separate transactions.
                            cmd.Parameters.AddWithValue("@orderDetailId", orderDetailInfo.orderDetailId);
                            cmd.Parameters.AddWithValue("@orderId", orderDetailInfo.orderId);
                            cmd.Parameters.AddWithValue("@goodsId", orderDetailInfo.goodsId);
                            cmd.Parameters.AddWithValue("@goodsBarCode", orderDetailInfo.goodsBarCode);
                            cmd.Parameters.AddWithValue("@goodsName", orderDetailInfo.goodsName);
                            cmd.Parameters.AddWithValue("@goodsUnit", orderDetailInfo.goodsUnit);
                            cmd.Parameters.AddWithValue("@goodsBid", orderDetailInfo.goodsBid);
                            cmd.Parameters.AddWithValue("@goodsSellPrice", orderDetailInfo.goodsSellPrice);
                            cmd.Parameters.AddWithValue("@goodsQuantity", orderDetailInfo.goodsQuantity);
                            cmd.Parameters.AddWithValue("@backQuantity", orderDetailInfo.backQuantity);
                            cmd.Parameters.AddWithValue("@orderStatus", orderDetailInfo.orderStatus);
                            cmd.Parameters.AddWithValue("@paymentMode", orderDetailInfo.paymentMode);
                            cmd.Parameters.AddWithValue("@returnRefundFlg", orderDetailInfo.returnRefundFlg);
                            // The detail's own timestamps are written as they are, in contrast to
                            // the OrderDetailInfo overload.
                            cmd.Parameters.AddWithValue("@insertDatetime", orderDetailInfo.insertDatetime);
                            cmd.Parameters.AddWithValue("@updateDatetime", orderDetailInfo.updateDatetime);
                            cmd.Parameters.AddWithValue("@delFlg", orderDetailInfo.delFlg);
                            cmd.Parameters.AddWithValue("@discountPrice", orderDetailInfo.discountPrice);
                            // Every upserted detail gets isModified "0", overwriting any earlier
                            // value on a replaced row.
                            cmd.Parameters.AddWithValue("@isModified", "0");

                            // Adds this detail's changed-row count.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // All detail rows of the batch are committed together.
                    transaction.Commit();
                }
            }

            // Returns the summed detail counts, or 0 for an empty sequence.
            return resultList.Sum();
        }

        /// <summary>
        /// Performs the same 18-column upsert for OrderDetailInfo objects. It differs from the tbl_
        /// overload only in converting insertDatetime and updateDatetime.
        /// </summary>
        private static int BulkInsert(IEnumerable<OrderDetailInfo> itemList) {
            List<int> resultList = new List<int>();

            // insert or replace into は文の先頭にinsert orで置き換え、途中に挿入するinsertは文と文の最後に;を入れる
            string sqlStatement = @"INSERT OR REPLACE INTO tbl_OrderDetailInfo (orderDetailId, orderId, goodsId, goodsBarCode, goodsName, goodsUnit, goodsBid, goodsSellPrice, goodsQuantity, backQuantity, orderStatus, paymentMode, returnRefundFlg, insertDatetime, updateDatetime, delFlg, discountPrice, isModified) 
                                   VALUES (@orderDetailId, @orderId, @goodsId, @goodsBarCode, @goodsName, @goodsUnit, @goodsBid, @goodsSellPrice, @goodsQuantity, @backQuantity, @orderStatus, @paymentMode, @returnRefundFlg, @insertDatetime, @updateDatetime, @delFlg, @discountPrice, @isModified);";

            using (SQLiteConnection conn = new SQLiteConnection("Data Source=likedb.db;")) {
                conn.Open();

                using (SQLiteTransaction transaction = conn.BeginTransaction()) {
                    using (SQLiteCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = sqlStatement;

                        foreach (OrderDetailInfo orderDetailInfo in itemList) {

                            cmd.Parameters.AddWithValue("@orderDetailId", orderDetailInfo.orderDetailId);
                            cmd.Parameters.AddWithValue("@orderId", orderDetailInfo.orderId);
                            cmd.Parameters.AddWithValue("@goodsId", orderDetailInfo.goodsId);
                            cmd.Parameters.AddWithValue("@goodsBarCode", orderDetailInfo.goodsBarCode);
                            cmd.Parameters.AddWithValue("@goodsName", orderDetailInfo.goodsName);
                            cmd.Parameters.AddWithValue("@goodsUnit", orderDetailInfo.goodsUnit);
                            cmd.Parameters.AddWithValue("@goodsBid", orderDetailInfo.goodsBid);
                            cmd.Parameters.AddWithValue("@goodsSellPrice", orderDetailInfo.goodsSellPrice);
                            cmd.Parameters.AddWithValue("@goodsQuantity", orderDetailInfo.goodsQuantity);
                            cmd.Parameters.AddWithValue("@backQuantity", orderDetailInfo.backQuantity);
                            cmd.Parameters.AddWithValue("@orderStatus", orderDetailInfo.orderStatus);
                            cmd.Parameters.AddWithValue("@paymentMode", orderDetailInfo.paymentMode);
                            cmd.Parameters.AddWithValue("@returnRefundFlg", orderDetailInfo.returnRefundFlg);
                            // Both audit timestamps pass through Utils.JavaToUtc before binding;
                            // all the other columns go in as the object holds them.
                            cmd.Parameters.AddWithValue("@insertDatetime", Utils.JavaToUtc(orderDetailInfo.insertDatetime));
                            cmd.Parameters.AddWithValue("@updateDatetime", Utils.JavaToUtc(orderDetailInfo.updateDatetime));
                            cmd.Parameters.AddWithValue("@delFlg", orderDetailInfo.delFlg);
                            cmd.Parameters.AddWithValue("@discountPrice", orderDetailInfo.discountPrice);
                            // isModified is always written as "0" for detail rows, matching the
                            // order overloads.
                            cmd.Parameters.AddWithValue("@isModified", "0");

                            // Stores this detail's changed-row count.
                            resultList.Add(cmd.ExecuteNonQuery());
                        }
                    }
                    // Reached only when every detail executed successfully; otherwise disposal
                    // rolls the batch back.
                    transaction.Commit();
                }
            }

            // Returns the total of the per-detail counts from the committed batch.
            return resultList.Sum();
        }
    }
}
