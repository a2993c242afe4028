/*
 * Holds one person's record: numeric id, name, nickname, sex, birthday, ID number, phone and
 * address. It also carries non-nullable insert and update times and a string delete flag.
 */
namespace CaldeLix
{
    using System;
    using System.Runtime.CompilerServices;

    public class tbl_PersonInfo
    {
        public int personId {  get; set; }

        public string personName { get; set; }

        public string nickName { get; set; }

        public string sex { get; set; }

        public DateTime birthday { get; set; }

        public string idNumber { get; set; }

        public string phone { get; set; }

        public string address { get; set; }

        public DateTime insertDatetime { get; set; }

        public DateTime updateDatetime { get; set; }

        public string delFlg { get; set; }
    }
}
