/*
 * A bindable line item of an order for a WPF view, filled either from a `tbl_OrderDetailInfo` row
 * or by copying another item. Most setters recompute linked values and raise `PropertyChanged`:
 * quantity and prices feed the totals, the returned quantity feeds the remainder and refund
 * values, and the discount and VIP flags switch their paired visibilities. Because setters read
 * the other backing fields, the constructors set unit, price and quantity before the discount and
 * the returned quantity.
 */
using System;
using System.Windows;
using System.ComponentModel;

using CaldeLix.utils;

namespace CaldeLix.bean.db
{
    public class OrderDetailInfo : INotifyPropertyChanged
    {
        private String _goodsUnitDis = "件";//商品单位Display
        private String _goodsUnit = "件";//商品单位
        private double _goodsSellPrice = 0;//商品售价
        private double _goodsQuantity = 0;//商品数量
        private double _totalPrice = 0;//总价
        /// <summary>
        /// Set only by the `backQuantity` setter as `goodsQuantity` minus `backQuantity`; a later
        /// change to `goodsQuantity` does not refresh it.
        /// </summary>
        private double _goodsQuantityRemain;//商品余数
        private double _backQuantity = 0;
        private double _goodsPriceRemain;
        private double _backPrice;
        private double _totalVipPrice;
        private double _goodsVipSellPrice = 0;
        private String _goodsQuantityDis;
        private double _disCountTotalPrice;
        private double _discountPrice = 0;//商品优惠后单价
        private Visibility _backVisibility = Visibility.Collapsed;
        /// <summary>
        /// With no initializer these Visibility fields start at the enum's default, `Visible`,
        /// unlike the fields set to `Collapsed` above.
        /// </summary>
        private Visibility _remainVisibility;
        private Visibility _discountPriceVisibility = Visibility.Collapsed;
        private bool _isRefundBtnEnable = true;
        private Visibility _normalPriceVisiable;
        private Visibility _noVipVisiable;
        private Visibility _vipVisiable = Visibility.Collapsed;
        private Visibility _discountVisiable = Visibility.Collapsed;
        /// <summary>
        /// The unit and quantity are written to their fields directly, so `goodsUnitDis` keeps its
        /// initializer and `goodsQuantityDis` stays null. Setting `backQuantity` to 0 runs its
        /// setter, which leaves the remainder at 0 and disables the refund button.
        /// </summary>
        public OrderDetailInfo()
        {
            orderDetailId = null;
            orderId = null;
            goodsId = null;
            goodsBarCode = null;
            goodsName = "";
            _goodsUnit = "0";
            goodsBid = 0;
            goodsSellPrice = 0;
            _goodsQuantity = 0;
            backQuantity = 0;
            returnRefundFlg = "0";
            insertDatetime = null;
            updateDatetime = null;
            delFlg = null;
            discountPrice = 0;
            isModified = "0";
        }

        public String orderStatus { get; set; }//订单状态
        public String paymentMode { get; set; }//支付模式
        /// <summary>
        /// `goodsUnit` is set before `goodsQuantity` so the quantity text uses the row's unit, and
        /// `discountPrice` is set after `goodsSellPrice` because its visibility test compares the
        /// two. `backQuantity` comes last because its setter reads both.
        /// </summary>
        public OrderDetailInfo(tbl_OrderDetailInfo tbl)
        {
            orderDetailId = tbl.orderDetailId;
            orderId = tbl.orderId;
            goodsId = tbl.goodsId;
            goodsBarCode = tbl.goodsBarCode;
            goodsName = tbl.goodsName;
            goodsUnit = tbl.goodsUnit;
            goodsBid = tbl.goodsBid;
            goodsSellPrice = tbl.goodsSellPrice;
            goodsQuantity = tbl.goodsQuantity;
            discountPrice = tbl.discountPrice;
            // A null returned quantity from the row is treated as 0.
            backQuantity = tbl.backQuantity == null ? 0 : tbl.backQuantity.Value;
            returnRefundFlg = tbl.returnRefundFlg;
            // Both timestamps are the current server time as a string, not the row's own values.
            insertDatetime = Utils.GetServerSaveTime().ToString();
            updateDatetime = insertDatetime;
            delFlg = tbl.delFlg;
            isModified = tbl.isModified;
        }

