/*
 * Holds one class row: string classId and className, insert and update times and a delFlg string,
 * nothing else.
 */
namespace CaldeLix
{
    using System;

    /// <summary>
    /// 商品分类
    /// </summary>
    public class tbl_ClassInfo
    {
        public string classId { get; set; }
        public string className { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }
    }
}
