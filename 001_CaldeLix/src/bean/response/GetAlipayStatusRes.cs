/*
 * Holds an Alipay status string, which is null until it is set.
 */
using System;

namespace CaldeLix.bean.response
{
    public class GetAlipayStatusRes
    {
        public String alipayStatus { get; set; }

        public GetAlipayStatusRes()
        {
            alipayStatus = null;
        }
    }
}
