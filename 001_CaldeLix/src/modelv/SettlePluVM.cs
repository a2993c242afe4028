using CaldeLix.model;

namespace CaldeLix.modelv
{
    /// <summary>
    /// Page_Plu also casts its DataContext to SettleVM, so this is a SettleVM; the page's own list
    /// and paging state are in the SettlePluM model.
    /// </summary>
    class SettlePluVM : SettleVM
    {
        public new SettlePluM model { get; set; }

        public SettlePluVM() { this.model = new SettlePluM(); }
    }
}
