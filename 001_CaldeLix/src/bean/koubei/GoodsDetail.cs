/*
 * One item of an Alipay goods_detail list: a local and an Alipay goods id, a name, a whole-number
 * quantity and a price kept as text.
 */
namespace CaldeLix.bean.koubei
{
    /// <summary>
    /// 支付宝 goods_detail 商品项
    /// </summary>
    public class GoodsDetail
    {
        public string goodsId { get; set; }
        public string alipayGoodsId { get; set; }
        public string goodsName { get; set; }
        public long quantity { get; set; }
        public string price { get; set; }
        public string body { get; set; }
        public string showUrl { get; set; }
    }
}
