/*
 * Supplies fixed label text for a settings screen: SettingVM builds one SettingV, which gets
 * RaisePropertyChanged from BaseModel, and exposes it as model for binding.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
    public class SettingVM
    {
        public SettingV model { get; set; }

        public SettingVM()
        {
            model = new SettingV();
        }

        public class SettingV : BaseModel
        {
            private string _setting_label_guest_display;
            public string SETTING_LABEL_GUEST_DISPLAY
            {
                // The getter returns a constant literal, so bound controls show this text whatever
                // value was last assigned; the two labels below work the same way.
                get { return "客显设置"; }
                set { _setting_label_guest_display = value; RaisePropertyChanged("SETTING_LABEL_GUEST_DISPLAY"); }
            }

            private string _setting_label_scale;

            public string SETTING_LABEL_SCALE
            {
                get { return "电子秤设置"; }
                set { _setting_label_scale = value; RaisePropertyChanged("SETTING_LABEL_SCALE"); }
            }

            private string _setting_label_ticket;

            public string SETTING_LABEL_TICKET
            {
                get { return "小票打印机设置"; }
                set { _setting_label_ticket = value; RaisePropertyChanged("SETTING_LABEL_TICKET"); }
            }
        }
    }
}