        /// <summary>
        /// Copies the same properties as the row constructor plus `goodsVipSellPrice`. That setter
        /// runs after `goodsQuantity`, so `totalVipPrice` uses the copied quantity. `orderStatus`,
        /// `paymentMode` and `vid` are not copied.
        /// </summary>
        public OrderDetailInfo(OrderDetailInfo tbl)
        {
            orderDetailId = tbl.orderDetailId;
            orderId = tbl.orderId;
            goodsId = tbl.goodsId;
            goodsBarCode = tbl.goodsBarCode;
            goodsName = tbl.goodsName;
            goodsUnit = tbl.goodsUnit;
            goodsBid = tbl.goodsBid;
            goodsSellPrice = tbl.goodsSellPrice;
            goodsQuantity = tbl.goodsQuantity;
            discountPrice = tbl.discountPrice;
            backQuantity = tbl.backQuantity;
            returnRefundFlg = tbl.returnRefundFlg;
            insertDatetime = tbl.insertDatetime;
            updateDatetime = tbl.updateDatetime;
            delFlg = tbl.delFlg;
            goodsVipSellPrice = tbl.goodsVipSellPrice;
            isModified = tbl.isModified;
        }

        /// <summary>
        /// Any positive discount wins, even one at or above the sell price. For example, sell 10
        /// and discount 12 returns 12, while `discountVisiable` stays collapsed because it needs
        /// the discount to be below the sell price.
        /// </summary>
        public double GetSellPrice()
        {
            if (discountPrice > 0)
            {
                return discountPrice;
            }
            return goodsSellPrice;
        }

        public bool isRefundBtnEnable
        {
            get
            {
                return _isRefundBtnEnable;
            }
            set
            {
                _isRefundBtnEnable = value;
                OnPropertyChanged("isRefundBtnEnable");
            }
        }

        public Visibility backVisibility
        {
            get
            {
                return _backVisibility;
            }
            set
            {
                _backVisibility = value;
                OnPropertyChanged("backVisibility");
            }
        }

        public Visibility remainVisibility
        {
            get
            {
                return _remainVisibility;
            }
            set
            {
                _remainVisibility = value;
                OnPropertyChanged("remainVisibility");
            }
        }

        public Visibility discountPriceVisibility
        {
            get
            {
                return _discountPriceVisibility;
            }
            set
            {
                _discountPriceVisibility = value;
                OnPropertyChanged("discountPriceVisibility");
            }
        }

        public double goodsPriceRemain
        {
            get
            {
                return _goodsPriceRemain;
            }
            set
            {
                _goodsPriceRemain = value;
                OnPropertyChanged("goodsPriceRemain");
            }
        }

        public double goodsQuantityRemain
        {
            set
            {
                _goodsQuantityRemain = value;
                OnPropertyChanged("goodsQuantityRemain");
            }
            get
            {
                return _goodsQuantityRemain;
            }
        }

        public double backPrice
        {
            get
            {
                return _backPrice;
            }
            set
            {
                _backPrice = value;
                OnPropertyChanged("backPrice");
            }
        }

        /// <summary>
        /// Recomputes the remainder, both amounts and three UI flags from `goodsQuantity` and the
        /// effective unit price. Example: quantity 5, returned 2, no discount, price 3 gives
        /// remainder 3, remaining amount 9, returned amount 6, and both rows visible. Returning all
        /// 5 leaves remainder 0, which hides the remainder row and disables the refund button.
        /// </summary>
        public double backQuantity
        {
            set
            {
                _backQuantity = value;
                goodsQuantityRemain = goodsQuantity - backQuantity;
                if (discountPrice > 0)
                {
                    goodsPriceRemain = goodsQuantityRemain * discountPrice;
                    backPrice = backQuantity * discountPrice;
                }
                else
                {
                    goodsPriceRemain = goodsQuantityRemain * goodsSellPrice;
                    backPrice = backQuantity * goodsSellPrice;
                }

                backVisibility = _backQuantity > 0 ? Visibility.Visible : Visibility.Collapsed;
                remainVisibility = goodsQuantityRemain > 0 ? Visibility.Visible : Visibility.Collapsed;
                isRefundBtnEnable = goodsQuantityRemain > 0;
                OnPropertyChanged("backQuantity");
            }
            get
            {
                return _backQuantity;
            }
        }


