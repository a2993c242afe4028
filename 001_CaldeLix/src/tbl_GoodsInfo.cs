/*
 * Data holder for one goods row: identifiers, barcode and scale PLU code, names and pinyin
 * initials, prices, stock and warning quantities, timestamps and a deletion flag.
 */
using System;

namespace CaldeLix
{
    public class tbl_GoodsInfo
    {
        public string shopId { get; set; }
        public string goodsId { get; set; }
        public string goodsBarCode { get; set; }
        /// <summary>
        /// 电子秤PLU识别码
        /// </summary>
        public string pluCode { get; set; }
        public string goodsName { get; set; }
        public string goodsShortName { get; set; }
        public string goodsFullName { get; set; }
        public string goodsFirstPinyin { get; set; }
        public string goodsPicture { get; set; }
        public string goodsBrand { get; set; }
        public string goodsSpecifications { get; set; }
        public string goodsManufacturer { get; set; }
        /// <summary>
        /// Nullable. The scale upload in DaHuaPluUploadHelper treats null as 1 and raises any value
        /// below 1 to 1.
        /// </summary>
        public int? goodsExpiryDate { get; set; }
        public string goodsClass { get; set; }
        public string goodsDivision { get; set; }
        public string goodsUnit { get; set; }
        public string goodsUnitStr { get; set; }
        /// <summary>
        /// The scale upload multiplies this by 200, rounds it and sends it as a field padded to six
        /// digits.
        /// </summary>
        public double goodsSellPrice { get; set; }
        public double goodsBid { get; set; }
        public double goodsVipSelPrice { get; set; }
        public DateTime bidDate { get; set; }
        /// <summary>
        /// Unlike the sell price, the reference price and the price-update time may be absent, so
        /// they are nullable.
        /// </summary>
        public double? goodsReferencePrice { get; set; }
        public double goodsQuantity { get; set; }
        public string commonProductFlg { get; set; }
        public DateTime? priceEtcUpdateDatetime { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }
        public double goodsWarningQuantity { get; set; }
    }
}
