/*
 * Holds the bindable state of a goods screen: visibility and enable flags, filter captions, paging
 * numbers, order details and totals, and the goods, class and setting collections. Each setter
 * stores the new value and then raises a change notification named after the property, through
 * RaisePropertyChanged from the base model. A few setters drive others: isAddGoods sets enableDel,
 * isPlucodeOnly rewrites both filter captions and showPluOnly, unitType sets pluCodeFocus, and
 * RIGHT_MODE picks RIGHT_NM and IS_SHOW_PAY. The driven properties notify for themselves, so
 * assigning the driving property is enough to refresh every dependent binding.
 */
using System.Collections.ObjectModel;
using System.Windows;
using CaldeLix.bean.db;
using CaldeLix.utils;

namespace CaldeLix.modelv
{
    /// <summary>
    /// No setter compares the old and new value, so each assignment raises a notification even when
    /// nothing changed, and bindings that react to changes run again on a repeated value.
    /// </summary>
    public class PageGoodsM : model.BaseModel
    {

        /// <summary>
        /// Starts collapsed, so the element bound to newVisibility takes no layout space until code
        /// sets it visible.
        /// </summary>
        Visibility _newVisibility = Visibility.Collapsed;

        public Visibility newVisibility { get { return _newVisibility; }
            set
            {
                this._newVisibility = value;
                RaisePropertyChanged("newVisibility");
            }
        }

        bool _submitEnable;

        public bool submitEnable
        {
            get { return _submitEnable; }
            set
            {
                this._submitEnable = value;
                RaisePropertyChanged("submitEnable");
            }
        }

        Visibility _emptyDetailVisibility;

        public Visibility emptyDetailVisibility {
            get { return _emptyDetailVisibility; }
            set
            {
                this._emptyDetailVisibility = value;
                RaisePropertyChanged("emptyDetailVisibility");
            }
        }

        int _goodsType;
        public int goodsType {
            get { return _goodsType; }
            set
            {
                this._goodsType = value;
                RaisePropertyChanged("goodsType");
            }
        }


        double _purchaseOrderQuantity;
        public double purchaseOrderQuantity {
            get { return _purchaseOrderQuantity; }
            set
            {
                this._purchaseOrderQuantity = value;
                RaisePropertyChanged("purchaseOrderQuantity");
            }
        }



        /// <summary>
        /// Starts as an empty collection rather than null, so bindings and loops over GOODS_LIST
        /// work before any load. Adding to or removing from this instance is reported by the
        /// collection itself, while assigning a new instance through the setter is reported as a
        /// GOODS_LIST change instead.
        /// </summary>
        ObservableCollection<GoodsInfo> _goodsList = new ObservableCollection<GoodsInfo>();
        public ObservableCollection<GoodsInfo> GOODS_LIST
        {
            get { return _goodsList; }
            set
            {
                this._goodsList = value;
                RaisePropertyChanged("GOODS_LIST");
            }
        }


        string _curClassName = "全部商品";
        public string curClassName
        {
            get { return _curClassName; }
            set
            {
                this._curClassName = value;
                RaisePropertyChanged("curClassName");
            }
        }

        bool _enableDel;
        public bool enableDel
        {
            get { return _enableDel; }
            set
            {
                this._enableDel = value;
                RaisePropertyChanged("enableDel");
            }
        }
        /// <summary>
        /// Starts true, which agrees with enableDel's default of false; the setter keeps enableDel
        /// equal to its negation, so deleting is enabled only outside add mode.
        /// </summary>
        bool _isAddGoods = true;
        public bool isAddGoods { get { return _isAddGoods; }
            set
            {
                this._isAddGoods = value;
                // The field is stored first, then enableDel is updated and notified before
                // isAddGoods is notified, so a handler for either property already sees both
                // values consistent. Example: setting false stores false, sets enableDel to true,
                // then notifies isAddGoods.
                enableDel = !_isAddGoods;
                RaisePropertyChanged("isAddGoods");
            }
        }

        Visibility _showColPlu;

        public Visibility showColPlu
        {
            get { return _showColPlu; }
            set
            {
                this._showColPlu = value;
                RaisePropertyChanged("showColPlu");
            }
        }

        Visibility _showColGoodsQuantity;

        public Visibility showColGoodsQuantity
        {
            get { return _showColGoodsQuantity; }
            set
            {
                this._showColGoodsQuantity = value;
                RaisePropertyChanged("showColGoodsQuantity");
            }
        }

        Visibility _showColGoodsWarnQuantity;

