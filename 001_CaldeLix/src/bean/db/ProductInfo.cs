/*
 * Holds the descriptive fields of a single product as a plain data object; its only behaviour is a
 * constructor that gives every property a fixed starting value before anything else fills it in.
 */
namespace CaldeLix.bean.db
{
    public class ProductInfo
    {
        //商品ID
        private int productId { get; set; }
        //商品条码
        private string productBarCode { get; set; }
        //商品名称
        private string productName { get; set; }
        //商品品牌
        private string productBrand { get; set; }
        //商品供应商
        private string productVender { get; set; }
        //商品参考售价
        private double productReferencePrice { get; set; }
        //商品规格
        private string productSpecificMode { get; set; }
        //商品原产地
        private string productCountry { get; set; }
        //商品产地
        private string productPrefix { get; set; }
        //产地说明
        private string productAddr { get; set; }
        //商品GTIN
        private string productGtin { get; set; }
        //商品类别
        private string classId { get; set; }
        //商品区分
        private string divisionId { get; set; }
        //创建时间
        private string insertDatetime { get; set; }
        //更新时间
        private string updateDatetime { get; set; }
        //是否删除
        private string delFlg { get; set; }
        /// <summary>
        /// Assigns all sixteen properties in turn, so a new instance always begins from the same
        /// known state wherever it is created.
        /// </summary>
        public ProductInfo()
        {
            // Starts at -1 rather than the int default of 0, so an object whose id was never
            // assigned can be told apart from one holding id 0.
            this.productId = -1;
            this.productBarCode = null;
            this.productName = null;
            this.productBrand = null;
            this.productVender = null;
            // The reference price starts at zero, while the timestamps and delete flag below stay
            // null rather than empty strings until given values.
            this.productReferencePrice = 0;
            this.productSpecificMode = null;
            this.productCountry = null;
            this.productPrefix = null;
            this.productAddr = null;
            this.productGtin = null;
            this.classId = null;
            this.divisionId = null;
            this.insertDatetime = null;
            this.updateDatetime = null;
            this.delFlg = null;
        }
    }
}
