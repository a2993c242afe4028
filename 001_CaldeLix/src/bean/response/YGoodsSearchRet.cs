/*
 * Holds a goods search result: a total count plus a list of YGoodsInfo rows.
 */
namespace CaldeLix.bean.response
{
    using System.Runtime.CompilerServices;

    public class YGoodsSearchRet
    {
        public int total { get; set; }

        public System.Collections.Generic.List<YGoodsInfo> rows { get; set; }
    }
}
