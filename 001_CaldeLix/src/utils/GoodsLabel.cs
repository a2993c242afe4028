/*
 * Describes a printable goods label template read from a JSON file: page size, grid position,
 * margins, font, a background picture and one positioned LabelItem for each goods field. Create
 * parses the file with RestSharp's SimpleJson and resolves the picture under a relative label/
 * folder. loadGoodsInfo then copies one goods record's values into the items' context text.
 * LabelItem holds one field's box, font and alignment, and PageMargin holds the page margins.
 */
using CaldeLix.bean.db;
using CaldeLix.utils;
using RestSharp;
using System;
using System.IO;

namespace CaldeLix.utils
{
    public class GoodsLabel
    {
        public string id { get; set; }
        public int ver { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int row { get; set; }
        public int col { get; set; }
        public string name { get; set; }
        public string fname { get; set; }
        public string pic { get; set; }
        public Uri imSrc { get; set; }
        public PageMargin margin { get; set; }
        /// <summary>
        /// Starts as 微软雅黑; a fontName given in the template replaces it.
        /// </summary>
        private string _fontName = "微软雅黑";
        public string fontName { get { return _fontName; } set { _fontName = value; } }
        public LabelItem goodsName { get; set; }
        public LabelItem goodsBarcode { get; set; }
        public LabelItem goodsSellPrice { get; set; }
        public LabelItem goodsVipSelPrice { get; set; }
        public LabelItem goodsUnit { get; set; }
        public LabelItem goodsGrade { get; set; }
        public LabelItem goodsPlace { get; set; }
        public LabelItem goodsSpecifications { get; set; }

        public LabelItem goodsManufacturer { get; set; }

        public static GoodsLabel Create(string file)
        {
            // ReadAllText throws when the file is missing, and the exception is not caught here.
            String contents = System.IO.File.ReadAllText(file);
            object desziralizeObject = (object)RestSharp.SimpleJson.DeserializeObject(contents, typeof(GoodsLabel));
            GoodsLabel label = (GoodsLabel)desziralizeObject;
            // The picture path is resolved against the process's current directory, not the
            // template's folder.
            string picFileName = "label/" + label.pic;
            // Neither imSrc nor fname is set here when the picture file is absent.
            if (System.IO.File.Exists(picFileName))
            {
                FileInfo finfo = new FileInfo(picFileName);
                // FullName gives an absolute path, which the Uri(string) constructor needs.
                label.imSrc = new Uri(finfo.FullName);
                label.fname = file;
            }
            return label;
        }

        /// <summary>
        /// A null record leaves every item unchanged. The barcode, name, sell price and unit items
        /// are written without a null check, so the template has to define them. The VIP price,
        /// specifications and manufacturer items are optional and are skipped when absent.
        /// </summary>
        public void loadGoodsInfo(GoodsInfo goodsInfo)
        {
            if (goodsInfo != null)
            {
                this.goodsBarcode.context = goodsInfo.goodsBarCode;
                this.goodsName.context = goodsInfo.goodsName;
                // "F" uses the culture's default of two decimals, so 12.5 becomes 12.50.
                this.goodsSellPrice.context = goodsInfo.goodsSellPrice.ToString("F");
                if (goodsVipSelPrice != null)
                {
                    // A VIP price of 0 or less is printed as empty text rather than 0.00.
                    if (goodsInfo.goodsVipSelPrice > 0)
                    {
                        this.goodsVipSelPrice.context = goodsInfo.goodsVipSelPrice.ToString("F");
                    }
                    else
                    {
                        this.goodsVipSelPrice.context = "";
                    }
                }
                if (this.goodsSpecifications != null)
                {
                    if (string.IsNullOrEmpty(goodsInfo.goodsSpecifications))
                    {
                        this.goodsSpecifications.context = "";
                    }
                    else
                    {
                        this.goodsSpecifications.context = goodsInfo.goodsSpecifications;
                    }
                }
                if (this.goodsManufacturer != null)
                {
                    if (string.IsNullOrEmpty(goodsInfo.goodsManufacturer))
                    {
                        this.goodsManufacturer.context = "";
                    }
                    else
                    {
                        this.goodsManufacturer.context = goodsInfo.goodsManufacturer;
                    }
                }

                if (string.IsNullOrEmpty(goodsInfo.goodsUnitStr))
                {
                    // When there is no unit string, goodsUnit 0 selects the count unit constant
                    // and any other value selects the weight unit constant.
                    this.goodsUnit.context = goodsInfo.goodsUnit == 0 ? Consts.GOODS_UNIT_COUNT : Consts.GOODS_UNIT_WEIGHT;
                }
                else
                {
                    this.goodsUnit.context = goodsInfo.goodsUnitStr;
                }
            }
        }
    }

    /// <summary>
    /// One positioned text field. context holds its text once loadGoodsInfo has run; font_style and
    /// align are plain ints that are not interpreted here.
    /// </summary>
    public class LabelItem
    {
        public int left { get; set; }
        public int top { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int font_size { get; set; }
        private int _font_style;
        public int font_style { get { return _font_style; } set { _font_style = value; } }
        public string context { get; set; }
        public int align { get; set; }
    }
    /// <summary>
    /// Page margins as four integer offsets.
    /// </summary>
    public class PageMargin
    {
        public int left { get; set; }
        public int top { get; set; }
        public int right { get; set; }
        public int bottom { get; set; }
    }
}