        public Visibility showColGoodsWarnQuantity
        {
            get { return _showColGoodsWarnQuantity; }
            set
            {
                this._showColGoodsWarnQuantity = value;
                RaisePropertyChanged("showColGoodsWarnQuantity");
            }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the element's layout space; this default matches
        /// isPlucodeOnly starting false.
        /// </summary>
        private Visibility _showPluOnly = Visibility.Hidden;

        public Visibility showPluOnly { get { return _showPluOnly; }
            set
            {
                this._showPluOnly = value;
                RaisePropertyChanged("showPluOnly");
            }
        }

        bool _isPlucodeOnly;

        public bool isPlucodeOnly { get { return _isPlucodeOnly; }
            set
            {
                // The captions are set before the field is stored, so the goodsFilterName and
                // goodsFilterTitle notifications fire while isPlucodeOnly still reads the old
                // value; a handler for those two must not rely on isPlucodeOnly.
                if (value){
                    goodsFilterName = "F12（查看全部商品）";
                    goodsFilterTitle = "散称商品";
                }else{
                    goodsFilterName = "F12（只查看散称商品）";
                    goodsFilterTitle = "最近修改的商品列表";
                }
                // After the field is stored, showPluOnly follows the flag, with true giving
                // Visible and false giving Hidden. isPlucodeOnly is the last of the four
                // properties this setter touches to be notified.
                this._isPlucodeOnly = value;
                if (_isPlucodeOnly) {
                    showPluOnly = Visibility.Visible;
                }
                else {
                    showPluOnly = Visibility.Hidden;
                }
                RaisePropertyChanged("isPlucodeOnly");
            }
        }

        /// <summary>
        /// totalPage and curPage are not checked against each other here, so keeping curPage within
        /// totalPage is left to the code that sets them.
        /// </summary>
        int _totalPage;

        public int totalPage { get { return _totalPage; }
            set
            {
                this._totalPage = value;
                RaisePropertyChanged("totalPage");
            }
        }

        int _curPage;

        public int curPage { get { return _curPage; }
            set
            {
                this._curPage = value;
                RaisePropertyChanged("curPage");
            }
        }

        /// <summary>
        /// This title and the name below keep their initial values until isPlucodeOnly is first
        /// assigned, which then rewrites them as a pair.
        /// </summary>
        string _goodsFilterTitle = "最近修改的商品列表";

        public string goodsFilterTitle { get { return _goodsFilterTitle; }
            set
            {
                this._goodsFilterTitle = value;
                RaisePropertyChanged("goodsFilterTitle");
            }
        }

        string _goodsFilterName = "F12（查看全部商品）";

        public string goodsFilterName { get { return _goodsFilterName; }
            set
            {
                this._goodsFilterName = value;
                RaisePropertyChanged("goodsFilterName");
            }
        }

        bool _pluCodeFocus;
        public bool pluCodeFocus { get { return _pluCodeFocus; }
            set
            {
                this._pluCodeFocus = value;
                RaisePropertyChanged("pluCodeFocus");
            }
        }

        /// <summary>
        /// Until the first assignment, _unitType holds the enum's zero value and pluCodeFocus stays
        /// false, because the focus rule runs only in the setter.
        /// </summary>
        UnitType _unitType;
        public UnitType unitType
        {
            get { return _unitType; }
            set {
                this._unitType = value;
                // Gram clears pluCodeFocus and every other unit sets it, before unitType is
                // notified. The flag is assigned even when it already has that value, so a focus
                // binding is notified again each time.
                if (value == UnitType.Gram)
                {
                    pluCodeFocus = false;
                }
                else {
                    pluCodeFocus = true;
                }
                RaisePropertyChanged("unitType");
            }
        }


        /// <summary>
        /// Starts as a fixed length of zero while tmpHeight starts as one star, so in a grid the
        /// star length takes all remaining space and this one takes none until changed.
        /// </summary>
        GridLength _pluHeight = new GridLength(0);

        public GridLength pluHeight
        {
            get { return _pluHeight; }
            set
            {
                this._pluHeight = value;
                RaisePropertyChanged("pluHeight");
            }
        }

        GridLength _tmpHeight = new GridLength(1,GridUnitType.Star);

        public GridLength tmpHeight
        {
            get { return _tmpHeight; }
            set
            {
                this._tmpHeight = value;
                RaisePropertyChanged("tmpHeight");
            }
        }

        bool _f1 = true;
        public bool F1
        {
            get { return _f1; }
            set
            {
                this._f1 = value;
                RaisePropertyChanged("F1");
            }
        }

        bool _refund_all_btn_enable = true;
        public bool REFUND_ALL_BTN_ENABLE
        {
            get { return _refund_all_btn_enable; }
            set
            {
                this._refund_all_btn_enable = value;
                RaisePropertyChanged("REFUND_ALL_BTN_ENABLE");
            }
        }

        /// <summary>
        /// Starts collapsed while SUM_VISIBILITY starts visible. The two are independent
        /// properties, so code that swaps them must set both.
        /// </summary>
        Visibility _sum_back_visibility = Visibility.Collapsed;

        public Visibility SUM_BACK_VISIBILITY
        {
            get { return _sum_back_visibility; }
            set
            {
                this._sum_back_visibility = value;
                RaisePropertyChanged("SUM_BACK_VISIBILITY");
            }
        }

        Visibility _sum_visibility = Visibility.Visible;

        public Visibility SUM_VISIBILITY
        {
            get { return _sum_visibility; }
            set
            {
                this._sum_visibility = value;
                RaisePropertyChanged("SUM_VISIBILITY");
            }
        }

        /// <summary>
        /// Starts in pay-method mode, matching the defaults of RIGHT_NM and IS_SHOW_PAY below, so
        /// the three agree before any assignment.
        /// </summary>
        int _right_mode = Consts.RIGHT_MODE_PAY_METHOD;
        public int RIGHT_MODE { get { return _right_mode; }
            set
            {
                this._right_mode = value;
                // RIGHT_MODE is notified before the dependent values change, so a handler for it
                // still sees the previous RIGHT_NM and IS_SHOW_PAY.
                RaisePropertyChanged("RIGHT_MODE");
                // Only the two known modes are told apart, and any other value falls back to the
                // pay-method name with the pay area visible. Select-goods mode hides that area
                // with Hidden, which keeps its layout space.
                if (_right_mode == Consts.RIGHT_MODE_PAY_METHOD) {
                    RIGHT_NM = Consts.RIGHT_NAME_PAY_METHOD;
                    IS_SHOW_PAY = Visibility.Visible;
                }
                else if (_right_mode == Consts.RIGHT_MODE_SELECT_GOODS) {
                    RIGHT_NM = Consts.RIGHT_NAME_SELECT_GOODS;
                    IS_SHOW_PAY = Visibility.Hidden;
                }
                else
                {
                    RIGHT_NM = Consts.RIGHT_NAME_PAY_METHOD;
                    IS_SHOW_PAY = Visibility.Visible;
                }
            }
        }

        string _right_nm = Consts.RIGHT_NAME_PAY_METHOD;
        public string RIGHT_NM { get { return _right_nm; }
            set
            {
                this._right_nm = value;
                RaisePropertyChanged("RIGHT_NM");
            }
        }

        Visibility _is_show_pay = Visibility.Visible;
        public Visibility IS_SHOW_PAY { get { return _is_show_pay; }
            set
            {
                this._is_show_pay = value;
                RaisePropertyChanged("IS_SHOW_PAY");
            }
        }


        /// <summary>
        /// Order details start as empty strings rather than null, so text bindings and string calls
        /// work before an order is loaded.
        /// </summary>
        string _orderId = "";
        public string ORDER_ID { get { return _orderId; }
            set
            {
                this._orderId = value;
                RaisePropertyChanged("ORDER_ID");
            }
        }

        string _orderTime = "";
        public string ORDER_TIME { get { return _orderTime; }
            set
            {
                this._orderTime = value;
                RaisePropertyChanged("ORDER_TIME");
            }
        }

        string _clerkId = "";
        public string CLERK_ID { get { return _clerkId; }
            set
            {
                this._clerkId = value;
                RaisePropertyChanged("CLERK_ID");
            }
        }
        string _paymentMode = "";

        public string PAYMENT_MODE { get { return _paymentMode; }
            set
            {
                this._paymentMode = value;
                RaisePropertyChanged("PAYMENT_MODE");
            }
        }
        /// <summary>
        /// The quantities and prices here are independent doubles, and none is computed from
        /// another in this class, so totals must be set by whoever changes the counts.
        /// </summary>
        double _count = 0.00;
        public double COUNT { get { return _count; }
            set
            {
                this._count = value;
                RaisePropertyChanged("COUNT");
            }
        }
        /// <summary>
        /// 0.00f is a float literal widened to double; zero converts exactly, so the start value
        /// equals the 0.00 used elsewhere.
        /// </summary>
        double _count_price = 0.00f;
        public double COUNT_PRICE {
            get { return _count_price; }
            set
            {
                this._count_price = value;
                RaisePropertyChanged("COUNT_PRICE");
            }
        }
        double _total_count = 0.00;
        public double TOTAL_COUNT { get { return _total_count; }
            set
            {
                this._total_count = value;
                RaisePropertyChanged("TOTAL_COUNT");
            }
        }
        double _total_price = 0.00;
        public double TOTAL_PRICE { get { return _total_price; }
            set
            {
                this._total_price = value;
                RaisePropertyChanged("TOTAL_PRICE");
            }
        }

        double _count_back = 0.00;
        public double COUNT_BACK { get { return _count_back; }
            set
            {
                this._count_back = value;
                RaisePropertyChanged("COUNT_BACK");
            }
        }

        double _count_back_price = 0.00f;
        public double COUNT_BACK_PRICE {
            get { return _count_back_price; }
            set
            {
                this._count_back_price = value;
                RaisePropertyChanged("COUNT_BACK_PRICE");
            }
        }


        /// <summary>
        /// Like GOODS_LIST, this collection and SETTING_INFO start empty and raise their own
        /// property notification only when replaced as a whole.
        /// </summary>
        ObservableCollection<ClassInfo> _classInfo = new ObservableCollection<ClassInfo>();
        public ObservableCollection<ClassInfo> CLASS_INFO
        {
            get { return _classInfo; }
            set
            {
                this._classInfo = value;
                RaisePropertyChanged("CLASS_INFO");
            }
        }


        ObservableCollection<SettingInfo> _SettingInfo = new ObservableCollection<SettingInfo>();
        public ObservableCollection<SettingInfo> SETTING_INFO
        {
            get { return _SettingInfo; }
            set
            {
                this._SettingInfo = value;
                RaisePropertyChanged("SETTING_INFO");
            }
        }

    }
}
