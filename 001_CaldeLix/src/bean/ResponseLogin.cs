
namespace CaldeLix.bean
{
    /// <summary>
    /// Keeps returnCode as a string, unlike the int code in purchase-order responses.
    /// </summary>
    public class ResponseLogin
    {

        /// <summary>
        /// 返却値
        /// </summary>
        public string returnCode { set; get; }
        /// <summary>
        /// 店舗名
        /// </summary>
        public string shopName { set; get; }
        /// <summary>
        /// メッセージ
        /// </summary>
        public string message { set; get; }
      

    }
}
