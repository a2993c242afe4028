namespace CaldeLix
{
    /// <summary>
    /// Payment mode id and its name.
    /// </summary>
    public class tbl_PaymentMode
    {
        public string paymentModeId { get; set; }
        public string paymentMode { get; set; }
    }
}
