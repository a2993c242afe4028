/*
 * Holds one goods record from a response: shop codes, member and retail prices, selling unit,
 * name, barcode, sequence number and specification.
 */
namespace CaldeLix.bean.response
{
    public class YGoodsInfo
    {
        public string DDDW_SHOPID { get; set; } // 档口编码

        public string SHOPID { get; set; } // 档口编码

        public double MPRICE { get; set; } // 会员价

        public double SPRICE { get; set; } // 零售价

        public string SELLUNIT { get; set; } // 单位

        public string NAME { get; set; } // 商品名称

        public string BARCODE { get; set; } // 条码

        public int RN { get; set; } // 序号

        public string SPEC { get; set; } // 规格
    }
}
