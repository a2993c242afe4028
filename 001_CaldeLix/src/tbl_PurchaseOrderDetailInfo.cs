/*
 * Holds one line of a shop's purchase order: order and detail ids, the goods' id, barcode and
 * name, an optional purchase price, the ordered quantity as a double, timestamps and a delete
 * flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CaldeLix
{
    public class tbl_PurchaseOrderDetailInfo
    {
        public String shopId { get; set; }
        public String PurchaseOrderId { get; set; }
        public String PurchaseOrderDetailId { get; set; }
        public String goodsId { get; set; }
        public String goodsBarCode { get; set; }
        public String goodsName { get; set; }
        public Nullable<double> purchasePrice { get; set; }
        public double purchaseOrderQuantity { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public String delFlg { get; set; }
    }
}
