using CaldeLix.utils;
using System.Windows;

namespace CaldeLix.model
{
    /// <summary>
    /// State and commands of the shop-binding page. The binding request itself is sent by
    /// Page_InitShop (connectShop), which reads the shop id from its text box.
    /// </summary>
    class InitShopModel : BaseModel
    {
        private bool _is_btn_enable = true;
        public bool IS_BTN_ENABLE
        {
            get { return _is_btn_enable; }
            set { _is_btn_enable = value; RaisePropertyChanged("IS_BTN_ENABLE"); }
        }

        /// <summary>
        /// Copies this PC's serial (the MAC address sent as tabletSerialnNumber) to the clipboard.
        /// </summary>
        public void Copy()
        {
            Clipboard.SetText(Utils.GetMacAddress());
        }

        /// <summary>
        /// Locks the bind button while a request runs; Page_InitShop re-enables it when the request
        /// fails or the user declines.
        /// </summary>
        public void InitShop()
        {
            IS_BTN_ENABLE = false;
        }
    }
}
