/*
 * Runs a dialog that registers a product by barcode, first against the server and then in the
 * local store through caldeLixDao. On Loaded it reads the shop and user ids and, if a barcode was
 * passed in, asks the server for that barcode's details. The answer is sent to
 * OrderGoodsDetailFunc, which either saves the returned goods and closes the dialog or prefills
 * the name and reference price. Enter or the OK button runs CanAdd and then InsertGoods, which
 * PUTs the product. InsertFunc receives the answer on the UI thread. The shared lastDateTime
 * timestamp lets the key handlers swallow rapid digit bursts and keeps CanAdd from firing right
 * after one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.control;
using CaldeLix.dao;
using CaldeLix.utils;
using RestSharp;
using CaldeLix.bean.db;
using CaldeLix.bean.request;
using CaldeLix.bean.response;
using System.Net;

namespace CaldeLix
{
    /// <summary>
    /// Window_InsertGoods.xaml 的交互逻辑
    /// </summary>
    public partial class Window_InsertGoods : Window
    {

        /// <summary>
        /// Barcode handed to the constructor; it is shown in the barcode box and looked up on the
        /// server once the window has loaded.
        /// </summary>
        private string _barcode = "";
        /// <summary>
        /// Shop and operator ids stay empty until Window_InsertGoods_Loaded fills them, so no
        /// request should be built before Loaded has run.
        /// </summary>
        private string mShopId = "";
        private string mUserId = "";
        private string mUserNm = "";
        /// <summary>
        /// Time of the most recent top-row digit key. It starts at construction time, so CanAdd
        /// also refuses an add within SCAN_INTERVAL_MSC of the window being created.
        /// </summary>
        DateTime lastDateTime = DateTime.Now;
        public Window_InsertGoods(string barcode)
        {
            InitializeComponent();
            _barcode = barcode;
            // The id fields are not read here; they are read in the Loaded handler, after the
            // window exists.
            Loaded += Window_InsertGoods_Loaded;

        }

        public void Window_InsertGoods_Loaded(object sender, RoutedEventArgs e)
        {
            mShopId = Utils.GetLocalVal("SHOP_ID");
            Utils.ShowDebug("mShopId:" + mShopId);
            mUserId = Utils.GetTmpVal("USER_ID");
            Utils.ShowDebug("mUserId:" + mUserId);
            mUserNm = Utils.GetTmpVal("USER_NM");
            Utils.ShowDebug("mUserNm:" + mUserNm);
            // Focus goes to the name box straight away. OrderGoodsDetailFunc may move it to the
            // price box later, when the lookup's answer arrives.
            goodsName.Focus();
            barcode.Text = _barcode;
            // With an empty barcode there is nothing to look up, and the user types every field by
            // hand.
            if (!String.IsNullOrEmpty(_barcode))
            {
                orderGoodsDetail(_barcode);
            }
        }

        private void InsertGoods(string goodsName, string price, string barcode)
        {
            // Disabling OK first makes CanAdd return false until InsertFunc enables it again, so
            // the same product is not uploaded twice.
            btnOK.IsEnabled = false;
            btnOK.Content = "正在保存，请稍候";
            UploadGoodsInfoReq req = new UploadGoodsInfoReq();
            GoodsInfo goodsInfo = new GoodsInfo();
            string goodsCode = barcode;
            // CanAdd has already checked this text with Double.TryParse, so Parse succeeds here
            // when called through CanAdd.
            double selling = Double.Parse(price);
            int unit = 0;
            string goodsClass = "000001";
            string division = "000002";
            double costRatio = 85.0;//成本占比
            // Cost is set to 85% of the selling price, for example a price of 20 gives a cost of
            // 20 * 0.85 = 17.0.
            double cost = selling * (costRatio / 100.0);
            // Only the day is recorded, as year-month-day text.
            string dataTime = DateTime.Now.ToString("yyyy-MM-dd");

            goodsInfo.shopId = mShopId;
            goodsInfo.goodsName = goodsName;
            goodsInfo.goodsBarCode = goodsCode;
            goodsInfo.goodsSellPrice = selling;
            goodsInfo.goodsUnit = unit;
            goodsInfo.goodsClass = goodsClass;
            goodsInfo.goodsDivision = division;
            goodsInfo.goodsBid = cost;
            goodsInfo.bidDate = dataTime;

            req.goodsInfo = goodsInfo;
            req.operatorId = mUserId;
            req.hardWareNumber = Utils.GetLocalVal("TABLET_SERIALN_NUMBER");
            req.operationForm = "收银端WIN";
            insertGoodsService(req);
        }

        private void orderGoodsDetail(string goodsBarCode)
        {
            // Looks up a barcode with a GET; goodsBarCode is sent as a request parameter and the
            // shop id fills the {shopId} path segment.
            RestClient client = new RestClient(Consts.HOST);
                
                RestRequest request = new RestRequest("/likeServer/orderGoodsDetail/{shopId}", Method.GET);
                request.AddParameter("goodsBarCode", goodsBarCode);
                request.AddUrlSegment("shopId", mShopId);

                request.AddHeader("Content-Type", "application/json; charset=utf-8");
                request.AddHeader("Accept", "application/json");
                // The callback runs off the UI thread, so it touches no controls and hands its
                // results to the dispatcher instead.
                client.ExecuteAsync<UploadGoodsInfoRes>(request,response =>
                {
                        int returnCode = -1;                      
                        int existCode = 0;
                        GoodsInfo goodsInfo = null;
                
                        var goodsResultRes = response.Data;
                        // A non-OK status or a body that did not deserialize is reduced to
                        // returnCode -1 with no goods, which OrderGoodsDetailFunc ignores.
                        if ((response.StatusCode != HttpStatusCode.OK)||(goodsResultRes==null))
                        {
                            returnCode = -1;                  
                        }
                        else
                        {
                            returnCode = goodsResultRes.returnCode;
                            existCode = goodsResultRes.existCode;
                            goodsInfo = goodsResultRes.goodsInfo;
                            
                        }

                        // Packs the results in a fixed order for OrderGoodsDetailFunc: [0]
                        // returnCode (boxed int), [1] existCode (boxed int), [2] GoodsInfo or
                        // null.
                        object[] obj = { returnCode, existCode,goodsInfo };
                       
                        // Invoke blocks the callback thread until OrderGoodsDetailFunc has run on
                        // the UI thread.
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new DelOrderGoodsDetailFunc(OrderGoodsDetailFunc), obj);

                });
                    
                      
            }
 
        
        public delegate void DelOrderGoodsDetailFunc(object[] obj);
       

        public void OrderGoodsDetailFunc(object[] obj)
        {
            // Only returnCode 0 with existCode 0 and goods present saves straight to the local
            // store; for example, a response of 0, 0 and a GoodsInfo closes the dialog with true
            // when the window is visible.
            if ((((int)obj[0]) == 0)&&(((int)obj[1])==0)&&(obj[2]!=null))
            {
                GoodsInfo g = (GoodsInfo)obj[2];
                caldeLixDao.InsertGoodsInfo(g);
                if (IsVisible) DialogResult = true;
            }
            else if (obj[2] != null)
            {
                
                // Any other answer that still carries goods prefills the form, and the user
                // completes the price before adding.
                goodsName.Text = ((GoodsInfo)obj[2]).goodsName;
                if (((GoodsInfo)obj[2]).goodsReferencePrice != 0)
                {
                    // A reference price of 12.5 is shown as "12.50"; a value of 0 shows the
                    // placeholder text instead.
                    referencePrice.Text = ((GoodsInfo)obj[2]).goodsReferencePrice.ToString("#0.00");
                }
                else
                {
                    referencePrice.Text = "无";
                }
               
                price.Focus();
    
            }
            
            
        }
        /// <summary>
        /// 商品录入
        /// </summary>
        /// <param name="uploadGoodsInfoReq"></param>
        private void insertGoodsService(UploadGoodsInfoReq uploadGoodsInfoReq)
        {
            // The shop id for the URL is taken from the request's goods, which InsertGoods set to
            // mShopId.
            GoodsInfo goodsInfo = uploadGoodsInfoReq.goodsInfo;
            RestClient client = new RestClient(Consts.HOST);
            RestRequest request = new RestRequest("/likeServer/uploadGoodsInfo/{shopId}", Method.PUT);

            request.AddUrlSegment("shopId", goodsInfo.shopId);
            request.AddJsonBody(uploadGoodsInfoReq);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
           

            // As with the lookup, this callback does no UI work and reports through the dispatcher
            // in the same [returnCode, existCode, goods] layout.
            client.ExecuteAsync<UploadGoodsInfoRes>(request, response =>
            {
               
                int returnCode = -1;                
                int existCode = 0;                    
                
                GoodsInfo goodsInfoRes=null;
                var upRes = response.Data;
                // Network failures and unreadable bodies both become returnCode -1, the only value
                // InsertFunc treats as a network error.
                if ((response.StatusCode != HttpStatusCode.OK) || (upRes == null))
                {
                    returnCode = -1;                   
                }
                else
                {
                    returnCode = upRes.returnCode;
                    existCode = upRes.existCode;                    
                    goodsInfoRes = upRes.goodsInfo;
                }
                object[] obj = { returnCode , existCode ,goodsInfoRes};
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new InsertGoodsFunc(InsertFunc), obj);
            });
        }
        public delegate void InsertGoodsFunc(object[] obj);

        public void InsertFunc(object[] obj)
        {
            try
            {
                // obj[0] is a boxed int, so it is compared as text. Any other returnCode counts as
                // a server answer, and success then depends only on returned goods and the local
                // insert.
                if (("-1").Equals(obj[0].ToString()))
                {
                    ((Window_LikeMain)Owner).ShowMessage("网络异常，添加商品失败。", 2);
                    btnOK.IsEnabled = true;
                    btnOK.Content = "确定";
                }
                else
                {
                    GoodsInfo goodsInfoRes = (GoodsInfo)obj[2];
                    if (goodsInfoRes != null)
                    {
                        GoodsInfo goodsInfo = goodsInfoRes;
                        // The product counts as added only when the local insert reports more than
                        // zero rows; otherwise OK is enabled again so the user can retry.
                        if(caldeLixDao.InsertGoodsInfo(goodsInfo)>0){
                            ((Window_LikeMain)Owner).ShowMessage("添加商品成功", 0);
                            DialogResult = true;
                        }else{
                            ((Window_LikeMain)Owner).ShowMessage("网络异常，添加商品失败。", 2);
                            btnOK.IsEnabled = true;
                            btnOK.Content = "确定";
                        }
                    }
                    else
                    {
                        ((Window_LikeMain)Owner).ShowMessage("网络异常，添加商品失败。", 2);
                        btnOK.IsEnabled = true;
                        btnOK.Content = "确定";

                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
                btnOK.IsEnabled = true;
                btnOK.Content = "确定";
            }

        }

        private string getCurrentTime()
        {
            // ToFileTimeUtc counts 100-ns ticks since 1601; while that count has 18 digits,
            // keeping the first 11 drops 7 digits and so gives whole seconds.
            return DateTime.UtcNow.ToFileTimeUtc().ToString().Substring(0, 11);
        }

        private void goods_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// 商品号输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarcodePreviewKeyDownn(object sender, KeyEventArgs e)
        {
             switch (e.Key)
            {
                case Key.Escape:
                    if (!IsVisible) return;
                    DialogResult = false;
                    break;
                case Key.Down:
                    
                    e.Handled = true;

                    // Down moves to the name box and puts the caret after the existing text; Up is
                    // swallowed because nothing lies above.
                    goodsName.Focus();
                    goodsName.SelectionStart = goodsName.Text.Length;

                    break;
                case Key.Up:
                    e.Handled = true;
                    break;
                case Key.Back:
                case Key.Tab:
                case Key.Enter:
                    break;
                case Key.Left:
                case Key.Right:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    // A digit that arrives within SCAN_ONE_INTERVAL_MSC of the previous one is
                    // swallowed. Because the timestamp moves on every digit, only the first key of
                    // a fast run gets through.
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        e.Handled = true;
                    }
                    lastDateTime = DateTime.Now;
                    break;
                default:
                    e.Handled = true;
                    break;
             }

            
        }


        /// <summary>
        /// Enter in the barcode box starts an add, subject to the same CanAdd checks as the other
        /// entry paths.
        /// </summary>
        private void BarcodeKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {

                case Key.Enter:
                    if(CanAdd())
                        this.InsertGoods(goodsName.Text, price.Text, barcode.Text);
                    break;
            }
        }

        /// <summary>
        /// 商品名输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoodsPreviewKeyDownn(object sender, KeyEventArgs e)
        {

            switch (e.Key)
            {
                case Key.Escape:
                    if (!IsVisible) return;
                    DialogResult = false;
                    break;
                case Key.Down:

                    e.Handled = true;
                    price.Focus();
                    price.SelectionStart = price.Text.Length;
                    break;
                case Key.Up:

                    e.Handled = true;
                    barcode.Focus();
                    barcode.SelectionStart = barcode.Text.Length;
                    break;
                case Key.Enter:
                    break;
                case Key.Right:

                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        e.Handled = true;
                    }
                    lastDateTime = DateTime.Now;
                    break;

            }
        }

        private void GoodsNameKeyDown(object sender, KeyEventArgs e)
        {

            switch (e.Key)
            {
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    // The same burst check is applied here too, and it also moves lastDateTime
                    // forward.
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        e.Handled = true;
                    }
                    lastDateTime = DateTime.Now;
                    break;
                case Key.Enter:

                    if (CanAdd())
                        this.InsertGoods(goodsName.Text, price.Text, barcode.Text);
                    break;
            }
        }

        /// <summary>
        /// 价格输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PricePreviewKeyDown(object sender, KeyEventArgs e)
        {
            InputMethod.Current.ImeState = InputMethodState.Off;
            switch (e.Key)
            {
                case Key.Escape:
                    if (!IsVisible) return;
                    DialogResult = false;
                    break;
                case Key.Up:

                    // Up moves focus without setting Handled, unlike the Down and Up cases in the
                    // other boxes.
                    goodsName.Focus();
                    goodsName.SelectionStart = goodsName.Text.Length;
                    break;
                case Key.Back:
                case Key.Tab:
                case Key.Enter:

                    break;
                case Key.Left:


                    break;
                case Key.Right:


                    break;
                case Key.Decimal:

                    break;
                case Key.OemPeriod:

                    break;
                case Key.NumPad0:

                    break;
                case Key.NumPad1:

                    break;
                case Key.NumPad2:

                    break;
                case Key.NumPad3:

                    break;
                case Key.NumPad4:

                    break;
                case Key.NumPad5:

                    break;
                case Key.NumPad6:

                    break;
                case Key.NumPad7:

                    break;
                case Key.NumPad8:

                    break;
                case Key.NumPad9:

                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:

                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        e.Handled = true;
                    }
                    lastDateTime = DateTime.Now;

                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Single gate for every add path: the Enter handlers and the OK button all call
        /// InsertGoods only when this returns true.
        /// </summary>
        private bool CanAdd()
        {
            // OK stays disabled while an upload is pending, so a second Enter sends nothing.
            if (!btnOK.IsEnabled)
                return false;
            // Refuses an add within SCAN_INTERVAL_MSC of the last top-row digit key, so an Enter
            // that follows a rapid burst of digits does not submit the form.
            if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_INTERVAL_MSC)
                return false;
            if (String.IsNullOrEmpty(barcode.Text) || String.IsNullOrEmpty(price.Text) || String.IsNullOrEmpty(goodsName.Text))
                return false;
            double parsedPrice;
            // Price must parse as a double, which guarantees that the Double.Parse in InsertGoods
            // succeeds.
            if (!Double.TryParse(price.Text, out parsedPrice))
                return false;
            return true;
        }
        private void PriceKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    DoAddGoods();

                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        e.Handled = true;
                    }
                    lastDateTime = DateTime.Now;

                    break;
            }
        }

        /// <summary>
        /// Shared by PriceKeyDown and the OK button, so both follow the same CanAdd rules.
        /// </summary>
        private void DoAddGoods()
        {
            if (CanAdd())
                this.InsertGoods(goodsName.Text, price.Text, barcode.Text);

        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Setting DialogResult is guarded by IsVisible, as in the other Escape
                    // handlers.
                    if (!IsVisible) return;
                    DialogResult = false;
                    break;
                   

            }
          
        }
        /// <summary>
        /// 添加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmKeyDown(object sender, RoutedEventArgs e)
        { 
            DoAddGoods();
        }

        private void price_GotFocus(object sender, RoutedEventArgs e)
        {
            // Switching the input method off keeps composed characters out of the price box when
            // it gains focus.
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        /// <summary>
        /// Returns true and marks Enter handled when Enter arrives within SCAN_ONE_INTERVAL_MSC of
        /// the last digit, i.e. when it ends a fast digit burst; top-row digits only refresh the
        /// timestamp.
        /// </summary>
        private Boolean All_PreviewKeyDown(KeyEventArgs e)
        {

            Boolean flag = false;
            switch (e.Key)
            {

                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    lastDateTime = DateTime.Now;
                    break;
                case Key.Enter:

                    if (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds > Consts.SCAN_ONE_INTERVAL_MSC)
                    {
                        flag = false;
                    }
                    else
                    {
                        flag = true;
                        e.Handled = true;
                    }
                    break;
            }
            return flag;
        }
    }
}
