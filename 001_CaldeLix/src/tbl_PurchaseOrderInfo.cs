namespace CaldeLix
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    /// <summary>
    /// Only goodsType and deliveryDate can be null; every other number or date always holds a
    /// value, zero or DateTime.MinValue when unset.
    /// </summary>
    public class tbl_PurchaseOrderInfo
    {

        public string shopId { get; set; }
        public string PurchaseOrderId { get; set; }

        /// <summary>
        /// 货物类型
        /// </summary>
        public int ? goodsType { get; set; }
        /// <summary>
        /// 采购量
        /// </summary>
        public double purchaseOrderQuantity { get; set; }
        /// <summary>
        /// 总采购价格
        /// </summary>
        public double totalPurchasePrice { get; set; }

        /// <summary>
        /// 要求交货日
        /// </summary>
        public DateTime ? deliveryDate { get; set; }

        /// <summary>
        /// 指定商家
        /// </summary>
        public string supplier { get; set; }

        /// <summary>
        /// 采购单内容
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 给商家的邮件
        /// </summary>
        public string mailTo { get; set; }   
        
        /// <summary>
        /// 发件人邮箱
        /// </summary>
        public string myMail { get; set; }

        /// <summary>
        /// 商品第1个的名称
        /// </summary>
        public string firstGoodsName { get; set; }
        public string purchaseOrderState { get; set; }
        /// <summary>
        /// 采购人
        /// </summary>
        public string creator { get; set; }

        /// <summary>
        /// 采购单创建时间
        /// </summary>
        public DateTime createDateTime { get; set; }

        /// <summary>
        /// 提交邮件时间
        /// </summary>
        public DateTime submitDateTime { get; set; }


        /// <summary>
        /// These three bookkeeping fields sit beside the purchase order data and, like the other
        /// dates, are never null.
        /// </summary>
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }


    }

}
