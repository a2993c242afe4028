/*
 * Holds one product row: a numeric id, the barcode, name, brand and other descriptive text, an
 * optional reference price, class and division ids, insert and update times, and a delete flag
 * stored as a string.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CaldeLix
{
    public class tbl_ProductInfo
    {
        public int productId { get; set; }
        public String productBarCode { get; set; }
        public String productName { get; set; }
        public String productBrand { get; set; }
        public String productVender { get; set; }
        /// <summary>
        /// Nullable, so a product can have no reference price.
        /// </summary>
        public Nullable<double> productReferencePrice { get; set; }
        public String productSpecificMode { get; set; }
        public String productCountry { get; set; }
        public String productPrefix { get; set; }
        public String productAddr { get; set; }
        public String productGtin { get; set; }
        public String classId { get; set; }
        public String divisionId { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public String delFlg { get; set; }
    }
}
