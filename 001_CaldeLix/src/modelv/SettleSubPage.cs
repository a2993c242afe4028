namespace CaldeLix.modelv
{
    /// <summary>
    /// The checkout sub-page shown in Page_Settle's centre frame.
    /// </summary>
    public enum SettleSubPage
    {
        ORDER,
        PAGE_GOODS_CLASS,
        PLU
    }
}
