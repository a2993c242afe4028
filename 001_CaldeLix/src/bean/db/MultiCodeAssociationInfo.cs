namespace CaldeLix.bean.db
{
    /// <summary>
    /// 多种条码绑定（服务器下发）
    /// </summary>
    public class MultiCodeAssociationInfo
    {
        public string shopId { get; set; }          //门店Id
        public string virtualGoodsId { get; set; }  //主码
        public string goodsId { get; set; }         //商品码
        public string goodsName { get; set; }       //商品名
        public string goodsBarCode { get; set; }    //条形码
        /// <summary>
        /// delFlg is a string, so compare it with "0" or "1" as text, not as a number.
        /// </summary>
        public string delFlg { get; set; }          //删除标记【 0: 未删除， 1：已删除 】
    }
}
