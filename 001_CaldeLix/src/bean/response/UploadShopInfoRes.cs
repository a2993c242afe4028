namespace CaldeLix.bean.response
{
    /// <summary>
    /// POST /likeServer/uploadShopInfo/{shopId} 的返回
    /// </summary>
    public class UploadShopInfoRes
    {
        /// <summary>
        /// 返回码；0表示成功；其它为失败
        /// </summary>
        public int returnCode { get; set; }

        public string message { get; set; }

        public UploadShopInfoRes()
        {
            // Defaults to -1, so a reply that never sets returnCode reads as failure.
            this.returnCode = -1;
            this.message = null;
        }
    }
}
