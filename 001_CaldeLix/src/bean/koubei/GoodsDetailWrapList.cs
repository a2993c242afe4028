/*
 * Holds a list of GoodsDetail items under the goods_detail property name.
 */
using System.Collections.Generic;

namespace CaldeLix.bean.koubei
{
    /// <summary>
    /// 口碑订单商品明细
    /// </summary>
    public class GoodsDetailWrapList
    {
        public List<GoodsDetail> goods_detail { get; set; }
    }
}
