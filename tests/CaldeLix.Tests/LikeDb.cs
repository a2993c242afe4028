using System;
using System.Data.SQLite;
using System.IO;
using System.Runtime.InteropServices;
using CaldeLix.dao;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// A test that needs likedb.db. It reports skipped where the native library of
    /// System.Data.SQLite 1.0.115.5 cannot load (the package ships none for Arm).
    /// </summary>
    public sealed class LikeDbFactAttribute : FactAttribute
    {
        static readonly string reason = NativeMissing();

        public LikeDbFactAttribute()
        {
            if (reason != null)
                Skip = reason;
        }

        static string NativeMissing()
        {
            try
            {
                using (var cn = new SQLiteConnection("Data Source=:memory:"))
                    cn.Open();
                return null;
            }
            catch (Exception ex)
            {
                return "System.Data.SQLite native library not loadable on " + RuntimeInformation.ProcessArchitecture + ": " + ex.GetType().Name;
            }
        }
    }

    /// <summary>
    /// Every class that touches likedb.db joins this collection, so they never run in parallel.
    /// </summary>
    [CollectionDefinition(Name)]
    public class LikeDbCollection
    {
        public const string Name = "likedb";
    }

    public static class LikeDb
    {
        /// <summary>
        /// Starts from an empty database made by the program's own first-start code: the program
        /// and EF open the relative likedb.db in the working directory (the test output folder).
        /// </summary>
        public static void Fresh()
        {
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            File.Delete("likedb.db");
            caldeLixDao.CreateDB();
        }
    }
}
