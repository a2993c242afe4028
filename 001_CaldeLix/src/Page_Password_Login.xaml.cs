/*
 * Phone-and-password login page. On load it fills in a locally saved phone number. Handlers keep
 * the text boxes to digits only. The Next button, or Enter with a complete entry, disables Next,
 * copies the entry into phoneNum and password, and reports PID_PASSWORD_LOGIN through
 * pageFinishProc. LoginFunc either stores the phone number and reports finish, or re-enables Next
 * and shows an error through ParentWindow. The code casts DataContext to ConfirmViewModel
 * throughout, so that must be the page's DataContext.
 */
namespace CaldeLix
{
    using CaldeLix.control;
    using CaldeLix.utils;
    using CaldeLix.modelv;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using CaldeLix.dao;
    using System.Windows.Threading;


    /// <summary>
    /// Page_Password_Login
    /// </summary>
  
    public partial class Page_Password_Login : Page
    {
        /// <summary>
        /// Set by the host page and called with the id of the action that ended this page; when
        /// null, no one is notified.
        /// </summary>
        public Consts.Page_Finish_Proc pageFinishProc;
        private Window_Login _parentWin;

        public Page_Password_Login()
        {
            
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(Window_Password_Login_Loaded);
            this.txtPhoneNum.KeyDown += new KeyEventHandler(ShopId_Textbox_KeyDown);
        }

        public void Window_Password_Login_Loaded(object sender, RoutedEventArgs e)
        {
            // When a phone number is saved, it is filled in and focus moves to the password box;
            // otherwise the phone box gets focus.
            String phone_num = Utils.GetLocalVal("PHONE_NUM");
            if (String.IsNullOrEmpty(phone_num))
            {
                txtPhoneNum.Focus();
                return;
            }
            else
            {
                txtPhoneNum.Text = phone_num;
                txtConfirm.Focus();

            }


        }

        /// <summary>
        /// LoginFunc's failure path uses this to show its message, so it must be assigned first.
        /// </summary>
        public Window_Login ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// doLogin fills phoneNum and password just before it calls pageFinishProc, so the handler
        /// can read them.
        /// </summary>
        public string phoneNum { get; set; }
        public string password { get; set; }

        private void ShopId_Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;

        }

        /// <summary>
        /// Cancels a paste of non-text data and of any text that is not all digits.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string text = (String)e.DataObject.GetData(typeof(String));
                if (!Page_Password_Login.isNumberic(text))
                    e.CancelCommand();
            }
            else
                e.CancelCommand();

        }

        /// <summary>
        /// WPF raises no TextInput event for Space, so PreviewTextInput cannot block it and it is
        /// stopped here.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;

        }


        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Page_Password_Login.isNumberic(e.Text))
                e.Handled = true;
            else
                e.Handled = false;


        }

        /// <summary>
        /// Returns false for null or empty input. char.IsDigit accepts any Unicode decimal digit,
        /// not only 0-9: "0123" gives true and "12a" gives false.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;
            foreach (char c in _string)
                if (!char.IsDigit(c))
                    return false;
            return true;
        }


        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = ((TextBox)sender).Text;

        }

        private void ClickNext(object sender, RoutedEventArgs e)
        {
            doLogin();
        }
        private void Login(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            string password = this.txtConfirm.Password;
            // Enter goes on only with a 6-character password and an 11-character phone number,
            // e.g. "123456" with "13800000000".
            if(password.Length != 6 || ((ConfirmViewModel)this.DataContext).model.TXT_PHONE_NUM.Length != 11)
            {
                return;
            }

            doLogin();
            
        }

        /// <summary>
        /// Next stays disabled until LoginFunc turns it back on after a failure.
        /// </summary>
        private void doLogin()
        {
            ((ConfirmViewModel)this.DataContext).model.NEXT_BTN_ENABLE = false;
            password = this.txtConfirm.Password;
            phoneNum = ((ConfirmViewModel)this.DataContext).model.TXT_PHONE_NUM;

            if (pageFinishProc != null)
                pageFinishProc(Consts.PAGE_ID.PID_PASSWORD_LOGIN);
        }


        private void LoginTask(string password, string phoneNum)
        {
            // The typed password is compared exactly, case included, with the stored one.
            // Dispatcher.Invoke then runs LoginFunc on the UI thread, because it touches the view
            // model and the window.
            string tmp = caldeLixDao.GetPasswordInfo(phoneNum);
            bool suc = password.Equals(tmp);
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelLoginFunc(LoginFunc), suc, phoneNum);
        }

        public delegate void DelLoginFunc(bool success, String phoneNum);

        public void  LoginFunc(bool success, String phoneNum) {
            if (success)
            {
                Utils.SetTmpVal("PHONE_NUM", phoneNum);
                if (pageFinishProc != null)
                    pageFinishProc(Consts.PAGE_ID.PID_PASSWORD_LOGIN);
            }
            else
            {
                ((ConfirmViewModel)this.DataContext).model.NEXT_BTN_ENABLE = true;
                this.ParentWindow.ShowMessage("登录失败， 手机号或者密码错误。", 2);
            }
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so it is copied
        /// into the view model on each change.
        /// </summary>
        private void Password_TextChanged(object sender, RoutedEventArgs e)
        {
            String password = this.txtConfirm.Password;
            ((ConfirmViewModel)this.DataContext).model.TXT_CONFIRM = password;
        }

        private void ClickReLogin(object sender, RoutedEventArgs e)
        {
            // Reports PID_RELOGIN instead of the login id.
            if (pageFinishProc != null)
                pageFinishProc(Consts.PAGE_ID.PID_RELOGIN);
        }

    }

}
