/*
 * Sends two payment requests to a remote server through RestSharp and hands each result back to a
 * caller-supplied delegate on the WPF UI thread. getWxpayStatus asks for the status of one trade
 * and always replies with a two-element string array: a result code plus either the status or a
 * network-error message. wxpayTradePay submits a payment with an auth code and replies with a
 * one-element array holding the raw response body, or null. Both calls return at once, and the
 * delegate runs later on the UI thread via the application dispatcher.
 */
using CaldeLix.bean.response;
using RestSharp;
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;

namespace CaldeLix
{
    public class Wxpay
    {
        public static void getWxpayStatus(string shopId, string outTradeNo, Delegate wxpayFunc)
        {
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/getWxpayStatus/{shopId}/{outTradeNo}", Method.GET);
            Console.Out.WriteLine("/likeServer/getWxpayStatus/{shopId}/{outTradeNo}"+outTradeNo);
            request.AddUrlSegment("shopId", shopId);
            request.AddUrlSegment("outTradeNo", outTradeNo);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            
            // The callback runs on a background thread once the request completes, so it must not
            // touch UI objects directly.
            client.ExecuteAsync<GetWxpayStatusRes>(request, response =>
            {
                GetWxpayStatusRes getWxpayStatusRes = null;
                // A 200 reply whose body could not be mapped leaves Data null, so it is reported
                // the same way as a non-200 or failed request: HTTP_ERROR with the network-error
                // message.
                if (null != response && response.StatusCode == HttpStatusCode.OK)
                {
                    getWxpayStatusRes = response.Data;
                }
                string[] result = new string[] { null, null };
                if (null == getWxpayStatusRes)
                {
                    result[0] = Consts.HTTP_ERROR;
                    result[1] = Consts.MSG_NETWORK_ERROR;
                }
                else
                {
                    result[0] = Consts.HTTP_OK;
                    result[1] = getWxpayStatusRes.wxpayStatus;
                    Console.WriteLine("微信订单" + outTradeNo + "取得的status为:" + result[1]);
                }
                // Invoke passes the whole array as the single argument, so wxpayFunc must take one
                // string[] parameter; it blocks this callback until the delegate returns, and
                // Application.Current must exist.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, wxpayFunc, result);
            });
        }
             
        public static void wxpayTradePay(string shopId, string out_trade_no, string authCode, string body, int totalFee, string deviceInfo, Delegate wxpayFunc)
        {
            String ret = null;
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/wxpayTradePay/{shopId}", Method.GET);
            Console.Out.WriteLine("/likeServer/wxpayTradePay/{shopId}"+shopId);
            request.AddUrlSegment("shopId", shopId);
            // On a GET request these parameters are sent in the query string, not as a body.
            request.AddParameter("out_trade_no", out_trade_no);
            request.AddParameter("authCode", authCode);
            request.AddParameter("body", body);
            // With Consts.DEBUG on, every trade is sent with totalFee 1 whatever amount the caller
            // passed, for example 2580 becomes 1.
            request.AddParameter("totalFee", Consts.DEBUG ? 1 : totalFee);
            request.AddParameter("deviceInfo", deviceInfo);

            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");
            client.ExecuteAsync<WxpayTradePayRes>(request, response =>
            {
                WxpayTradePayRes wxpayTradePayRes = response.Data;
                if (null != response && response.StatusCode == HttpStatusCode.OK)
                {
                    // The caller receives the unparsed response text and must decode it itself;
                    // any non-200 outcome yields a single null element.
                    ret = response.Content;
                }
                string[] result = new string[] { ret };
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, wxpayFunc, result);
            });
        }

    }
}
