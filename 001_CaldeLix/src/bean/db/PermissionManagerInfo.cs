/*
 * Holds one shop's permission entry with separate owner, manager and clerk flags. Every field,
 * including the timestamps and the delete flag, is a string.
 */
namespace CaldeLix.bean.db
{
    using System.Runtime.CompilerServices;

    public class PermissionManagerInfo
    {
        public string shopId { get; set; }

        public string permissionId { get; set; }

        public string permissionName { get; set; }

        public string ownerFlag { get; set; }

        public string managerFlag { get; set; }

        public string clerkFlag { get; set; }

        public string insertDatetime { get; set; }

        public string updateDatetime { get; set; }

        public string delFlg { get; set; }
    }
}