        /// <summary>
        /// Setting `totalPrice` also refreshes `discountTotalPrice` through its setter.
        /// </summary>
        public double goodsSellPrice
        {
            set
            {
                _goodsSellPrice = value;
                totalPrice = _goodsQuantity * _goodsSellPrice;
                OnPropertyChanged("goodsSellPrice");
            }
            get
            {
                return _goodsSellPrice;
            }
        }

        public double goodsVipSellPrice
        {
            set
            {
                _goodsVipSellPrice = value;
                totalVipPrice = _goodsQuantity * _goodsVipSellPrice;
                OnPropertyChanged("goodsVipSellPrice");
            }
            get
            {
                return _goodsVipSellPrice;
            }
        }

        /// <summary>
        /// The value passed to `goodsQuantityDis` is ignored, because that setter reformats
        /// `_goodsQuantity` itself. `_goodsUnit` must not be null here, since `ToString` is called
        /// on it.
        /// </summary>
        public double goodsQuantity
        {
            set
            {

                _goodsQuantity = value;
                totalPrice = _goodsQuantity * _goodsSellPrice;
                totalVipPrice = _goodsQuantity * _goodsVipSellPrice;
                // Count units are shown as whole numbers, other units with three decimals. For
                // example, 1.5 becomes "1.500", and 3 in count units becomes "3".
                if (_goodsUnit.ToString().Equals(Consts.GOODS_UNIT_COUNT_DB))
                {
                    goodsQuantityDis = _goodsQuantity.ToString("#0");
                }
                else
                {
                    goodsQuantityDis = _goodsQuantity.ToString("#0.000");
                }
                OnPropertyChanged("goodsQuantity");

            }
            get
            {
                return _goodsQuantity;
            }
        }

        /// <summary>
        /// Whatever total is passed in, the discount total is always recomputed as quantity times
        /// `_discountPrice`. When there is no discount this gives 0.
        /// </summary>
        public double totalPrice
        {
            set
            {
                _totalPrice = value;
                discountTotalPrice = _goodsQuantity * _discountPrice;
                OnPropertyChanged("totalPrice");
            }
            get
            {
                return _totalPrice;
            }
        }

        public double totalVipPrice
        {
            get
            {
                return _totalVipPrice;
            }
            set
            {
                _totalVipPrice = value;
                discountTotalPrice = _goodsQuantity * _discountPrice;
                OnPropertyChanged("totalVipPrice");
            }
        }

        public String goodsUnitDis
        {
            set
            {
                _goodsUnitDis = value;
                OnPropertyChanged("goodsUnitDis");
            }
            get
            {
                return _goodsUnitDis;
            }
        }

        /// <summary>
        /// The getter can return null until a setter has formatted the quantity, for example after
        /// the parameterless constructor.
        /// </summary>
        public String goodsQuantityDis
        {
            get
            {
                return _goodsQuantityDis;
            }
            set
            {
                if (_goodsUnit.ToString().Equals(Consts.GOODS_UNIT_COUNT_DB))
                {
                    _goodsQuantityDis = _goodsQuantity.ToString("#0");
                }
                else
                {
                    _goodsQuantityDis = _goodsQuantity.ToString("#0.000");
                }
                OnPropertyChanged("goodsQuantityDis");
            }
        }

