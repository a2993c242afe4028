/*
 * Dialog that collects a new password twice, checks that both entries match, and saves it for the
 * phone number held in temporary storage under PHONE_NUM. Each password box pushes its text into
 * the view model on every change, and both the OK click and Enter read the password back from that
 * model. Saving runs on a background task that calls the DAO, copies SHOP_ID and
 * TABLET_SERIALN_NUMBER from temporary to local storage, then hands the result code back to the UI
 * thread. There the dialog either closes with true, or re-enables the button and shows an error
 * through the owning login window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.utils;
using CaldeLix.dao;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using CaldeLix.modelv;
using CaldeLix.bean.response;

namespace CaldeLix
{
    /// <summary>
    /// Window_SetPassword.xaml 的交互逻辑
    /// </summary>
    public partial class Window_SetPassword : Window
    {
        private int waitSecond = 0;
        private Timer timer;//设置发送验证码
        private SendConfirmRes responseLogin;
        /// <summary>
        /// Public, so the entered password can still be read from the dialog after it closes.
        /// </summary>
        public string password { get; set; }
        private String shopNm="";

        public Window_SetPassword()
        {
            InitializeComponent();


            this.Loaded += new RoutedEventHandler(Window_SetPassword_Loaded);

            this.txtPassword.KeyDown += ShopId_Textbox_KeyDown;
            this.txtPasswordConfirm.KeyDown += ShopId_Textbox_KeyDown;
        }


        public void Window_SetPassword_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtPassword.Focus();
        }
        private void ShopId_Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {

                Key key = e.Key;
            }
        }

        /// <summary>
        /// Accepts a paste only when the data is a string made entirely of digits; non-text data or
        /// any non-digit, e.g. "12a", cancels the paste.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String str = (String)e.DataObject.GetData(typeof(String));
                if (!isNumberic(str))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Space is swallowed here before it reaches the box.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Typed text is rejected unless every character in it is a digit.
        /// </summary>
        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text))
            {

                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// CheckÊÇ·ñÊÇÊý×Ö
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool isNumberic(string _string)
        {
            // Null or empty returns false; otherwise every char must pass Char.IsDigit, so "123"
            // is true while "12.3" and "-1" are false. Char.IsDigit accepts any Unicode decimal
            // digit, not only ASCII 0-9.
            if (string.IsNullOrEmpty(_string))
                return false;

            foreach (char c in _string)
            {
                if (!Char.IsDigit(c))
                    return false;
            }
            return true;
        }


        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string text = tb.Text;
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            // Takes the password from the view model, which Password_TextChanged keeps current,
            // rather than from the box itself.
            password= ((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD;
            string phoneNum = Utils.GetTmpVal("PHONE_NUM");
            doSavePassword(phoneNum,password);

        }

      

        /// <summary>
        /// Compares the two boxes directly; on a mismatch nothing is saved and the message goes
        /// through Owner, which must be a Window_Login or the cast throws.
        /// </summary>
        private void doSavePassword(String phoneNum,String password){
            if (!txtPassword.Password.Equals(txtPasswordConfirm.Password))
            {
                ((Window_Login)Owner).ShowMessage("二次输入密码不一致，请重新输入。",1);
                return;
            }
            // The button stays disabled until SetPasswordFunc reports a failure, so it cannot
            // start a second save while one is running.
            btnNext.IsEnabled = false;

            Task task = new Task(() =>
            {
                SavePasswordTask(phoneNum, password);
            });

            task.Start();
        }
        public delegate void DelFunc(int ret);
        /// <summary>
        /// Runs off the UI thread, so it must not touch controls. The one-element array is handed
        /// to the DAO, and its content is not read here. The shop id and serial number are copied
        /// to local storage whatever ret is.
        /// </summary>
        private void SavePasswordTask(String phoneNum, String password)
        {
            string[] resultResp = new string[1];
            int ret = caldeLixDao.UpdatePasswordInfo(phoneNum, password, resultResp);

            Utils.SetLocalVal("SHOP_ID", Utils.GetTmpVal("SHOP_ID"));
            Utils.SetLocalVal("TABLET_SERIALN_NUMBER", Utils.GetTmpVal("TABLET_SERIALN_NUMBER"));

            // Invoke passes ret as SetPasswordFunc's argument and blocks this task until that
            // handler returns on the UI thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelFunc(this.SetPasswordFunc), ret);

        }

        /// <summary>
        /// Any ret of 0 or more counts as success. Setting DialogResult closes the window, which
        /// requires it to have been opened with ShowDialog. A negative ret shows a network error
        /// through the owner and re-enables the button for a retry.
        /// </summary>
        public void SetPasswordFunc(int ret)
        {
            if (ret>-1)
            {
                this.DialogResult = true;
                
            }
            else
            {
                ((Window_Login)Owner).ShowMessage("网络通信异常（账号密码设置错误）",2);
                btnNext.IsEnabled = true;
            }
        }
















        private void Password_TextChanged(object sender, RoutedEventArgs e)
        {
            // Copies each change into the view model, because PasswordBox.Password is not a
            // bindable dependency property.
            string pas = txtPassword.Password;
            ((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD = pas;
        }

        private void Confirm_Password_TextChanged(object sender, RoutedEventArgs e)
        {
            string pas = txtPasswordConfirm.Password;
            ((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD_CONFIRM = pas;
        }

        private void Key_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter submits only when both boxes hold exactly 6 characters; it still goes
                // through doSavePassword, which checks that the two match.
                if (txtPassword.Password.Length==6 && txtPasswordConfirm.Password.Length==6)
                {
                    password = ((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD;
                    string phoneNum = Utils.GetTmpVal("PHONE_NUM");
                    doSavePassword(phoneNum, password);
                }
            }
        }

    }
}
