/*
 * Holds one user's record within a shop: login phone, password, role and an errCount counter, plus
 * the same insert and update timestamps and delete flag that the purchase order record carries.
 */
namespace CaldeLix
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using CaldeLix.utils;
    
    public class tbl_UserInfo
    {

        public string shopId { get; set; }
        public string userId { get; set; }

        public int personId { get; set; }
        public string phoneForLogin { get; set; }
        public string userPwd { get; set; }
        public string userRole { get; set; }
        public int errCount { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }

    }

}
