/*
 * Holds one port choice: its name and its display text.
 */
namespace CaldeLix.bean.com
{
    /// <summary>
    /// 端口选择项：端口名（如 COM3、LPT1）和显示文字
    /// </summary>
    public class ComInfo
    {
        public string name { get; set; }
        public string text { get; set; }
    }
}
