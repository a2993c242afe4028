using RestSharp;

namespace CaldeLix.utils
{
    /// <summary>
    /// 云服务器请求。调用方自己添加 Content-Type / Accept 头和参数；服务器不要求认证头。
    /// </summary>
    public class LikeRequest : RestRequest
    {
        public LikeRequest(string resource, Method method) : base(resource, method)
        {
        }
    }
}
