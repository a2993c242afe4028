/*
 * Modal dialog that collects a mail address and a comment and exposes them as public fields once
 * it closes. OK copies both values and closes with true. Cancel blanks the mail but still copies
 * the comment, then closes with false.
 */
using System.Windows;
using System.Windows.Controls;

namespace CaldeLix.ui
{
    /// <summary>
    /// PurchaseSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PurchaseSettingWindow : Window
    {
        /// <summary>
        /// The opener reads these after ShowDialog returns; both start empty.
        /// </summary>
        public string mail = "";
        public string comment = "";

        public PurchaseSettingWindow()
        {
            InitializeComponent();

            txt_mail_box.PublicFocus();

            this.Loaded += new RoutedEventHandler(myDg_Loaded);
        }

        /// <summary>
        /// BTN_OK按钮事件
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.mail = txt_mail_box.GetText();
            this.comment = txt_comment.GetText();

            this.DialogResult = true;
        }

        private void myDg_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// BTN_Cancelボタン
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.mail = "";
            this.comment = txt_comment.GetText();

            this.DialogResult = false;
        }
    }
}
