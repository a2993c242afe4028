/*
 * Sends Alipay requests to Consts.HOST with RestSharp. Each method issues an asynchronous GET and,
 * in its callback, hands a string array to the caller's handler on the UI dispatcher.
 * alipayTradePay passes the raw body through, while getAlipayStatus turns the reply into an
 * outcome code plus a status or message.
 */
using CaldeLix.bean.response;
using RestSharp;
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;

namespace CaldeLix.utils
{
    /// <summary>
    /// 支付宝条码支付，经由云服务器（与 Wxpay 相同的方式）。
    /// </summary>
    public class Alipay
    {
        /// <summary>
        /// Submits a payment with authCode; totalAmount is in yuan. alipayFunc receives a
        /// one-element array holding the raw response body, or null unless the status is 200.
        /// </summary>
        public void alipayTradePay(string shopId, string outTradeNo, string authCode, string subject, string totalAmount, Delegate alipayFunc)
        {
            // Stays null unless the reply is 200, and the caller takes null as a failed send.
            String ret = null;
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/alipayTradePay/{shopId}", Method.GET);
            request.AddUrlSegment("shopId", shopId);
            // On a GET these parameters go into the query string.
            request.AddParameter("out_trade_no", outTradeNo);
            request.AddParameter("authCode", authCode);
            request.AddParameter("subject", subject);
            request.AddParameter("totalAmount", totalAmount);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            // The callback runs off the UI thread. Dispatcher.Invoke blocks it until the handler
            // returns, and it needs Application.Current to exist.
            client.ExecuteAsync(request, response =>
            {
                if (null != response && response.StatusCode == HttpStatusCode.OK)
                {
                    ret = response.Content;
                }
                // The array is passed as the single argument, so alipayFunc must take one
                // string[].
                string[] result = new string[] { ret };
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, alipayFunc, result);
            });
        }

        /// <summary>
        /// Asks the server for an Alipay order status. A 200 with data gives HTTP_OK and
        /// alipayStatus; anything else gives HTTP_ERROR and the network message.
        /// </summary>
        public void getAlipayStatus(string shopId, string outTradeNo, Action<string[]> alipayStatusFunc)
        {
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/getAlipayStatus/{shopId}/{outTradeNo}", Method.GET);
            request.AddUrlSegment("shopId", shopId);
            request.AddUrlSegment("outTradeNo", outTradeNo);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");

            // The body is deserialized into GetAlipayStatusRes.
            client.ExecuteAsync<GetAlipayStatusRes>(request, response =>
            {
                GetAlipayStatusRes getAlipayStatusRes = null;
                if (null != response && response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is null when the body does not deserialize, which then counts as
                    // HTTP_ERROR just like a non-200 status.
                    getAlipayStatusRes = response.Data;
                }
                // Slot 0 holds the outcome code, and slot 1 holds the status or the network
                // message.
                string[] result = new string[] { null, null };
                if (null == getAlipayStatusRes)
                {
                    result[0] = Consts.HTTP_ERROR;
                    result[1] = Consts.MSG_NETWORK_ERROR;
                }
                else
                {
                    result[0] = Consts.HTTP_OK;
                    // alipayStatus itself can be null while the outcome is HTTP_OK, and
                    // Page_Pay_Ali then stops querying.
                    result[1] = getAlipayStatusRes.alipayStatus;
                }
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, alipayStatusFunc, result);
            });
        }
    }
}
