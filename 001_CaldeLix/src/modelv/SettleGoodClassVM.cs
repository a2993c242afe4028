namespace CaldeLix.modelv
{
    /// <summary>
    /// Same as SettlePluVM (a SettleVM with the SettlePluM list and paging): Page_GoodsByClass also
    /// casts its DataContext to SettleVM.
    /// </summary>
    class SettleGoodClassVM : SettlePluVM
    {
    }
}
