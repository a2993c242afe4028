/*
 * Holds a purchase order list response: a numeric return code and a list of purchase order rows.
 * Each row carries its shop, order, goods, pricing, mail, state, creator and timestamp fields, and
 * can turn itself into a PurchaseOrderInfo model through convert, field by field.
 */
using CaldeLix.bean.db;
using System;
using System.Collections.Generic;

namespace CaldeLix.bean.response
{
    public class GetPurchaseOrderInfoList
    {
        public int returnCode { set; get; }
        public List<_PurchaseOrderInfo> purchaseOrderInfoList { set; get; }

        /// <summary>
        /// Starts with returnCode -1 and a null list, so a response whose fields are never set
        /// keeps those values, and callers must check for null before they iterate the list.
        /// </summary>
        public GetPurchaseOrderInfoList()
        {
            this.returnCode = -1;
            this.purchaseOrderInfoList = null;
        }

    }

    public class _PurchaseOrderInfo
    {
        public string shopId { set; get; }
        public string PurchaseOrderId { set; get; }
        public double goodsType { set; get; }
        public double purchaseOrderQuantity { set; get; }
        public double totalPurchasePrice { set; get; }
        public string supplier { set; get; }
        public string remark { set; get; }
        public string mailTo { set; get; }
        public string myMail { set; get; }
        public string firstGoodsName { set; get; }
        public string purchaseOrderState { set; get; }
        public string creator { set; get; }
        public DateTime createDateTime { set; get; }
        public DateTime submitDateTime { set; get; }
        public DateTime insertDatetime { set; get; }
        public DateTime updateDatetime { set; get; }
        public string delFlg { set; get; }

        /// <summary>
        /// Builds a PurchaseOrderInfo from two empty strings, then copies every field across; the
        /// four DateTime values go into its underscore-prefixed members.
        /// </summary>
        public PurchaseOrderInfo convert() {

            return new PurchaseOrderInfo("", "")
            {
                shopId = this.shopId,
                PurchaseOrderId = this.PurchaseOrderId,
                goodsType = this.goodsType,
                purchaseOrderQuantity = this.purchaseOrderQuantity,
                totalPurchasePrice = this.totalPurchasePrice,
                supplier = this.supplier,
                remark = this.remark,
                mailTo = this.mailTo,

                myMail = this.myMail,
                firstGoodsName = this.firstGoodsName,
                purchaseOrderState = this.purchaseOrderState,
                creator = this.creator,
                _createDateTime = this.createDateTime,
                _submitDateTime = this.submitDateTime,
                _insertDatetime = this.insertDatetime,
                _updateDatetime = this.updateDatetime,
                delFlg = this.delFlg,

            };
        }
        /// <summary>
        /// Leaves strings null, doubles at 0 and DateTimes at DateTime.MinValue until they are set.
        /// </summary>
        public _PurchaseOrderInfo()
        {
        

        }

    }
}
