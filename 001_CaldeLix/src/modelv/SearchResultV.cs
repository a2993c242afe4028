/*
 * A search-result model that reuses PageGoodsM unchanged.
 */
namespace CaldeLix.modelv
{
    using CaldeLix.model;
    using System.Runtime.CompilerServices;

    public class SearchResultV : PageGoodsM
    {
        public SearchResultV()
        {
        }
    }
}
