using CaldeLix.model;

namespace CaldeLix.modelv
{
    /// <summary>
    /// Page_Print also casts its DataContext to SettleVM, so this is a SettleVM; the print totals
    /// are in the PagePrintM model.
    /// </summary>
    class PagePrintVM : SettleVM
    {
        public new PagePrintM model { get; set; }

        public PagePrintVM() { this.model = new PagePrintM(); }
    }
}
