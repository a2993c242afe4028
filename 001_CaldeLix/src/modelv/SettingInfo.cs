/*
 * Holds a settings entry name next to three fixed label strings for the printer, scale and
 * customer-display settings.
 */
namespace CaldeLix.modelv
{
        public class SettingInfo
        {
            public const string TICKET = "小票打印机设置";
            public const string SCALE = "电子秤设置";
            public const string GUEST_PLAY = "客显设置";
            
            public string Name { get; set; }
        }
}
