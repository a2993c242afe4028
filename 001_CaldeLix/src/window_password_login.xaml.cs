/*
 * Runs a login dialog that checks a phone number and password. Handlers for paste, preview key and
 * text input keep the fields to digits. Pressing Enter with a 6-character password and an
 * 11-character phone number, or clicking Next, calls doLogin. doLogin disables Next and compares
 * the password on a worker task with the value caldeLixDao.GetPasswordInfo returns. The result
 * comes back to the UI thread through the dispatcher. Success stores the phone number with
 * Utils.SetTmpVal and closes the dialog with true. Failure re-enables Next and shows an error
 * through the owner window's view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using CaldeLix.bean;
using CaldeLix.utils;
using System.Threading;
using CaldeLix.dao;
using CaldeLix.bean.response;
using CaldeLix.model;
using System.Windows.Threading;
using CaldeLix.modelv;

namespace CaldeLix
{
	public partial class Window_Password_Login : Window
	{
		private int waitSecond;
		Timer timer;
		SendConfirmRes responseLogin;

		public delegate void DelLoginFunc( bool success, string phoneNum );
		private string shopNm = "";

		public string phoneNum {
			get; set;
		}

		public Window_Password_Login()
		{
			InitializeComponent();
			this.Loaded += Window_Password_Login_Loaded;

			this.txtPhoneNum.KeyDown += ShopId_Textbox_KeyDown;
		}
		public void Window_Password_Login_Loaded( object sender, RoutedEventArgs e )
		{
			this.txtPhoneNum.Focus();
		}

		private void ShopId_Textbox_KeyDown( object sender, KeyEventArgs e )
		{
			var textBox = (sender as TextBox);
			if (textBox == null) return;

			switch (e.Key)
			{
			}
		}
		/// <summary>
		/// Pasted data with no string form is cancelled, as is any non-digit text.
		/// </summary>
		private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
		{
			if (e.DataObject.GetDataPresent(typeof(string)))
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
		/// 禁止空格键
		/// </summary>
		private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			//禁止空格键
			if (e.Key == Key.Space)
			{
				e.Handled = true;
			}
		}
		private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// 输入非数字及.就不能输入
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
		/// Null or empty input is false. char.IsDigit accepts any Unicode decimal digit, not only
		/// 0–9.
		/// </summary>
		public static bool isNumberic(string _string)
		{
			if (string.IsNullOrEmpty(_string))
				return false;
			foreach (char c in _string)
			{
				if (!char.IsDigit(c))
				{
					return false;
				}
			}
			return true;
		}
		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			var textBox = (TextBox)sender;
		}

		// パスワードタブの「NEXT」ボタンのクリックメソッド
		private void ClickNext(object sender, RoutedEventArgs e)
		{
			doLogin();
		}

		private void Login( object sender, KeyEventArgs e )
		{
			if( e.Key == Key.Return )
			{
				var password = this.txtConfirm.Password;
				// Both lengths are checked before logging in, so Enter on incomplete input does
				// nothing.
				if( password.Length == 6 &&
					((ConfirmViewModel)DataContext).model.TXT_PHONE_NUM.Length == 11 )
				{
					doLogin();
				}
			}
		}

		// ログイン
		private void doLogin()
		{
			((ConfirmViewModel)DataContext).model.NEXT_BTN_ENABLE = false;
			// Password and phone number are read on the UI thread before the task starts, because
			// the worker must not touch controls.
			var password = this.txtConfirm.Password;
			var phoneNum = ((ConfirmViewModel)DataContext).model.TXT_PHONE_NUM;
			var task = new Task(() => {
				LoginTask( password, phoneNum );
			});
			task.Start();
		}

		// ログインタスク
		private void LoginTask( string password, string phoneNum)
		{
			var success = false;
			try
			{
				var info = caldeLixDao.GetPasswordInfo( phoneNum );
				// Any exception, including a failed lookup, counts as a failed login. If the
				// lookup returns null, Equals is simply false.
				success = password.Equals( info );
			}
			catch (Exception)
			{
				success = false;
			}
			// Invoke blocks the worker until LoginFunc has run on the UI thread.
			Application.Current.Dispatcher.Invoke( DispatcherPriority.Normal, new DelLoginFunc(LoginFunc), success, phoneNum );
		}

		// ログイン結果
		public void LoginFunc( bool success, string phoneNum )
		{
			if( success )
			{
				Utils.SetTmpVal("PHONE_NUM", phoneNum );
				// Setting DialogResult closes a window opened with ShowDialog and returns true to
				// its caller.
				this.DialogResult = new bool?( true );
			}
			else
			{
				((ConfirmViewModel)DataContext).model.NEXT_BTN_ENABLE = true;
				((MainViewModel)((Window_Login)this.Owner).DataContext).ShowError("登录失败， 手机号或者密码错误。");
			}
		}
		/// <summary>
		/// PasswordBox.Password cannot be bound, so each change is copied into the view model by
		/// hand.
		/// </summary>
		private void Password_TextChanged(object sender, RoutedEventArgs e)
		{
			var text = ((PasswordBox)sender).Password;
			((ConfirmViewModel)DataContext).model.TXT_CONFIRM = text;
		}
    }
}
