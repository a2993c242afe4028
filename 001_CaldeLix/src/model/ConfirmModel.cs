/*
 * Backs a phone-number and confirmation-code form. It raises a change notification for each field
 * and works out from the input lengths whether the confirm and next buttons are enabled.
 */
namespace CaldeLix.model
{
    class ConfirmModel : BaseModel
    {
        private string _error_msg="";
        private bool _running;
        private string _txt_confirm="";
        private string _txt_phone_num="";
        private bool _next_btn_enable;
        private bool _confirm_btn_enable;

        public string ERROR_MSG
        {
            get { return _error_msg; }
            set {
                _error_msg = value;
                RaisePropertyChanged("ERROR_MSG");
            }
        }
        /// <summary>
        /// Changing RUNNING does not recompute CONFIRM_BTN_ENABLE on its own. The button state
        /// catches up only on the next TXT_PHONE_NUM assignment.
        /// </summary>
        public bool RUNNING
        {
            get { return _running; }
            set
            {
                _running = value;
                RaisePropertyChanged("RUNNING");
            }
        }
        public bool NEXT_BTN_ENABLE
        {
            get { return _next_btn_enable; }
            set
            {
                _next_btn_enable = value;
                RaisePropertyChanged("NEXT_BTN_ENABLE");
            }
        }
        public bool CONFIRM_BTN_ENABLE
        {
            get { return _confirm_btn_enable; }
            set{
                _confirm_btn_enable = value;
                RaisePropertyChanged("CONFIRM_BTN_ENABLE");
            }
        }
        public string TXT_CONFIRM 
        { 
            get
            {
                return _txt_confirm;
            }
            set
            {
                _txt_confirm= value; 
                RaisePropertyChanged("TXT_CONFIRM");
                // Next is enabled only when the phone number has exactly 11 characters and the
                // code exactly 6. An 11-character number with a 5-character code gives false.
                // Assigning null here throws when Length is read.
                NEXT_BTN_ENABLE = _txt_phone_num.Length == 11 && _txt_confirm.Length == 6;
            }
        }
        public string TXT_PHONE_NUM 
        {
            get
            {
                return _txt_phone_num;
            }
            set
            {
                _txt_phone_num= value; 
                // While RUNNING is true the confirm button stays disabled whatever the phone
                // length. The field is written directly, so the notification is raised by hand.
                if(_running){
                    _confirm_btn_enable=false;
                    RaisePropertyChanged("CONFIRM_BTN_ENABLE");
                }else{
                    // Exactly 11 characters enables confirm, and 10 or 12 disables it. A null
                    // value throws here.
                    _confirm_btn_enable = _txt_phone_num.Length == 11 ;
                    RaisePropertyChanged("CONFIRM_BTN_ENABLE");
                }
                NEXT_BTN_ENABLE = _txt_phone_num.Length == 11 && _txt_confirm.Length == 6;
                RaisePropertyChanged("TXT_PHONE_NUM");
            }
        }
    }
}
