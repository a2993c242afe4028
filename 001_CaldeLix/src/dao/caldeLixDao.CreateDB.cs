using System;
using System.IO;
using System.Data.SQLite;

namespace CaldeLix.dao
{
    public partial class caldeLixDao
    {
        /// <summary>
        /// 基本表作成. Runs the embedded likedb.schema.sql when likedb.db (in the working directory)
        /// has no tbl_GoodsInfo yet, as on a first start; an existing database is left to
        /// page_sync.updateDB, which upgrades older ones.
        /// </summary>
        public static void CreateDB()
        {
            using (var dbConnection = new SQLiteConnection("Data Source=likedb.db;"))
            {
                dbConnection.Open();
                using (var dbCmd = dbConnection.CreateCommand())
                {
                    dbCmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'tbl_GoodsInfo'";
                    if (Convert.ToInt64(dbCmd.ExecuteScalar()) > 0)
                    {
                        return;
                    }
                    using (var reader = new StreamReader(typeof(caldeLixDao).Assembly.GetManifestResourceStream("likedb.schema.sql")))
                    {
                        dbCmd.CommandText = reader.ReadToEnd();
                    }
                    dbCmd.ExecuteNonQuery();
                }
            }
        }
    }
}
