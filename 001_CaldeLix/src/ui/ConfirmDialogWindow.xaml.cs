/*
 * Shows a modal confirmation with caller-supplied text and returns DialogResult true or false to
 * the caller. The two-argument constructor can turn it into a single-button notice instead.
 */
using System.Windows;
using System.Windows.Controls;

namespace CaldeLix.ui
{
    public partial class ConfirmDialogWindow : Window
    {
        public ConfirmDialogWindow(string titleNm)
        {
            InitializeComponent();
            shopNm.Text = titleNm;
        }

        public ConfirmDialogWindow(string titleNm, bool yesNO)
        {
            InitializeComponent();
            shopNm.Text = titleNm;
            //判断是否是询问窗口
            if (!yesNO)
            {
                // In notice mode the lone button is both default and cancel, so Enter and Esc both
                // trigger it, and OK and Cancel lose those roles.
                btn_confirm_only.Visibility = Visibility.Visible;

                btnOK.Visibility = Visibility.Collapsed;
                btnOK.IsDefault = false;

                btnCancel.Visibility = Visibility.Collapsed;
                btnCancel.IsCancel = false;

                btn_confirm_only.IsDefault = true;
                btn_confirm_only.IsCancel = true;
            }

        }

        private void OK_Click (object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
