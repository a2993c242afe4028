/*
 * Deserialisation shape of the label template list: one download prefix and, for each template,
 * its name and an integer version.
 */
using System.Collections.Generic;

namespace CaldeLix.bean
{
    /// <summary>
    /// 价签模板列表（label/list.json）：url 为下载地址前缀，list 为各模板及版本
    /// </summary>
    public class LabelInfo
    {
        public string url { get; set; }
        public List<LabelVer> list { get; set; }
    }

    public class LabelVer
    {
        public string name { get; set; }
        public int ver { get; set; }
    }
}
