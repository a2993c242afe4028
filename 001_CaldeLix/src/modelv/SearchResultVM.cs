/*
 * Exposes a SearchResultV as model, created in the constructor so it starts non-null.
 */
namespace CaldeLix.modelv
{
    using CaldeLix.model;
    using System.Runtime.CompilerServices;

    public class SearchResultVM
    {
        public SearchResultVM()
        {
            this.model = new SearchResultV();
        }

        public SearchResultV model { get; set; }
    }
}
