/*
 * Builds one user's permission set in a single pass. Create reads the shop's permission rows
 * through caldeLixDao, keeps the ids whose flag for the given role is "1", and looks up the role's
 * display name in tbl_RoleInfo. HasPermission and getRoleLabel only read that cached state, so
 * changes in the tables take effect only after a new Create.
 */
using CaldeLix.dao;
using System.Collections.Generic;
using System.Linq;

namespace CaldeLix.utils
{
    /// <summary>
    /// 权限管理。按店铺的权限表（tbl_PermissionManagerInfo）和用户角色判断权限：
    /// 角色 01 店主取 ownerFlag，02 店长取 managerFlag，03 店员取 clerkFlag；标志为 "1" 时有权限。
    /// 其他角色没有任何权限。
    /// </summary>
    public class PERMISSION
    {
        public const string ROLE_OWNER = "01";
        public const string ROLE_MANAGER = "02";
        public const string ROLE_CLERK = "03";

        private HashSet<string> permissionIds = new HashSet<string>();
        private string roleLabel;

        public static PERMISSION Create(string shopId, string role)
        {
            PERMISSION permission = new PERMISSION();
            List<tbl_PermissionManagerInfo> list = caldeLixDao.GetPermissionManagerInfoList(shopId);
            // A null list leaves the set empty, so every HasPermission check returns false.
            if (list != null)
            {
                foreach (tbl_PermissionManagerInfo info in list)
                {
                    // The match is exact, so a flag such as " 1" or "true" grants nothing.
                    if (GetFlag(info, role) == "1")
                    {
                        // Several rows with the same permission id collapse into one entry in the
                        // HashSet.
                        permission.permissionIds.Add(info.permissionId);
                    }
                }
            }

            // A separate database context is opened only for the role name and disposed before
            // Create returns.
            using (likedbEntities db = new likedbEntities())
            {
                tbl_RoleInfo roleInfo = db.tbl_RoleInfo.FirstOrDefault(c => c.roleId == role);
                // 角色表中没有时显示角色ID
                permission.roleLabel = roleInfo != null ? roleInfo.role : role;
            }
            return permission;
        }

        private static string GetFlag(tbl_PermissionManagerInfo info, string role)
        {
            switch (role)
            {
                case ROLE_OWNER:
                    return info.ownerFlag;
                case ROLE_MANAGER:
                    return info.managerFlag;
                case ROLE_CLERK:
                    return info.clerkFlag;
                default:
                    return null;
            }
        }

        public bool HasPermission(string permissionId)
        {
            // The lookup is exact and case-sensitive, e.g. "p01" does not match "P01".
            return permissionIds.Contains(permissionId);
        }

        public string getRoleLabel()
        {
            return roleLabel;
        }
    }
}
