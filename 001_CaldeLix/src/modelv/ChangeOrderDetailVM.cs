/*
 * The view model creates its ChangeOrderDetailM when it is constructed. The model holds one goods
 * line's name, prices and quantities, and derives a display discount rate whenever a discount
 * price is set.
 */
using CaldeLix.model;
using System;

namespace CaldeLix.modelv
{
    public class ChangeOrderDetailVM
    {
        #region 模型
        public ChangeOrderDetailM model { get; set; }
        #endregion
        public ChangeOrderDetailVM()
        {
            model = new ChangeOrderDetailM();
        }
    }
    public class ChangeOrderDetailM : BaseModel
    {
        private string _goodsName = "";
        public string goodsName
        {
            get
            {
                return this._goodsName;
            }
            set
            {
                this._goodsName = value;
                this.RaisePropertyChanged("goodsName");
            }
        }
        private double _discountPrice;

        public double discountPrice
        {
            get { return _discountPrice; }
            set
            {
                _discountPrice = value;
                RaisePropertyChanged("discountPrice");
                // The rate is only recomputed in this setter, so goodsPrice must be set before
                // discountPrice. If either price is zero or negative, discountRate keeps its
                // previous text.
                if (_discountPrice > 0 && _goodsPrice > 0)
                {
                    // A discount price equal to or above the goods price is shown as "无" rather
                    // than a ratio of ten or more.
                    if (_discountPrice >= _goodsPrice)
                        discountRate = "无";
                    else
                    {
                        // The ratio is scaled to tenths and printed with one decimal place. For
                        // example, a discount price of 8 on a goods price of 10 gives 0.8 × 10 =
                        // 8, shown as "8.0折".
                        discountRate = string.Format("{0:0.0}", (_discountPrice / _goodsPrice) * 10) + "折";
                        // A ratio just under 1 can round up. For example, 9.996 / 10 × 10 = 9.996
                        // formats as "10.0". It is replaced so that a real discount never reads as
                        // the full price.
                        if (discountRate.Equals("10.0折"))
                        {
                            discountRate = "9.99折";
                        }

                    }
                }
            }
        }

        private double _goodsPrice;

        public double goodsPrice
        {
            get { return _goodsPrice; }
            set {
                _goodsPrice = value;
                RaisePropertyChanged("goodsPrice");
            
            }
        }
        private string _discountRate = "";
        public string discountRate
        {
            get
            {
                return this._discountRate;
            }
            set
            {
                _discountRate = value;
                RaisePropertyChanged("discountRate");
            }
        }



        private double _goodsQuantity;

        public double goodsQuantity
        {
            get { return _goodsQuantity; }
            set {
                _goodsQuantity = value;
                RaisePropertyChanged("goodsQuantity");
            }
        }
        private double _old_goodsQuantity;
        public double old_goodsQuantity
        {
            get
            {
                return _old_goodsQuantity;
            }
            set
            {
                _old_goodsQuantity = value;
                RaisePropertyChanged("old_goodsQuantity");
            }
        }
    }
}
