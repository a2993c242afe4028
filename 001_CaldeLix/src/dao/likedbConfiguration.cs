using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace CaldeLix.dao
{
    /// <summary>
    /// Registers the SQLite provider for likedbEntities in code (EF finds this class in the
    /// context's assembly); .NET does not read DbProviderFactories from App.config. Both invariant
    /// names are needed: the SSDL names System.Data.SQLite.EF6, the store connection is a plain
    /// SQLiteConnection (System.Data.SQLite).
    /// </summary>
    public class likedbConfiguration : DbConfiguration
    {
        public likedbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            DbProviderServices services = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            SetProviderServices("System.Data.SQLite", services);
            SetProviderServices("System.Data.SQLite.EF6", services);
        }
    }
}
