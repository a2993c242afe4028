/*
 * Carries one division record with a parent class id, its own id and name, two timestamps and a
 * delete flag. All values, including the dates and the flag, are held as strings.
 */
namespace CaldeLix.bean.db
{
    public class DivisionInfo
    {
        /// <summary>              
        /// 父分类                 
        /// </summary>             
        public string classId { get; set; }
        
        /// <summary>              
        /// 科目编号               
        /// </summary>             
        public string divisionId { get; set; }
        
        /// <summary>              
        /// 科目名称               
        /// </summary>             
        public string divisionName { get; set; }
        
        /// <summary>              
        /// 插入时间               
        /// </summary>             
        public string insertDatetime { get; set; }
        
        /// <summary>              
        /// 修改时间               
        /// </summary>             
        public string updateDatetime { get; set; }
        
        /// <summary>              
        /// 删除标记，0：未删除，1：已删除 
        /// </summary>             
        public string delFlg { get; set; }
        
        /// <summary>
        /// Every property starts as null rather than an empty string. Code that reads Length or
        /// compares delFlg with "0" or "1" must handle an instance that was never filled in.
        /// </summary>
        public DivisionInfo()
        {
            this.classId = null;
            this.divisionId = null;
            this.divisionName = null;
            this.insertDatetime = null;
            this.updateDatetime = null;
            this.delFlg = null;
        }
    }
}
