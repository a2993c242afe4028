namespace CaldeLix
{
    /// <summary>
    /// 銷售單狀態: the two-digit code and its name.
    /// </summary>
    public class tbl_OrderStatus
    {
        public string orderStatusId { get; set; }
        public string orderStatus { get; set; }
    }
}
