namespace CaldeLix.bean.db
{
    /// <summary>
    /// Pairs a role identifier with its role text, as the server sends it.
    /// </summary>
    public class RoleInfo
    {
        public string roleId { get; set; }
        public string role { get; set; }
    }
}
