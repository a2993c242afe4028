/*
 * Carries an order status as an identifier string and a text string; the constructor leaves both
 * null.
 */
namespace CaldeLix.bean.db
{
    public class OrderStatusInfo
    {
        /// <summary>
        /// 銷售單狀態
        /// </summary>
        public string orderStatusId { get; set; }
        public string orderStatus { get; set; }

        public OrderStatusInfo()
        {
            orderStatusId = null;
            orderStatus = null;
        }
    }
}
