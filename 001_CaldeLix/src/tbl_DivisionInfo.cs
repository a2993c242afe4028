namespace CaldeLix
{
    using System;

    /// <summary>
    /// 科目, the sub-category of a class (classId is the 父分类).
    /// </summary>
    public class tbl_DivisionInfo
    {
        public string classId { get; set; }
        public string divisionId { get; set; }
        public string divisionName { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }
    }
}
