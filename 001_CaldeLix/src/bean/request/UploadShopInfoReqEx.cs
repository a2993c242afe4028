/*
 * Builds an extended upload request from an UploadShopInfoReq. It copies the shop and tablet
 * identifiers and rebuilds the order and order-detail rows as OrderInfo and OrderDetailInfo
 * objects. The goods and storage lists are left null.
 */
using System.Collections.Generic;
using CaldeLix.bean.db;

namespace CaldeLix.bean.request
{
    public class UploadShopInfoReqEx
    {
        // シリアライズされるフィールド
        // シリアライズせずにローカルのみで保持するフィールド
        public string shopId { get; set; }
        public string tabletSerialnNumber { get; set; } // バーコードをタブレット毎に一位にする	
        public List<GoodsInfo> goodsInfoList { get; set; } // 商品情報テーブル情報
        public List<OrderInfo> orderInfoList { get; set; } // 取引情報テーブル情報	
        public List<OrderDetailInfo> orderDetailInfoList { get; set; } // 取引明細情報テーブル情報	
        public List<StorageInfo> storageInfoList { get; set; } // 入庫情報テーブル情報	

        public UploadShopInfoReqEx( UploadShopInfoReq reg)
        {
            this.shopId = reg.shopId;
            this.tabletSerialnNumber = reg.tabletSerialnNumber;

            // The goods list is not taken from reg; it stays null whatever the source holds.
            this.goodsInfoList = null;

            // 取引情報テーブル情報	
            this.orderInfoList = null;

            // A null source list leaves orderInfoList null rather than empty, so readers must
            // check for null. An empty source gives an empty list.
            if (reg.orderInfoList != null)
            {
                this.orderInfoList = new List<OrderInfo>();

                // Each element is cast to tbl_OrderInfo and wrapped in its own OrderInfo, keeping
                // source order.
                foreach (tbl_OrderInfo r in reg.orderInfoList)
                {
                    OrderInfo order = new OrderInfo(r);
                    this.orderInfoList.Add(order);
                }
            }

            this.orderDetailInfoList = null;

            // 取引明細情報テーブル情報	
            if (reg.orderDetailInfoList != null)
            {
                this.orderDetailInfoList = new List<OrderDetailInfo>();

                foreach (tbl_OrderDetailInfo r in reg.orderDetailInfoList)
                {
                    OrderDetailInfo orderDetail = new OrderDetailInfo(r);
                    this.orderDetailInfoList.Add(orderDetail);
                }
            }

            // Storage rows are never copied, so this list is always null.
            this.storageInfoList = null;

        }
    }
}
