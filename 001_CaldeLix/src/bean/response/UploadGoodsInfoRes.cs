/*
 * Result of uploading one goods record.
 */
using CaldeLix.bean.db;

namespace CaldeLix.bean.response
{
    public class UploadGoodsInfoRes
    {
        public int returnCode { get; set; }
        public int existCode { get; set; }
        public GoodsInfo goodsInfo { get; set; }

        public UploadGoodsInfoRes()
        {
            // The defaults read as failure until they are set: returnCode -1, existCode 0 and a
            // null record.
            returnCode = -1;
            existCode = 0;
            goodsInfo = null;
        }

    }
}
