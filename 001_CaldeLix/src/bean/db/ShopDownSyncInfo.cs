/*
 * Holds two private string sync timestamps, both set to null by the constructor.
 */
namespace CaldeLix.bean.db
{
    public class ShopDownSyncInfo
    {
        /* 最后下载数据的时间 */
        string lastDownloadSynTime { get; set; }

        /* 初始化的时间 */
        string initTime { get; set; }

        public ShopDownSyncInfo()
        {
            lastDownloadSynTime = null;
            initTime = null;
        }
    }
}
