/*
 * Exposes a SettleM model together with two price values. Being plain auto-properties, the prices
 * raise no change notifications.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
    public class SettleVM
    {
        public SettleM model { get; set; }

        public double preferentialPrice { get; set; }
        public double realPayPrice { get; set; }
        

        public SettleVM() { this.model = new SettleM(); }
    }
}
