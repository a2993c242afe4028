namespace CaldeLix
{
    using CaldeLix.bean;
    using CaldeLix.bean.request;
    using CaldeLix.bean.response;
    using CaldeLix.modelv;
    using CaldeLix.utils;
    using RestSharp;
    using System;
    using System.Net;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Threading;
    using System.Xml.Serialization;

    public partial class Page_MobileConfirm : Page
    {
        /// <summary>
        /// Called with a page id when this page finishes: PID_MOBILE_CONFIRM after a successful
        /// login, PID_PASSWORD_LOGIN_RETRY when the password link is clicked. If it is null,
        /// neither outcome moves on.
        /// </summary>
        public Consts.Page_Finish_Proc pageFinishProc = null;

        private Window_Login _parentWin;
        /// <summary>
        /// Must be set before any server reply arrives, because Func and LoginFunc call ShowMessage
        /// on it.
        /// </summary>
        public Window_Login ParentWindow
        {
            get { return this._parentWin; }
            set { this._parentWin = value; }
        }

        /// <summary>
        /// Seconds left before the send button can be used again. It is set to 60 on each send
        /// click and lowered by one on each timer tick.
        /// </summary>
        private int waitSecond = 0;
        /// <summary>
        /// A System.Threading.Timer, so its callback runs on a thread-pool thread, not the UI
        /// thread.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Holds the most recent deserialized send-code reply and is overwritten by each callback.
        /// </summary>
        private SendConfirmRes responseLogin;
        public String phoneNum { get; set; }

        private String shopNm = "";

        public Page_MobileConfirm()
        {
            InitializeComponent();
            this.txtPhoneNum.KeyDown += new KeyEventHandler(ShopId_Textbox_KeyDown);
            this.txtConfirm.KeyDown += new KeyEventHandler(ShopId_Textbox_KeyDown);
            // Focus is set on Loaded rather than in the constructor, so the phone box gets
            // keyboard focus once the page is shown.
            this.Loaded += new RoutedEventHandler(Window_MobileConfirm_Loaded);
        }

        public void Window_MobileConfirm_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtPhoneNum.Focus();
        }

        private void ShopId_Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t != null)
            {
                switch (e.Key)
                {
                    case Key.Enter:

                        break;

                }
            }
        }

        /// <summary>
        /// Accepts a paste only when it carries string data made entirely of digits. For example,
        /// pasting "138 0000" is cancelled because the space fails Char.IsDigit, and non-text data
        /// is cancelled outright.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {

            if (e.DataObject.GetDataPresent(typeof(System.String)))
            {

                String text = (String)e.DataObject.GetData(typeof(System.String));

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
        /// Space is rejected at the key level. Together with the text-input and paste filters, this
        /// keeps the box to digits.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Filters each typed text input: marking it handled drops the character before it reaches
        /// the box.
        /// </summary>
        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }

            e.Handled = false;

        }
        /// <summary>
        /// Returns false for null or empty input. Char.IsDigit accepts any Unicode decimal digit,
        /// so full-width digits pass as well as ASCII 0–9.
        /// </summary>
        public static bool isNumberic(String _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;
            foreach (char c in _string)
            {
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String text = ((TextBox)sender).Text;
        }

        private void InitShop(object sender, RoutedEventArgs e)
        {
            requestConfirmNum();
        }
        /// <summary>
        /// 请求验证码
        /// </summary>
        private void requestConfirmNum()
        {
            // The phone number is read from the box at send time and goes into the URL path
            // segment below.
            phoneNum = txtPhoneNum.Text;
            String tmpShopId = Utils.GetTmpVal("SHOP_ID");

            RestClient client = new RestClient(Consts.HOST);
            RestRequest request = new RestRequest("/likeServer/user/sendVerificationCode/{phonenum}", Method.GET);
            // GetOrPost parameters on a GET request are sent in the query string.
            request.AddParameter("shopId", tmpShopId, ParameterType.GetOrPost);
            request.AddParameter("cashierFlg", "1");
            request.AddUrlSegment("phonenum", this.phoneNum); // replaces matching token in request.Resource
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<SendConfirmRes>(request, response =>
            {
                int rtnCode = -1;
                String rtnMsg = "";
                this.responseLogin = response.Data;
                // A non-200 status, or a body that failed to deserialize, leaves rtnCode at -1
                // with the network error message.
                if (response.StatusCode != System.Net.HttpStatusCode.OK || this.responseLogin == null)
                {
                    rtnMsg = Consts.MSG_NETWORK_ERROR;
                }
                else
                {
                    rtnCode = this.responseLogin.returnCode;
                    rtnMsg = this.responseLogin.message;
                }
                // The callback runs off the UI thread, so the result is marshalled back to it. The
                // code is passed as a string, and "0" means success in Func.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DeleFunc(Func), new string[] { rtnCode + "", rtnMsg });
            });
        }
        public delegate void DeleFunc(string[] obj);
        public void Func(String[] obj)
        {
            if (obj[0] == "0")
            {
                ParentWindow.ShowMessage("验证码发送成功，请注意查收", 0);
            } else
            {
                ParentWindow.ShowMessage(obj[1], 2);
                if (timer != null)
                    timer.Dispose();
                btnConfirm.IsEnabled = true;
                btnConfirm.Content = "发送验证码";
            }
        }


        /// <summary>
        /// The request is sent before the countdown starts. The timer's due time is 0, so the first
        /// tick fires at once and shows 59. After 60 ticks, waitSecond reaches 0 and BtnFunc
        /// restores the button.
        /// </summary>
        private void RequestConfirmNum(object sender, RoutedEventArgs e)
        {
            this.requestConfirmNum();
            waitSecond = 60;
            this.btnConfirm.IsEnabled = false;
            this.timer = new Timer(timer_Elapsed, null, 0, 1000);
        }
        private void timer_Elapsed(object sender)
        {
            waitSecond--;
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelBtnFunc(BtnFunc), waitSecond + "");
        }
        public delegate void DelBtnFunc(string id);
        public void BtnFunc(string id)
        {
            // "0" marks the end of the countdown. The timer is disposed here so ticks stop; any
            // other value is shown as the seconds remaining.
            if (id=="0")
            {
                this.timer.Dispose();
                this.btnConfirm.IsEnabled = true;
                this.btnConfirm.Content = "发送验证码";
            } else
            {
                this.btnConfirm.Content = id + "秒后重发";
            }
        }


        private void ClickNext(object sender, RoutedEventArgs e)
        {

            // Disabling Next through the bound view model blocks repeated login submits while a
            // request is pending. Only a failed login re-enables it in LoginFunc.
            ConfirmViewModel confirmViewModel = (ConfirmViewModel)this.DataContext;
            confirmViewModel.model.NEXT_BTN_ENABLE = false;

            this.requestLogin();
        }

        private void requestLogin()
        {
            this.phoneNum = txtPhoneNum.Text;
            RestClient client = new RestClient(Consts.HOST);
            RestRequest request = new RestRequest("/likeServer/user/login", Method.POST);
            // The body is serialized as JSON. It carries the typed code, the shop id from
            // temporary storage and the same cashierFlg "1" as the send-code request.
            LoginReq loginReq = new LoginReq();
            loginReq.phone = this.phoneNum;
            loginReq.verificationCode = txtConfirm.Text;
            loginReq.shopId = Utils.GetTmpVal("SHOP_ID");
            loginReq.cashierFlg = "1";

            request.AddJsonBody(loginReq);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            // execute the request asynchronously
            client.ExecuteAsync<LoginResultBean>(request, response =>
            {
                // Replies are mapped the same way as for the send-code request: HTTP failure or an
                // empty body becomes code -1 with the network error message.
                LoginResultBean resp = response.Data;
                int rtnCode = -1;
                String rtnMsg = "";
                if (response.StatusCode != System.Net.HttpStatusCode.OK || resp == null)
                {
                    rtnCode = -1;
                    rtnMsg = Consts.MSG_NETWORK_ERROR;
                } else
                {
                    rtnCode = resp.returnCode;
                    rtnMsg = resp.message;
                }
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelLoginFunc(LoginFunc), new string[] { rtnCode + "", rtnMsg });
            });
        }
        public delegate void DelLoginFunc(string[] obj);
        public void LoginFunc(String[] obj) {
            // On success, control passes to pageFinishProc and the Next button stays disabled. On
            // failure, the server message is shown and the button comes back.
            if (obj[0]=="0")
            {
                if (pageFinishProc != null)
                    pageFinishProc(Consts.PAGE_ID.PID_MOBILE_CONFIRM);
            } else
            {
                ParentWindow.ShowMessage(obj[1], 2);
                ConfirmViewModel confirmViewModel = (ConfirmViewModel)this.DataContext;
                confirmViewModel.model.NEXT_BTN_ENABLE = true;
            }
        }

        /// <summary>
        /// Switches to the password login page through the same finish callback, without contacting
        /// the server.
        /// </summary>
        private void ClickRemeberPassword(object sender, RoutedEventArgs e)
        {
            if (pageFinishProc != null)
                pageFinishProc(Consts.PAGE_ID.PID_PASSWORD_LOGIN_RETRY);
        }
    }
}
