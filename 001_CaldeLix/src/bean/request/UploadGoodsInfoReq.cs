/*
 * Request body for uploading one goods record: the GoodsInfo itself plus operator, hardware number
 * and operation form strings, all of which start null.
 */
using CaldeLix.bean.db;

namespace CaldeLix.bean.request
{
    public class UploadGoodsInfoReq
    {
        public GoodsInfo goodsInfo { get; set; }
        public string operatorId { get; set; }
        public string hardWareNumber { get; set; }
        public string operationForm { get; set; }

        public UploadGoodsInfoReq()
        {
            goodsInfo = null;
            operatorId = null;
            hardWareNumber = null;
            operationForm = null;
        }
    }
}
