/*
 * Result of adding a VIP: a return code, a message and the new tbl_VipInfo.
 */
namespace CaldeLix.bean.response
{
    using CaldeLix.bean.db;
    using System.Runtime.CompilerServices;

    public class AddVipInfoRes
    {
        public int returnCode { get; set; }

        public string msg { get; set; }

        public tbl_VipInfo vipInfo { get; set; }
    }
}
