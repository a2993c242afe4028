/*
 * Checks that a permission object built for one shop and one role answers each permission code
 * from that role's flag column, and gives the role's name. Seed empties the database and writes
 * three codes for the shop, one row for another shop and the three role names; these are the rows
 * Create reads, so Seed must run before any Create call. The test then builds one object per role
 * and checks the yes/no answers code by code.
 */
using System;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// PERMISSION.Create as page_sync calls it after the download: the shop's permission rows and
    /// the role table come from likedb.db (fresh database of LikeDb).
    /// </summary>
    [Collection(LikeDbCollection.Name)]
    public class PermissionTests
    {
        const string Shop = "S00001";

        static void Seed()
        {
            LikeDb.Fresh();
            using (var db = new likedbEntities())
            {
                // owner: 003 015; manager: 015 059; clerk: 003
                db.tbl_PermissionManagerInfo.Add(Row(Shop, "003", "1", "0", "1"));
                db.tbl_PermissionManagerInfo.Add(Row(Shop, "015", "1", "1", "0"));
                db.tbl_PermissionManagerInfo.Add(Row(Shop, "059", "0", "1", "0"));
                // another shop's rows do not count
                db.tbl_PermissionManagerInfo.Add(Row("S00002", "059", "1", "1", "1"));
                db.tbl_RoleInfo.Add(new tbl_RoleInfo { roleId = PERMISSION.ROLE_OWNER, role = "店主" });
                db.tbl_RoleInfo.Add(new tbl_RoleInfo { roleId = PERMISSION.ROLE_MANAGER, role = "店长" });
                db.tbl_RoleInfo.Add(new tbl_RoleInfo { roleId = PERMISSION.ROLE_CLERK, role = "店员" });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Builds an undeleted row (delFlg "0") whose three flags are "1" or "0"; permissionName
        /// just repeats the code.
        /// </summary>
        static tbl_PermissionManagerInfo Row(string shopId, string id, string owner, string manager, string clerk)
        {
            return new tbl_PermissionManagerInfo
            {
                shopId = shopId, permissionId = id, permissionName = id, ownerFlag = owner, managerFlag = manager,
                clerkFlag = clerk, insertDatetime = DateTime.Now, updateDatetime = DateTime.Now, delFlg = "0"
            };
        }

        [LikeDbFact]
        public void RoleFlagDecidesEachCode()
        {
            Seed();
            var owner = PERMISSION.Create(Shop, PERMISSION.ROLE_OWNER);
            var manager = PERMISSION.Create(Shop, PERMISSION.ROLE_MANAGER);
            var clerk = PERMISSION.Create(Shop, PERMISSION.ROLE_CLERK);

            // Each array reads one role's flag down the codes 003, 015, 059; the owner's 1, 1, 0
            // are the seeded ownerFlag values.
            Assert.Equal(new[] { true, true, false }, new[] { owner.HasPermission("003"), owner.HasPermission("015"), owner.HasPermission("059") });
            Assert.Equal(new[] { false, true, true }, new[] { manager.HasPermission("003"), manager.HasPermission("015"), manager.HasPermission("059") });
            // The clerk's false for 059 and the owner's false for 059 show that the S00002 row,
            // whose flags are all "1", is ignored.
            Assert.Equal(new[] { true, false, false }, new[] { clerk.HasPermission("003"), clerk.HasPermission("015"), clerk.HasPermission("059") });
            // The label is the role text stored in tbl_RoleInfo for that role id.
            Assert.Equal("店长", manager.getRoleLabel());

            // an unknown role has no permission and shows its id; an unknown code is refused
            var unknown = PERMISSION.Create(Shop, "09");
            // Role "09" has no role row, so every code is refused and the label falls back to the
            // id itself.
            Assert.Equal(new[] { false, false, false }, new[] { unknown.HasPermission("003"), unknown.HasPermission("015"), unknown.HasPermission("059") });
            Assert.Equal("09", unknown.getRoleLabel());
            // Code "999" has no row for the shop, so even the owner is refused.
            Assert.False(owner.HasPermission("999"));
        }
    }
}
