/*
 * Carries the values sent for a login with a phone number and verification code.
 */
namespace CaldeLix.bean.request
{
    public class LoginReq
    {
        public string phone { get; set; }
        public string verificationCode { get; set; }
        public string shopId { get; set; }
        public string cashierFlg { get; set; }
    }
}
