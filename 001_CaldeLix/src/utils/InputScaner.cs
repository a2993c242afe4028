/*
 * Carries the text of a single barcode scan.
 */
namespace CaldeLix.utils
{
    /// <summary>
    /// 扫码枪一次扫描得到的条码
    /// </summary>
    public class InputScaner
    {
        public string barcode { get; set; }
    }
}
