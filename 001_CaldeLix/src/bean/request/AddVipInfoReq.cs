/*
 * Carries the shop code, phone number and name for adding a VIP member.
 */
namespace CaldeLix.bean.request
{
    public class AddVipInfoReq
    {
        public string shopId { get; set; } // 档口编码

        public string phoneNumber { get; set; } // 手机号

        public string vipName { get; set; } // 姓名
    }
}
