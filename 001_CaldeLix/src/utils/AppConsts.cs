namespace CaldeLix.utils
{
    /// <summary>
    /// 数据访问用常量
    /// </summary>
    public static class AppConsts
    {
        // 商品检索类型（1 为其他检索，走 default 分支）
        public enum SearchType
        {
            ST_Plu = 2,
            ST_isWarning = 3,
            ST_NotRegiste = 4,
            ST_notPlu = 5
        }

        public const string DELFLG_FALSE = "0";
    }
}
