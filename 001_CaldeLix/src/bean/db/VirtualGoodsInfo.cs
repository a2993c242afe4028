using System;

namespace CaldeLix.bean.db
{
    /// <summary>
    /// Goods record for one shop. Prices are doubles, while both datetimes and delFlg are kept as
    /// strings with no parsing here.
    /// </summary>
    public class VirtualGoodsInfo
    {
        /// <summary>
        /// 门店管理番号
        /// </summary>
        public String shopId { get; set; }

        /// <summary>
        /// 商品管理番号
        /// </summary>
        public String virtualGoodsId { get; set; }

        /// <summary>
        /// 商品名
        /// </summary>
        public String virtualGoodsName { get; set; }

        /// <summary>
        /// 标准进价
        /// </summary>
        public double virtualGoodsBid { get; set; }

        /// <summary>
        /// 标准售价
        /// </summary>
        public double virtualGoodsSellPrice { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public String insertDatetime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public String updateDatetime { get; set; }

        /// <summary>
        /// 删除标志
        /// </summary>
        public String delFlg { get; set; }

        /// <summary>
        /// 商品Vip价格
        /// </summary>
        public double virtualGoodsVipSelPrice { get; set; }

        /// <summary>
        /// Leaves every string null and every price 0.
        /// </summary>
        public VirtualGoodsInfo()
        {
        }


    }
}
