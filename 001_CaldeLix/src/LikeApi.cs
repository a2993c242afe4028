/*
 * Sends RestSharp requests to the fixed host in Consts.HOST and returns the response body
 * deserialized into the caller's type T. Transport errors that RestSharp reports are rethrown as
 * an ApplicationException.
 */
using RestSharp;
using System;

namespace CaldeLix
{
    class LikeApi
    {
        private readonly string _accountSid;
        private readonly string _secretKey;
        private UriBuilder BaseUrl = new UriBuilder(Consts.HOST);

        public LikeApi(string accountSid, string secretKey)
        {
            _accountSid = accountSid;
            _secretKey = secretKey;
        }

        public LikeApi() { 
        }

        /// <summary>
        /// Each call builds a new RestClient pointed at BaseUrl, so no client state carries over
        /// between requests. RestSharp's ErrorException is kept as the InnerException so the cause
        /// stays visible.
        /// </summary>
        public T Execute<T>(RestRequest request) where T : new()
        {
            var client = new RestClient();
            client.BaseUrl = BaseUrl.Uri;
            var response = client.Execute<T>(request);

            if (response.ErrorException != null)
            {
                var message = "Error retrieving response.  Check inner details for more info.";
                var restException = new ApplicationException(message, response.ErrorException);
                throw restException;
            }
            return response.Data;
        }
    }
}
