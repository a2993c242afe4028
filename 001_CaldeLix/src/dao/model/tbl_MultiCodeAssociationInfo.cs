using System;

namespace CaldeLix {
    /// <summary>
    /// 多种条码绑定表操作类
    /// </summary>
    public class tbl_MultiCodeAssociationInfo {
        public string shopId { get; set; }          //门店Id
        /// <summary>
        /// Matches tbl_VirtualGoodsInfo.virtualGoodsId. Each row ties one goods barcode to that
        /// master code.
        /// </summary>
        public string virtualGoodsId { get; set; }  //主码
        public string goodsId { get; set; }         //商品码
        public string goodsName { get; set; }       //商品名
        public string goodsBarCode { get; set; }    //条形码
        public DateTime insertDatetime { get; set; } //数据插入日期
        public DateTime updateDatetime { get; set; } //数据更新日期
        /// <summary>
        /// Text flag: compare with the strings "0" and "1".
        /// </summary>
        public string delFlg { get; set; }              //删除标记【 0: 未删除， 1：已删除 】


    }
}
