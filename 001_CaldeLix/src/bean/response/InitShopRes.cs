/*
 * Holds the reply to a shop initialization request: a return code, the shop name and a message.
 */
namespace CaldeLix.bean.response
{
    public class InitShopRes
    {
        /// <summary>
        /// 返回码；0表示成功；-1表示校验错误；-2表示账号异常；-3账号过期；-4数据错误；其它为失败
        /// </summary>
        public int returnCode
        {
            get;
            set;
        }

        public string shopName
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }


        /// <summary>
        /// Starts at -1 with null text, so a reply that is never filled in reads as a check
        /// failure.
        /// </summary>
        public InitShopRes()
        {
            this.returnCode = -1;
            this.shopName = null;
            this.message = null;
        }
    }
}
