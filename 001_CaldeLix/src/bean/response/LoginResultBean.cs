/*
 * Response data: a login result with return code, message and shop identifier, and a
 * download-status result carrying a return code and synchronization status.
 */
using System.Xml.Serialization;

namespace CaldeLix.bean.response
{
    public class LoginResultBean
    {
        public int returnCode { get; set; }

        public string message { get; set; }

        public string shopId { get; set; }
    }

    // 获取初始化数据返回结果
    public class GetDownloadStatusRes
    {
        /// <summary>
        /// 返回码
        /// </summary>
        public int returnCode { get; set; }
        

        public CaldeLix.bean.db.SyncStatusInfo statusInfo { get; set; }
        
        public GetDownloadStatusRes()
        {
            // Starts at -1 with no status info until a caller assigns real values.
            this.returnCode = -1;
            this.statusInfo = null;            
        }
    }
}
