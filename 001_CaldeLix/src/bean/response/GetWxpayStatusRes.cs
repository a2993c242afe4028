using System;

namespace CaldeLix.bean.response
{
    public class GetWxpayStatusRes
    {
        public String wxpayStatus { get; set; }

        /// <summary>
        /// wxpayStatus starts null. Callers must treat null as no status received.
        /// </summary>
        public GetWxpayStatusRes()
        {
            wxpayStatus = null;
        }
    }
}
