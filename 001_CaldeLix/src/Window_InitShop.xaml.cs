/*
 * Lets the user enter a numeric shop ID and binds this device to that shop. The input handlers
 * allow only digits, whether typed or pasted, and block spaces. Pressing Enter or clicking the
 * button runs connectShop, which saves the ID locally and posts it to the server with the MAC
 * address. The async callback turns the response into a return code and message and passes them to
 * InitFunc on the UI thread. Code "0" opens a confirmation naming the shop, and accepting it
 * closes this window with DialogResult true; any other result shows the message through the owning
 * login window's view model.
 */
using CaldeLix.model;
using CaldeLix.ui;
using CaldeLix.utils;
using RestSharp;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace CaldeLix
{
    /// <summary>
    /// Window_InitShop.xaml 的交互逻辑
    /// </summary>
    public partial class Window_InitShop : Window
    {

        /// <summary>
        /// Signature used to pass the {returnCode, message} pair from the REST callback to InitFunc
        /// through the dispatcher.
        /// </summary>
        public delegate void DelInitFunc(String[] obj);
        /// <summary>
        /// Reset from the text box on every connectShop call, so the caller can read the submitted
        /// ID after the dialog closes.
        /// </summary>
        public string shopId { get; set; }
        /// <summary>
        /// Filled only from a successful server response and shown in the confirmation prompt; it
        /// stays empty if no response has succeeded.
        /// </summary>
        private string shopNm = "";

        public Window_InitShop()
        {
            InitializeComponent();
            this.Loaded += Window_InitShop_Loaded;
            // Enter in the ID box submits the ID exactly as the button does.
            txtShopId.KeyDown += ShopId_Textbox_KeyDown;
        }

        private void ShopId_Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox shopIdTextbox = sender as TextBox;
            if (shopIdTextbox == null)
                return;
            if (e.Key == Key.Return)
            {
                connectShop();
            }
        }
        public void Window_InitShop_Loaded(object sender, RoutedEventArgs e)
        {
            txtShopId.Focus();
        }

        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text clipboard data is always rejected, and text is accepted only if every
            // character is a digit, so "123" pastes but "12 3" or "" is cancelled.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string _text = (string)e.DataObject.GetData(typeof(string));
                if (!isNumberic(_text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocking Space at key level works alongside the digit filter on typed text below.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
        }



        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each piece of composed text must be all digits; marking it handled discards it
            // before it reaches the box.
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Returns false for null or empty input, so an empty paste is rejected; Char.IsDigit also
        /// accepts non-ASCII decimal digits such as full-width ones.
        /// </summary>
        public static bool isNumberic(String _string)
        {
            if (String.IsNullOrEmpty(_string))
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

        }
        private void InitShop(object sender, RoutedEventArgs e)
        {
            connectShop();


        }
        private void connectShop()
        {
            Console.WriteLine(txtShopId.Text);
            // The ID becomes the URL segment; for example, entering 1024 posts to
            // /likeServer/cashier/initShop/1024.
            shopId = txtShopId.Text;
            RestClient client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/cashier/initShop/{shopid}", Method.POST);
            request.AddParameter("tabletSerialnNumber", Utils.GetMacAddress());
            request.AddParameter("cashierFlg", "1");
            request.AddUrlSegment("shopid", shopId);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            // Saved before the response arrives, so the value is stored whatever the server
            // answers; Window_Sync later reads this SHOP_ID key.
            Utils.SetLocalVal("SHOP_ID", txtShopId.Text);
            // execute the request
            client.ExecuteAsync<bean.ResponseLogin>(request, response =>
            {
                String returnCode;
                String message;
                bean.ResponseLogin res = response.Data;
                {
                    // Any non-200 status or a body that failed to deserialize becomes return code
                    // "-1" with the generic network message, which InitFunc treats as a failure.
                    if (response.StatusCode != HttpStatusCode.OK || res == null)
                    {
                        returnCode = "-1";
                        message = Consts.MSG_NETWORK_ERROR;
                    }
                    else
                    {
                        returnCode = res.returnCode;
                        message = res.message;
                        // Written before Dispatcher.Invoke runs InitFunc, so StepConfirm sees the
                        // new name.
                        shopNm = res.shopName;
                    }
                }
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new DelInitFunc(InitFunc), new String[] { returnCode, message });

            });
        }

        /// <summary>
        /// obj[0] is the return code and obj[1] is the message; only "0" counts as success.
        /// </summary>
        public void InitFunc(String[] obj)
        {
            if (obj[0] == "0")
            {
                StepConfirm();
                return;
            }
            // The cast requires the owner to be a Window_Login whose DataContext is a
            // MainViewModel, or it throws.
            MainViewModel mainViewModel = (MainViewModel)((Window_Login)Owner).DataContext;
            mainViewModel.ShowError(obj[1]);
            return;
        }

        /// <summary>
        /// Only an explicit true from the confirmation closes this window with DialogResult true; a
        /// cancel leaves it open so another ID can be tried.
        /// </summary>
        public void StepConfirm()
        {
            Boolean isConfirmed = true;

            ConfirmDialogWindow win_confirm = new ConfirmDialogWindow("确定和店铺（" + shopNm + "）绑定吗？");
            win_confirm.Owner = this;
            // ShowDialog returns bool?, so a null result counts as not confirmed, just like false.
            if (win_confirm.ShowDialog() != isConfirmed)
            {
                return;
            }

            DialogResult = true;
        }
    }
}
