/*
 * Row shape for one shop permission, with one flag for each role (owner, manager, clerk), insert
 * and update times, and a deletion flag.
 */
using System;


namespace CaldeLix
{
    public class tbl_PermissionManagerInfo
    {
        public string shopId { get; set; }
        public string permissionId { get; set; }
        public string permissionName { get; set; }
        public string ownerFlag { get; set; }
        public string managerFlag { get; set; }
        public string clerkFlag { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }
    }
}
