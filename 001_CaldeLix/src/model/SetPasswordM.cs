/*
 * Backs a set-password form: every property raises a change notice through BaseModel, and the two
 * password fields together decide whether the OK button is enabled, while ERROR_MSG and RUNNING
 * carry status for the view.
 */
namespace CaldeLix.model
{
    class SetPasswordM:BaseModel
    {
        private string _error_msg = "";
        public string ERROR_MSG
        {
            get { return _error_msg; }
            set
            {
                _error_msg = value;
                RaisePropertyChanged("ERROR_MSG");
            }
        }
        private bool _running = false;
        public bool RUNNING
        {
            get { return _running; }
            set
            {
                _running = value;
                RaisePropertyChanged("RUNNING");
            }
        }

        private bool _ok_btn_enable = false;
        public bool OK_BTN_ENABLE
        {
            get { return _ok_btn_enable; }
            set
            {
                _ok_btn_enable = value;
                RaisePropertyChanged("OK_BTN_ENABLE");
            }
        }
        private string _txt_password = "";
        public string TXT_PASSWORD
        {
            get { return _txt_password; }
            set
            {
                _txt_password = value;
                RaisePropertyChanged("TXT_PASSWORD");
                // The button turns on only when both entries are exactly six characters long;
                // whether they match is not checked here. For example "123456" with "12345" leaves
                // it off.
                this.OK_BTN_ENABLE = (this._txt_password.Length == 6)&&(this._txt_password_confirm.Length == 6);
            }
        }

        private string _txt_password_confirm = "";
        public string TXT_PASSWORD_CONFIRM
        {
            get { return _txt_password_confirm; }
            set
            {
                _txt_password_confirm = value;
                RaisePropertyChanged("TXT_PASSWORD_CONFIRM");
                // Same rule as for the first password, so typing into either box, in any order,
                // updates the button.
                this.OK_BTN_ENABLE = (this._txt_password.Length == 6) && (this._txt_password_confirm.Length == 6);
            }
        }

    
    }
}
