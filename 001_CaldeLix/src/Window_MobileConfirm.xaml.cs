/*
 * Runs a phone login dialog: the user asks for an SMS verification code, waits out a 60-second
 * resend countdown, then submits the phone number and code. Both requests run asynchronously
 * through RestSharp. Each callback passes a return code and message, as a string array, to Func or
 * LoginFunc through the application dispatcher, so controls are only touched on the UI thread. A
 * thread-pool Timer drives the countdown through timer_Elapsed and BtnFunc, which share waitSecond
 * and the send button's state. The window expects its Owner to be a Window_Login whose DataContext
 * is a MainViewModel, and its own DataContext to be a ConfirmViewModel.
 */
namespace CaldeLix
{
    using CaldeLix.bean.request;
    using CaldeLix.bean.response;
    using CaldeLix.model;
    using CaldeLix.modelv;
    using CaldeLix.utils;
    using RestSharp;
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class Window_MobileConfirm : Window
    {
        /// <summary>
        /// Seconds left before the send button is re-enabled. It is set to 60 for each request and
        /// drops by one on every timer tick.
        /// </summary>
        private int waitSecond;
        /// <summary>
        /// Stays null until the first code request, which is why Func checks it before disposing
        /// it.
        /// </summary>
        private Timer timer;
        private SendConfirmRes responseLogin = null;
        private string shopNm = "";

        public Window_MobileConfirm()
        {
            this.InitializeComponent();
            this.txtPhoneNum.KeyDown += new KeyEventHandler(this.ShopId_Textbox_KeyDown);
            this.txtConfirm.KeyDown += new KeyEventHandler(this.ShopId_Textbox_KeyDown);
            base.Loaded += new RoutedEventHandler(this.Window_MobileConfirm_Loaded);
        }

        /// <summary>
        /// Receives the countdown value as text on the UI thread. At "0" it stops the timer and
        /// restores the send caption; otherwise it shows the remaining seconds, so "59" becomes the
        /// 59-second resend label.
        /// </summary>
        public void BtnFunc(string id)
        {
            if (id == "0")
            {
                this.timer.Dispose();
                this.btnConfirm.IsEnabled = true;
                this.btnConfirm.Content = "发送验证码";
            }
            else
            {
                this.btnConfirm.Content = id + "秒后重发";
            }
        }

        private void ClickNext(object sender, RoutedEventArgs e)
        {
            ((ConfirmViewModel) base.DataContext).model.NEXT_BTN_ENABLE = false;
            this.requestLogin();
        }

        /// <summary>
        /// obj[0] is the return code as text and obj[1] the message. "0" means the code was sent;
        /// anything else shows the error and cuts the countdown short so the user can retry at
        /// once.
        /// </summary>
        public void Func(string[] obj)
        {
            if (obj[0] == "0")
            {
                ((MainViewModel) ((Window_Login) base.Owner).DataContext).ShowInformation("验证码发送成功，请注意查收");
            }
            else
            {
                ((MainViewModel) ((Window_Login) base.Owner).DataContext).ShowError(obj[1]);
                if (this.timer != null)
                {
                    this.timer.Dispose();
                }
                this.btnConfirm.IsEnabled = true;
                this.btnConfirm.Content = "发送验证码";
            }
        }

        private void InitShop(object sender, RoutedEventArgs e)
        {
            this.requestConfirmNum();
        }

        /// <summary>
        /// Returns true only for a non-empty string whose characters all pass char.IsDigit. For
        /// example "0123" is true, while "", null and "12a" are false; char.IsDigit also accepts
        /// non-ASCII decimal digits.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (char ch in _string)
            {
                if (!char.IsDigit(ch))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same array layout as Func. On success, setting DialogResult to true closes the
        /// window and returns true to a ShowDialog caller.
        /// </summary>
        public void LoginFunc(string[] obj)
        {
            if (obj[0] == "0")
            {
                this.DialogResult = true;
            }
            else
            {
                ((MainViewModel) ((Window_Login) base.Owner).DataContext).ShowError(obj[1]);
                ((ConfirmViewModel) base.DataContext).model.NEXT_BTN_ENABLE = true;
            }
        }

        private void RequestConfirmNum(object sender, RoutedEventArgs e)
        {
            this.requestConfirmNum();
            this.waitSecond = 60;
            this.btnConfirm.IsEnabled = false;
            // With a due time of 0 and a period of 0x3e8 (1000 ms), the first tick fires at once,
            // so 60 becomes 59 immediately and reaches 0 about 59 seconds later.
            this.timer = new Timer(new TimerCallback(this.timer_Elapsed), null, 0, 0x3e8);
        }

        private void requestConfirmNum()
        {
            this.phoneNum = this.txtPhoneNum.Text;
            RestClient client = new RestClient(Consts.HOST);
            RestRequest request = new RestRequest("/likeServer/user/sendVerificationCode/{phonenum}", Method.GET);
            request.AddParameter("shopId", Utils.GetTmpVal("SHOP_ID"));
            request.AddParameter("cashierFlg", "1");
            request.AddUrlSegment("phonenum", this.phoneNum);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<SendConfirmRes>(request, delegate (IRestResponse<SendConfirmRes> response) {
                // -1 marks a transport failure: a non-200 status or a null body both report -1
                // with the network error message, which Func treats as an error because it is not
                // "0".
                int returnCode = -1;
                string message = "";
                this.responseLogin = response.Data;
                if ((response.StatusCode != System.Net.HttpStatusCode.OK) || (this.responseLogin == null))
                {
                    message = Consts.MSG_NETWORK_ERROR;
                }
                else
                {
                    returnCode = this.responseLogin.returnCode;
                    message = this.responseLogin.message;
                }
                // Invoke runs Func synchronously on the UI thread, so button and message updates
                // never happen on the callback's thread.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleFunc(this.Func), new string[] { returnCode.ToString(), message });
            });
        }

        private void requestLogin()
        {
            RestClient client = new RestClient(Consts.HOST);
            RestRequest request = new RestRequest("/likeServer/user/login", Method.POST);
            LoginReq loginReq = new LoginReq();
            this.phoneNum = this.txtPhoneNum.Text;
            loginReq.phone = this.phoneNum;
            loginReq.verificationCode = this.txtConfirm.Text;
            loginReq.shopId = Utils.GetTmpVal("SHOP_ID");
            loginReq.cashierFlg = "1";
            request.AddJsonBody(loginReq);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<LoginResultBean>(request, delegate (IRestResponse<LoginResultBean> response) {
                int returnCode;
                string message;
                LoginResultBean data = response.Data;
                if ((response.StatusCode != System.Net.HttpStatusCode.OK) || (data == null))
                {
                    returnCode = -1;
                    message = Consts.MSG_NETWORK_ERROR;
                }
                else
                {
                    returnCode = data.returnCode;
                    message = data.message;
                }
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelLoginFunc(this.LoginFunc), new string[] { returnCode.ToString(), message });
            });
        }

        private void ShopId_Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box != null)
            {
                Key key = e.Key;
            }
        }

        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked here because in a WPF TextBox it does not pass through the
            // PreviewTextInput digit filter.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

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

        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data made entirely of digits may be pasted; any other format, or text
            // such as "12 34", cancels the paste.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string _string = (string) e.DataObject.GetData(typeof(string));
                if (!isNumberic(_string))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = ((TextBox) sender).Text;
        }

        private void timer_Elapsed(object sender)
        {
            // Only the counter changes on the timer's thread-pool thread; the button update is
            // handed to the UI thread as BtnFunc.
            this.waitSecond--;
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelBtnFunc(this.BtnFunc), this.waitSecond.ToString());
        }

        public void Window_MobileConfirm_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtPhoneNum.Focus();
        }

        public string phoneNum { get; set; }

        public delegate void DelBtnFunc(string id);

        public delegate void DelLoginFunc(string[] obj);

        public delegate void DeleFunc(string[] obj);
    }
}