        public String orderDetailId { get; set; }//订单详细ID
        public String orderId { get; set; }//订单ID
        public String goodsId { get; set; }//商品ID
        public String goodsBarCode { get; set; }//商品条码
        public String goodsName { get; set; }//商品名称
        /// <summary>
        /// Only "0" and "1" map to a display unit; any other code leaves `goodsUnitDis` unchanged.
        /// Null is stored, but the display updates are skipped. This setter raises no change event
        /// for `goodsUnit` itself.
        /// </summary>
        public String goodsUnit
        {
            get
            {
                return _goodsUnit;
            }
            set
            {
                _goodsUnit = value;
                if (_goodsUnit != null)
                {
                    if (_goodsUnit.Equals("0"))
                    {
                        goodsUnitDis = "件";
                    }
                    else if (_goodsUnit.Equals("1"))
                    {
                        goodsUnitDis = "斤";
                    }
                    if (_goodsUnit.ToString().Equals(Consts.GOODS_UNIT_COUNT_DB))
                    {
                        goodsQuantityDis = _goodsQuantity.ToString("#0");
                    }
                    else
                    {
                        goodsQuantityDis = _goodsQuantity.ToString("#0.000");
                    }

                }
            }
        }//计量单位 0：件 1：斤 2：箱
        public double goodsBid { get; set; }//进价
        public String returnRefundFlg { get; set; }//退货标志 0：正常 1：退货
        public String insertDatetime { get; set; }//登录日时
        public String updateDatetime { get; set; }//更新日时
        public String delFlg { get; set; }//0:正常 2:已删除
        public String vid { get; set; }//vid
        public String isModified { get; set; }//增量标识 0:表示 无修改   1:表示修改过

        public Visibility normalPriceVisiable
        {
            get { return _normalPriceVisiable; }
            set
            {
                _normalPriceVisiable = value;
                OnPropertyChanged("normalPriceVisiable");
            }
        }

        public Visibility noVipVisiable
        {
            get { return _noVipVisiable; }
            set
            {
               
                _noVipVisiable = value;
                OnPropertyChanged("noVipVisiable");
            }
        }

        /// <summary>
        /// Keeps `noVipVisiable` as the opposite of this value. `Hidden` counts as not visible, so
        /// it shows the non-VIP element.
        /// </summary>
        public Visibility vipVisiable
        {
            set
            {
                _vipVisiable = value;
                if (value == Visibility.Visible)
                {
                    noVipVisiable = Visibility.Collapsed;
                }
                else
                {
                    noVipVisiable = Visibility.Visible;
                }
                OnPropertyChanged("vipVisiable");
            }
            get
            {
                return _vipVisiable;
            }
        }

        /// <summary>
        /// Keeps `normalPriceVisiable` as the opposite of this value, so the normal and discounted
        /// prices never both show.
        /// </summary>
        public Visibility discountVisiable
        {
            get { return _discountVisiable; }
            set
            {
                _discountVisiable = value;
                if (_discountVisiable == Visibility.Visible)
                {
                    normalPriceVisiable = Visibility.Collapsed;
                }
                else
                {
                    normalPriceVisiable = Visibility.Visible;
                }
                OnPropertyChanged("discountVisiable");
            }
        }

        public double discountTotalPrice
        {
            get
            {
                return _disCountTotalPrice;
            }
            set
            {
                _disCountTotalPrice = value;
                OnPropertyChanged("discountTotalPrice");
            }
        }

        /// <summary>
        /// Reads `_goodsSellPrice`, so the sell price must be set first for the comparison to hold.
        /// Example: sell 10, discount 8, quantity 2 shows the discount with a total of 16. A
        /// discount of 0 or one at or above the sell price hides it and leaves `discountTotalPrice`
        /// as it was.
        /// </summary>
        public double discountPrice
        {
            get
            {
                return _discountPrice;
            }
            set
            {
                _discountPrice = value;
                if (_discountPrice > 0 && _discountPrice < _goodsSellPrice)
                {
                    discountVisiable = Visibility.Visible;
                    discountTotalPrice = _goodsQuantity * _discountPrice;
                }
                else
                {
                    discountVisiable = Visibility.Collapsed;
                }
                OnPropertyChanged("discountPrice");
            }
        }

        #region events define and implement
        public event PropertyChangedEventHandler PropertyChanged = null;
        /// <summary>
        /// Public, so outside code can raise change events for this item. Nothing is raised while
        /// no handler is attached.
        /// </summary>
        public void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
