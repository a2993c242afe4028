using System;

namespace CaldeLix {
    /// <summary>
    /// 虚拟商品主表操作类
    /// </summary>
    public class tbl_VirtualGoodsInfo {
        public string shopId { get; set; }          //门店Id
        /// <summary>
        /// tbl_MultiCodeAssociationInfo links barcodes to an item through this key.
        /// </summary>
        public string virtualGoodsId { get; set; }  //主码
        public string virtualGoodsName { get; set; }//商品名
        public double virtualGoodsBid { get; set; } //成本价
        public double virtualGoodsSellPrice { get; set; }//售货价
        public DateTime insertDatetime { get; set; } //数据插入日期
        public DateTime updateDatetime { get; set; } //数据更新日期
        /// <summary>
        /// Stored as text, so compare with the strings "0" and "1".
        /// </summary>
        public string delFlg { get; set; }              //删除标记【 0: 未删除， 1：已删除 】
        public double virtualGoodsVipSelPrice { get; set; }//虚拟商品vip价格
    }
}
