/*
 * Entity Framework context for the likedb database, with one DbSet property per mapped table,
 * including the cashier sync status, order, goods, user, VIP and config tables. It works
 * database-first: the model and table mapping come from the named connection string rather than
 * from code, so queries and saves go through these sets. Each DbSet is the entry point for LINQ
 * queries against its table.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace CaldeLix
{
    public class likedbEntities : DbContext
    {
        /// <summary>
        /// "name=likedbEntities" makes EF look up a connection string with that name in the
        /// application config file; without that entry, construction fails.
        /// </summary>
        public likedbEntities()
            : base("name=likedbEntities")
        {
        }

        /// <summary>
        /// Throwing here stops EF from building a model from the classes by convention. The context
        /// must get its model from the mapping named in the connection string, and any attempt to
        /// use code-first generation fails loudly.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// Each set is typed by an entity class whose properties map to that table's columns, such
        /// as tbl_StorageDetail.
        /// </summary>
        public DbSet<tbl_CashierSyncStatus> tbl_CashierSyncStatus { get; set; }
        public DbSet<tbl_ClassInfo> tbl_ClassInfo { get; set; }
        public DbSet<tbl_DivisionInfo> tbl_DivisionInfo { get; set; }
        public DbSet<tbl_GoodsInfo> tbl_GoodsInfo { get; set; }
        public DbSet<tbl_MessageDetail> tbl_MessageDetail { get; set; }
        public DbSet<tbl_OrderDetailInfo> tbl_OrderDetailInfo { get; set; }
        public DbSet<tbl_OrderInfo> tbl_OrderInfo { get; set; }
        public DbSet<tbl_OrderStatus> tbl_OrderStatus { get; set; }
        public DbSet<tbl_PasswordInfo> tbl_PasswordInfo { get; set; }
        public DbSet<tbl_PaymentMode> tbl_PaymentMode { get; set; }
        public DbSet<tbl_PersonInfo> tbl_PersonInfo { get; set; }
        public DbSet<tbl_ProductInfo> tbl_ProductInfo { get; set; }
        public DbSet<tbl_RoleInfo> tbl_RoleInfo { get; set; }
        public DbSet<tbl_ShopInfo> tbl_ShopInfo { get; set; }
        public DbSet<tbl_StorageDetail> tbl_StorageDetail { get; set; }
        public DbSet<tbl_UserInfo> tbl_UserInfo { get; set; }
        public DbSet<tbl_PermissionManagerInfo> tbl_PermissionManagerInfo { get; set; }
        public DbSet<tbl_PurchaseOrderInfo> tbl_PurchaseOrderInfo { get; set; }
        public DbSet<tbl_PurchaseOrderDetailInfo> tbl_PurchaseOrderDetailInfo { get; set; }
        public DbSet<tbl_MultiCodeAssociationInfo> tbl_MultiCodeAssociationInfo { get; set; }
        public DbSet<tbl_VirtualGoodsInfo> tbl_VirtualGoodsInfo { get; set; }
        public DbSet<tbl_VipInfo> tbl_VipInfo { get; set; }
        public DbSet<tbl_Config> tbl_Config { get; set; }
    }
}
