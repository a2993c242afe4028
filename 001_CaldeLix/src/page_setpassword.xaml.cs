/*
 * Collects a password and its confirmation on a WPF page, copying each box's value into the
 * SetPasswrodVM model held in DataContext whenever it changes. Typed and pasted text is limited to
 * digits, and the space key is blocked separately during key preview. Submitting, by the OK click
 * or by Return once both boxes hold exactly six characters, reads the password from the model and
 * a phone number from Utils.GetTmpVal, then compares the two boxes. Only on a match is the button
 * disabled and the finish callback invoked. Every handler casts DataContext directly, so it must
 * already be a SetPasswrodVM.
 */
using CaldeLix.modelv;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.utils;
using CaldeLix.dao;
using static CaldeLix.utils.Utils;
using static Consts.PAGE_ID;
using static Consts.CONFIG_CODE;

namespace CaldeLix
{
    /// <summary>
    /// Page_SetPassword.xaml の相互作用ロジック
    /// </summary>
    public partial class Page_SetPassword : System.Windows.Controls.Page
    {
        /// <summary>
        /// Called with PID_PASSWORD_SETTING once both boxes match. When it is null, the button is
        /// still disabled but no one is notified.
        /// </summary>
        public Consts.Page_Finish_Proc pageFinishProc;
        private Window_Login _parentWin;
        public Window_Login ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        public string password { get; set; }
        public string phoneNum { get; set; }

        public Page_SetPassword()
        {
            
            InitializeComponent();

            // Focus is set from Loaded so the first box receives it once the page is shown.
            this.Loaded += Window_SetPassword_Loaded;
            txtPassword.KeyDown += ShopId_Textbox_KeyDown;
            txtPasswordConfirm.KeyDown += ShopId_Textbox_KeyDown;
        }


        /// <summary>
        /// Windowがロードされた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_SetPassword_Loaded(object sender, RoutedEventArgs e)
        {
            txtPassword.Focus();            
        }

        /// <summary>
        /// パスワード入力欄でのキー押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShopId_Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            var txtBox = sender as TextBox;
            if (txtBox == null) return;

            switch (e.Key)
            {
              
            }
        }
       


        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste is all or nothing: non-string data, or a string with any non-digit, cancels
            // the whole paste. For example "12a4" is rejected entirely, while "1234" goes through.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!isNumberic(text))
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
        /// This checks the PreviewKeyDown event to see if the user input a blank space.
        /// If so, we ignore the event so it doesn't show in the TextBox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This binds as (e.Key == Key.Space) == true, so it is simply a test for the space
            // key.
            if (e.Key == Key.Space == true )
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// This checks the text that wE type, and if it is not a number, the
        /// input is ignored.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each text chunk is checked as a whole. Empty text also counts as non-numeric, so it
            // is blocked too.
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
        /// Used for checking if string is numeric only. 
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool isNumberic(string _string)
        {
            // Null or empty input counts as not numeric. Char.IsDigit accepts any Unicode decimal
            // digit, not just ASCII 0 to 9.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (char c in _string)
            {
                if (!Char.IsDigit(c)) return false;
            }
            return true;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            string text = txtBox.Text;
            
        } 

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            password = (((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD);
            // The phone number comes from the temporary value store under the key "PHONE_NUM".
            phoneNum = Utils.GetTmpVal("PHONE_NUM");
            doSavePassword(phoneNum, password);
        }

        private void doSavePassword(string phoneNum, string password)
        {
            

            // This compares the password boxes themselves, not the model copies. On a mismatch it
            // shows a message and returns, leaving the button enabled for another try.
            if (!txtPassword.Password.Equals(txtPasswordConfirm.Password))
            {
                ParentWindow.ShowMessage("二次输入密码不一致，请重新输入。", 1);
                return;
            }
            // The button is disabled before the callback runs, so a repeated click cannot trigger
            // completion twice.
            btnNext.IsEnabled = false;
            if (pageFinishProc != null)
            {
                pageFinishProc(PID_PASSWORD_SETTING);
            }
        }

        /// <summary>
        /// パスワード入力欄に値変更があったときに、値を変数に格納する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Password_TextChanged(object sender, RoutedEventArgs e)
        {
            ((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD = txtPassword.Password;
        }

       

        private void Confirm_Password_TextChanged(object sender, RoutedEventArgs e)
        {
            ((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD_CONFIRM = txtPasswordConfirm.Password;
        }
        private void Key_Down(object sender, KeyEventArgs e)
        {
            // Return submits only when both boxes hold exactly six characters. With 5 and 6
            // characters nothing happens and no message is shown, whereas ClickOK has no length
            // check.
            if (e.Key == Key.Return &&
               txtPassword.Password.Length == 6 &&
                txtPasswordConfirm.Password.Length == 6)
            {
                password = (((SetPasswrodVM)this.DataContext).model.TXT_PASSWORD);
                phoneNum = Utils.GetTmpVal("PHONE_NUM");
                doSavePassword(phoneNum, password);
            }
        }
    } 
}
