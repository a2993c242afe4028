namespace CaldeLix
{
    using System;

    /// <summary>
    /// 本地登录密码, one row per phone number.
    /// </summary>
    public class tbl_PasswordInfo
    {
        public string phoneNo { get; set; }
        public string userPwd { get; set; }
        public DateTime insertDatetime { get; set; }
        public DateTime updateDatetime { get; set; }
        public string delFlg { get; set; }
    }
}
