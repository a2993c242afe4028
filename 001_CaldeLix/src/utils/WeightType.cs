namespace CaldeLix.utils
{
    /// <summary>
    /// 电子秤的使用方式：0 为串口称重，Barcode 为条码秤（打印带重量的条码）。设定保存在 KEY_WEIGHT_TYPE。
    /// </summary>
    public enum WeightType
    {
        Barcode = 1
    }
}
