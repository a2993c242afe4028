/*
 * Holds one sync status record: shop id, tablet serial number, an operation code, a status code, a
 * message and a row count. It is built by the constructor and rendered by toString into one
 * bracketed, labelled line for output.
 */
namespace CaldeLix.bean.db
{
    public class SyncStatusInfo
    {
        /// <summary>
        /// 店铺Id
        /// </summary>
        public string shopId { get; set; }

        /// <summary>
        /// 平板设备号
        /// </summary>
        public string tabletSerialnNumber { get; set; }

        /// <summary>
        /// 操作
        /// </summary>
        public int operation { get; set; }

        /// <summary>
        /// 操作状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 提示文案
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 当前数据大小（行数）
        /// </summary>
        public int shopInfoSize { get; set; }

        /// <summary>
        /// Sets every field explicitly: the strings to null and the counts to zero.
        /// </summary>
        public SyncStatusInfo()
        {
            this.shopId = null;
            this.tabletSerialnNumber = null;
            this.operation = 0;
            this.status = 0;
            this.message = null;
            this.shopInfoSize = 0;
        }

        /// <summary>
        /// The lowercase name makes this a separate method from ToString, so it must be called by
        /// name. Null strings concatenate as empty, so shopId "S1" with a null message gives
        /// 店铺ID：【S1】…文案：【】.
        /// </summary>
        public string toString()
        {
            string retStr = "";
            retStr = "店铺ID：【";
            retStr += shopId + "】";

            retStr += "平板设备号：【";
            retStr += tabletSerialnNumber + "】";

            retStr += "当前操作ID：【";
            retStr += operation + "】";

            retStr += "当前操作状态：【";
            retStr += status + "】";

            retStr += "文案：【";
            retStr += message + "】";

            retStr += "数据大小：【";
            retStr += shopInfoSize + "】";

            return retStr;
        }
    }
    

}
