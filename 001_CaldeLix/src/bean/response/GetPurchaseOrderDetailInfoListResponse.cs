/*
 * Defines the response for a purchase-order-detail list request: a return code plus rows of
 * _PurchaseOrderDetailInfo. The convert method maps each row into a PurchaseOrderDetailInfo field
 * by field, so callers can turn received rows into that type.
 */
using System;
using System.Collections.Generic;
using CaldeLix.bean.db;

namespace CaldeLix.bean.response
{
    public class GetPurchaseOrderDetailInfoList
    {
        // シリアライズされるフィールド
        public int returnCode { get; set; }
        public List<_PurchaseOrderDetailInfo> purchaseOrderDetailInfoList { get; set; } // 発注予定明細テーブル情報

        public GetPurchaseOrderDetailInfoList()
        {
            // The return code starts at -1 and the list at null; these are the values a reader
            // sees until something assigns them.
            this.returnCode = -1;
            this.purchaseOrderDetailInfoList = null;
        }
    }

    public class _PurchaseOrderDetailInfo
    {
        public string shopId { get; set; } // 店舗ＩＤ
        public string PurchaseOrderId { get; set; } // 発注予定ＩＤ
        public string PurchaseOrderDetailId { get; set; } // 発注予定明細ＩＤ
        public string goodsId { get; set; } // 商品ＩＤ
        public string goodsBarCode { get; set; }        // 商品バーコード
        public string goodsName { get; set; } // 商品名
        public double purchasePrice { get; set; } // 仕入単価
        public double purchaseOrderQuantity { get; set; } // 発注数
        /// <summary>
        /// An unset DateTime reads as DateTime.MinValue, and convert passes that value on
        /// unchanged.
        /// </summary>
        public DateTime insertDatetime { get; set; } // 登録日時
        public DateTime updateDatetime { get; set; } // 更新日時
        public string delFlg { get; set; } // 削除フラグ

        /// <summary>
        /// Each call creates a new PurchaseOrderDetailInfo. The two timestamps go to its
        /// _insertDatetime and _updateDatetime members, and every other value goes to the property
        /// of the same name. Adding a field here without adding it to the initializer means convert
        /// silently drops it.
        /// </summary>
        public PurchaseOrderDetailInfo convert()
        {
            return new PurchaseOrderDetailInfo()
            {
                shopId = this.shopId,
                PurchaseOrderId = this.PurchaseOrderId,
                PurchaseOrderDetailId = this.PurchaseOrderDetailId,
                goodsId = this.goodsId,
                goodsBarCode = this.goodsBarCode,
                goodsName = this.goodsName,
                purchasePrice = this.purchasePrice,
                purchaseOrderQuantity = this.purchaseOrderQuantity,
                _insertDatetime = this.insertDatetime,
                _updateDatetime = this.updateDatetime,
                delFlg = this.delFlg,
            };
        }
    }
}
