/*
 * Request body that pairs the shop id and the device serial with the order rows and order detail
 * rows to upload.
 */
using System.Collections.Generic;

namespace CaldeLix.bean.request
{
    /// <summary>
    /// 上传会计信息：前回同期以降に変更された取引・取引明細（UploadShopInfoReqEx に変換して送信）
    /// </summary>
    public class UploadShopInfoReq
    {
        public string shopId { get; set; }
        public string tabletSerialnNumber { get; set; } // バーコードをタブレット毎に一位にする
        public List<tbl_OrderInfo> orderInfoList { get; set; } // 取引情報テーブル情報
        public List<tbl_OrderDetailInfo> orderDetailInfoList { get; set; } // 取引明細情報テーブル情報
    }
}
