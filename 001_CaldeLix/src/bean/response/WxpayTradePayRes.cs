/*
 * Holds the return string of a Wxpay trade pay call, which is null by default.
 */
using System;

namespace CaldeLix.bean.response
{
    public class WxpayTradePayRes
    {
        public String returnString { get; set; }

        public WxpayTradePayRes(){
            returnString = null;
        }
    }
}
