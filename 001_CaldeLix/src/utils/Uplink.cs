using CaldeLix.bean.request;
using CaldeLix.bean.response;
using RestSharp;
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;

namespace CaldeLix.utils
{
    /// <summary>
    /// 把上次同步以后变更的会计情报（订单、订单明细）上传到服务器。
    /// </summary>
    public class Uplink
    {
        /// <summary>
        /// POSTs new UploadShopInfoReqEx(req) as JSON to /likeServer/uploadShopInfo/{shopId}.
        /// upLinkFunc gets {HTTP_OK, message} when the server answers 200 with returnCode 0,
        /// otherwise {HTTP_ERROR, message}, on the UI thread. The reply {returnCode, message} has the
        /// shape of SendConfirmRes.
        /// </summary>
        public void doUpLink(UploadShopInfoReq req, Delegate upLinkFunc)
        {
            var client = new RestClient(Consts.HOST);
            var request = new RestRequest("/likeServer/uploadShopInfo/{shopId}", Method.POST);
            request.AddUrlSegment("shopId", req.shopId);
            request.AddJsonBody(new UploadShopInfoReqEx(req));
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");

            client.ExecuteAsync<SendConfirmRes>(request, response =>
            {
                SendConfirmRes uploadShopInfoRes = null;
                if (null != response && response.StatusCode == HttpStatusCode.OK)
                {
                    uploadShopInfoRes = response.Data;
                }
                string[] result = new string[] { Consts.HTTP_ERROR, Consts.MSG_NETWORK_ERROR };
                if (null != uploadShopInfoRes)
                {
                    result[0] = uploadShopInfoRes.returnCode == 0 ? Consts.HTTP_OK : Consts.HTTP_ERROR;
                    result[1] = uploadShopInfoRes.message;
                }
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, upLinkFunc, result);
            });
        }
    }
}
