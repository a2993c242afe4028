using CaldeLix.model;

namespace CaldeLix.modelv
{
    /// <summary>
    /// Same shape as SettlePluVM: Page_GoodsByClass also casts its DataContext to SettleVM.
    /// </summary>
    class SettleGoodClassVM : SettleVM
    {
        public new SettlePluM model { get; set; }

        public SettleGoodClassVM() { this.model = new SettlePluM(); }
    }
}
