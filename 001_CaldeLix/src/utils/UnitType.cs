namespace CaldeLix.utils
{
    /// <summary>
    /// 商品单位：0 为计件，Gram 为称重（与 goodsUnit 的 "0"/"1" 对应）。
    /// </summary>
    public enum UnitType
    {
        Gram = 1
    }
}
