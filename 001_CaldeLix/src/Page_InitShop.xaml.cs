/*
 * Binds this terminal to a shop whose ID the user types into a text box that accepts digits only,
 * filtered by paste, key and text-input handlers. Pressing Enter or the button calls connectShop,
 * which POSTs the shop ID and the machine's MAC address to the server asynchronously. The response
 * callback runs off the UI thread, so it hands a code/message pair to InitFunc through the
 * dispatcher. A success code leads to a confirmation dialog showing the shop name. On confirmation
 * the IDs are stored and pageFinishProc is raised; on failure or refusal the button is re-enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RestSharp;
using CaldeLix.bean;
using CaldeLix.control;
using CaldeLix.ui;
using CaldeLix.utils;
using System.Windows.Threading;
using System.Net;

namespace CaldeLix
{
    public partial class Page_InitShop
    {
        /// <summary>
        /// Raised with PID_INIT_SHOP once the user confirms the binding; it is skipped if null.
        /// </summary>
        public Consts.Page_Finish_Proc pageFinishProc;
        private Window_Login _parentWin;
        public Window_Login ParentWindow
        {
            get { return _parentWin; }
            set
            {
                _parentWin = value;
            }
        }
        public String shopId { get; set; }
        /// <summary>
        /// Written by the network callback and read later by StepConfirm to build the confirmation
        /// text.
        /// </summary>
        private String shopNm = "";

        public Page_InitShop()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Window_InitShop_Loaded);
        }

        public void Window_InitShop_Loaded(object sender, RoutedEventArgs e)
        {
            txtShopId.Focus();
        }

        private void ShopId_Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox src = sender as TextBox;
            if (src != null)
            {
                if (e.Key == Key.Enter)
                {
                    connectShop();
                }
            }
        }
        /// <summary>
        /// Only string data made entirely of digits may be pasted; any other data format is
        /// rejected outright.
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
        /// Spaces are blocked here, apart from the digit check done in PreviewTextInput.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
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

        /// <summary>
        /// Null or empty input returns false. Char.IsDigit accepts any Unicode decimal digit, so
        /// "123" passes and "12a" fails at 'a'.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (char c in _string)
            {
                if (!System.Char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void InitShop(object sender, RoutedEventArgs e)
        {
            ((modelv.InitShopViewModel)DataContext).model.IS_BTN_ENABLE = false;
            connectShop();
        }

        /// <summary>
        /// A non-200 status or a body that does not deserialize becomes code "-1" with the network
        /// error message, so InitFunc sees every outcome in the same form.
        /// </summary>
        private void connectShop()
        {
            Console.WriteLine(txtShopId.Text);
            shopId = txtShopId.Text;
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/cashier/initShop/{shopid}", Method.POST);
            request.AddParameter("tabletSerialnNumber", Utils.GetMacAddress());
            request.AddParameter("cashierFlg", "1");
            request.AddUrlSegment("shopid", shopId);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<ResponseLogin>(request, response =>
            {
                String code, msg;
                ResponseLogin resData = response.Data;
                if (response.StatusCode != HttpStatusCode.OK || resData == null)
                {
                    code = "-1";
                    msg = Consts.MSG_NETWORK_ERROR;
                }
                else
                {
                    code = resData.returnCode;
                    msg = resData.message;
                    shopNm = resData.shopName;
                }
                // Dispatcher.Invoke is synchronous, so the callback thread waits until InitFunc,
                // and any modal dialog it opens, has finished.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelInitFunc(InitFunc), new String[] { code, msg });
            });
        }

        public delegate void DelInitFunc(String[] obj);
        /// <summary>
        /// obj[0] is the return code and obj[1] the message. Only "0" counts as success. Any other
        /// code re-enables the button so the user can retry, and shows the message.
        /// </summary>
        public void InitFunc(String[] obj)
        {
            if (obj[0] == "0")
            {
                StepConfirm();
            }
            else
            {
                ((modelv.InitShopViewModel)DataContext).model.IS_BTN_ENABLE = true;
                ParentWindow.ShowMessage(obj[1], 2);
            }
        }

        public void StepConfirm()
        {
            // ShowDialog returns a nullable bool. True binds the shop; false re-enables the
            // button.
            bool? result = new ConfirmDialogWindow("确定和店铺（" + shopNm + "）绑定吗？")
            {
                Owner = ParentWindow
            }.ShowDialog();
            if (result == true)
            {
                // The shop ID and MAC address are saved before pageFinishProc runs.
                Utils.SetTmpVal("SHOP_ID", shopId);
                Utils.SetTmpVal("TABLET_SERIALN_NUMBER", Utils.GetMacAddress());
                if (pageFinishProc != null)
                {
                    pageFinishProc(Consts.PAGE_ID.PID_INIT_SHOP);
                }
            }
            else if (result == false)
            {
                ((modelv.InitShopViewModel)DataContext).model.IS_BTN_ENABLE = true;
            }
        }

    }
}
