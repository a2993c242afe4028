/*
 * Holds refund-window state: a return-goods flag, a goods name and a returned quantity. Each is
 * backed by a field, and its setter raises a change notification named after the property.
 */
namespace CaldeLix.modelv
{
    class RefundWinVM : CaldeLix.model.BaseModel
    {
        private bool _return_goods;
        public bool RETURN_GOODS
        {
            get
            {
                return this._return_goods;
            }
            set
            {
                _return_goods = value;
                this.RaisePropertyChanged("RETURN_GOODS");
            }
        }
        /// <summary>
        /// Starts as a fixed non-empty string rather than null, which is what GOODS_NAME returns
        /// until it is assigned.
        /// </summary>
        private string _goodsName = "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx";
        public string GOODS_NAME
        {
            get
            {
                return this._goodsName;
            }
            set
            {
                _goodsName = value;
                this.RaisePropertyChanged("GOODS_NAME");
            }
        }
        /// <summary>
        /// Kept as a double, so fractional quantities survive; it is 0 until set.
        /// </summary>
        private double _backQuantity;
        public double BACK_QUANTITY
        {
            get
            {
                return this._backQuantity;
            }
            set
            {
                _backQuantity = value;
                this.RaisePropertyChanged("BACK_QUANTITY");
            }
        }
    }
}
