/*
 * Plain data holder that pairs a role identifier with its role name.
 */
namespace CaldeLix
{
    public class tbl_RoleInfo
    {
        public string roleId { get; set; }
        public string role { get; set; }
    }
}
