/*
 * Holds the bindable state of a settlement screen: margins, counts and prices, visibility flags,
 * menu lists and the current order's identifiers. Every setter stores the value and raises a
 * change notification by name, even when the value is unchanged. A few setters also drive
 * dependent properties. The corner number sets its badge visibility, the right-panel mode sets the
 * panel title and pay-area visibility, and each discount flag sets the matching normal-price flag
 * to the opposite state. Callers set only the driving property and the dependents follow.
 */
using CaldeLix.bean.db;
using CaldeLix.modelv;
using CaldeLix.utils;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace CaldeLix.model
{
    public class SettleM : BaseModel
    {
        /// <summary>
        /// Thickness is a struct, so reading CenterMargin returns a copy; changing that copy's
        /// fields raises nothing, and only assigning a new value through the setter notifies.
        /// </summary>
        private Thickness _CenterMargin = new Thickness(10, 0, 10, 10);
        public Thickness CenterMargin { get { return _CenterMargin; } set { _CenterMargin = value; RaisePropertyChanged("CenterMargin"); } }

        private Thickness _MenuMargin = new Thickness(0, 0, 10, 0);
        public Thickness MenuMargin { get { return _MenuMargin; } set { _MenuMargin = value; RaisePropertyChanged("MenuMargin"); } }

        private String _cornerNum = "";
        /// <summary>
        /// An empty string or "0" collapses the badge and anything else shows it. The test is
        /// textual, so "00" or " 0" still shows the badge. The visibility is updated before
        /// CORNER_NUM's own notification is raised.
        /// </summary>
        public String CORNER_NUM { get { return _cornerNum; } set { _cornerNum = value; if (String.IsNullOrEmpty(value) || "0".Equals(value)) { CORNER_NUM_VISIBILITY = System.Windows.Visibility.Collapsed; } else { CORNER_NUM_VISIBILITY = System.Windows.Visibility.Visible; } RaisePropertyChanged("CORNER_NUM"); } }

        private Visibility _cornerNumVisibility = System.Windows.Visibility.Collapsed;
        public Visibility CORNER_NUM_VISIBILITY { get { return _cornerNumVisibility; } set { _cornerNumVisibility = value; RaisePropertyChanged("CORNER_NUM_VISIBILITY"); } }

        private bool _f1 = true;
        public bool F1 { get { return _f1; } set { _f1 = value; RaisePropertyChanged("F1"); } }

        private bool _refund_all_btn_enable = true;
        public bool REFUND_ALL_BTN_ENABLE { get { return _refund_all_btn_enable; } set { _refund_all_btn_enable = value; RaisePropertyChanged("REFUND_ALL_BTN_ENABLE"); } }

        private Visibility _member_visibility = Visibility.Collapsed;
        public Visibility MEMBER_VISIBILITY { get { return _member_visibility; } set { _member_visibility = value; RaisePropertyChanged("MEMBER_VISIBILITY"); } }

        private Visibility _sum_back_visibility = Visibility.Collapsed;
        public Visibility SUM_BACK_VISIBILITY { get { return _sum_back_visibility; } set { _sum_back_visibility = value; RaisePropertyChanged("SUM_BACK_VISIBILITY"); } }

        /// <summary>
        /// No initializer, so this starts as Visible, the zero value of Visibility, unlike the
        /// collapsed flags around it.
        /// </summary>
        private Visibility _sum_visibility;
        public Visibility SUM_VISIBILITY { get { return _sum_visibility; } set { _sum_visibility = value; RaisePropertyChanged("SUM_VISIBILITY"); } }

        private Visibility _preferentialPrice_visibility = Visibility.Collapsed;
        public Visibility PREFERENTIAL_PRICE_VISIBILITY { get { return _preferentialPrice_visibility; } set { _preferentialPrice_visibility = value; RaisePropertyChanged("PREFERENTIAL_PRICE_VISIBILITY"); } }

        private double _preferentialPrice = 0;
        public double PREFERENTIAL_PRICE { get { return _preferentialPrice; } set { _preferentialPrice = value; RaisePropertyChanged("PREFERENTIAL_PRICE"); } }

        /// <summary>
        /// Starts in pay-method mode, which matches the initial RIGHT_NM and IS_SHOW_PAY values
        /// below.
        /// </summary>
        private int _right_mode = Consts.RIGHT_MODE_PAY_METHOD;
        public int RIGHT_MODE { get { return _right_mode; } 
            // RIGHT_MODE is announced before the derived title and pay visibility change, so a
            // listener reacting to it may still see the old RIGHT_NM and IS_SHOW_PAY.
            set { _right_mode = value; RaisePropertyChanged("RIGHT_MODE");
                if (_right_mode == Consts.RIGHT_MODE_PAY_METHOD)
                {
                    RIGHT_NM = Consts.RIGHT_NAME_PAY_METHOD;
                    IS_SHOW_PAY = Visibility.Visible;
                }
                else if (_right_mode == Consts.RIGHT_MODE_SELECT_GOODS)
                {
                    RIGHT_NM = Consts.RIGHT_NAME_SELECT_GOODS;
                    // Hidden rather than Collapsed keeps the pay area's layout space while goods
                    // are being selected.
                    IS_SHOW_PAY = Visibility.Hidden;
                }
                else
                {
                    // Any mode other than the two known ones falls back to the pay-method title
                    // and a visible pay area.
                    RIGHT_NM = Consts.RIGHT_NAME_PAY_METHOD;
                    IS_SHOW_PAY = Visibility.Visible;
                }
            } }

        private String _right_nm = Consts.RIGHT_NAME_PAY_METHOD;
        public String RIGHT_NM { get { return _right_nm; } set { _right_nm = value; RaisePropertyChanged("RIGHT_NM"); } }

        private Visibility _is_show_pay = Visibility.Visible;
        public Visibility IS_SHOW_PAY { get { return _is_show_pay; } set { _is_show_pay = value; RaisePropertyChanged("IS_SHOW_PAY"); } }

        private String _orderId = "";
        public String ORDER_ID { get { return _orderId; } set { _orderId = value; RaisePropertyChanged("ORDER_ID"); } }

        private String _orderTime = "";
        public String ORDER_TIME { get { return _orderTime; } set { _orderTime = value; RaisePropertyChanged("ORDER_TIME"); } }

        private String _clerkId = "";
        public String CLERK_ID { get { return _clerkId; } set { _clerkId = value; RaisePropertyChanged("CLERK_ID"); } }

        private String _paymentMode = "";
        public String PAYMENT_MODE { get { return _paymentMode; } set { _paymentMode = value; RaisePropertyChanged("PAYMENT_MODE"); } }

        /// <summary>
        /// Counts are doubles, so fractional quantities can be stored alongside the prices.
        /// </summary>
        private double _count = 0;
        public double COUNT { get { return _count; } set { _count = value; RaisePropertyChanged("COUNT"); } }

        private double _count_price = 0;
        public double COUNT_PRICE { get { return _count_price; } set { _count_price = value; RaisePropertyChanged("COUNT_PRICE"); } }

        /// <summary>
        /// The VIP-price figures have their own fields, and nothing here derives them from the
        /// normal prices.
        /// </summary>
        private double _count_vip_price = 0;
        public double COUNT_VIP_PRICE { get { return _count_vip_price; } set { _count_vip_price = value; RaisePropertyChanged("COUNT_VIP_PRICE"); } }

        private double _total_count = 0;
        public double TOTAL_COUNT { get { return _total_count; } set { _total_count = value; RaisePropertyChanged("TOTAL_COUNT"); } }

        private double _total_price = 0;
        public double TOTAL_PRICE { get { return _total_price; } set { _total_price = value; RaisePropertyChanged("TOTAL_PRICE"); } }

        private double _discountedTotalPrice = 0;
        public double discountedTotalPrice
        {
            get { return _discountedTotalPrice; }
            set { _discountedTotalPrice = value; RaisePropertyChanged("discountedTotalPrice"); }
        }
        private double _discountedTotalVipPrice= 0;
        public double discountedTotalVipPrice
        {
            get { return _discountedTotalVipPrice; }
            set { _discountedTotalVipPrice = value; RaisePropertyChanged("discountedTotalVipPrice"); }
        }
        private double _count_back = 0;
        public double COUNT_BACK { get { return _count_back; } set { _count_back = value; RaisePropertyChanged("COUNT_BACK"); } }

        private double _count_back_price = 0;
        public double COUNT_BACK_PRICE { get { return _count_back_price; } set { _count_back_price = value; RaisePropertyChanged("COUNT_BACK_PRICE"); } }

        /// <summary>
        /// Replacing the whole collection raises CLASS_INFO, while adding or removing items
        /// notifies through the ObservableCollection itself. The same holds for the two collections
        /// below.
        /// </summary>
        private ObservableCollection<ClassInfo> _classInfo = new ObservableCollection<ClassInfo>();
        public ObservableCollection<ClassInfo> CLASS_INFO { get { return _classInfo; } set { _classInfo = value; RaisePropertyChanged("CLASS_INFO"); } }

        private ObservableCollection<SettingInfo> _SettingInfo = new ObservableCollection<SettingInfo>();
        public ObservableCollection<SettingInfo> SETTING_INFO { get { return _SettingInfo; } set { _SettingInfo = value; RaisePropertyChanged("SETTING_INFO"); } }

        private ObservableCollection<tbl_DivisionInfo> _SubMenu = new ObservableCollection<tbl_DivisionInfo>();
        public ObservableCollection<tbl_DivisionInfo> SUBMENU { get { return _SubMenu; } set { _SubMenu = value; RaisePropertyChanged("SUBMENU"); } }

        private String _pageName = "";
        public String pageName { get { return _pageName; } set { _pageName = value; RaisePropertyChanged("pageName"); } }

        private Visibility _discountVisiable = Visibility.Collapsed;


        /// <summary>
        /// Left at its default of Visible, which agrees with _discountVisiable starting Collapsed.
        /// The two stay opposite only as long as normalPriceVisiable is not set directly.
        /// </summary>
        private Visibility _normalPriceVisiable;
        public Visibility normalPriceVisiable { get { return _normalPriceVisiable; } set { _normalPriceVisiable = value; RaisePropertyChanged("normalPriceVisiable"); } }
        public Visibility discountVisiable
        {
            get
            {
                return _discountVisiable;
            }
            set
            {
                _discountVisiable = value;
                // Example: setting Visible collapses the normal price, while Collapsed or Hidden
                // both make the normal price Visible, so any non-Visible value counts as off.
                if (_discountVisiable == Visibility.Visible)
                {
                    normalPriceVisiable = Visibility.Collapsed;
                }
                else
                {
                    normalPriceVisiable = Visibility.Visible;
                }
                RaisePropertyChanged("discountVisiable");
            }
        }

        private Visibility _discountVipVisiable = Visibility.Collapsed;
        /// <summary>
        /// Same pairing as the non-VIP prices: this starts Visible, opposite the collapsed discount
        /// VIP flag.
        /// </summary>
        private Visibility _normalVipPriceVisiable;

        public Visibility normalVipPriceVisiable { get { return _normalVipPriceVisiable; } set { _normalVipPriceVisiable = value; RaisePropertyChanged("normalVipPriceVisiable"); } }
        public Visibility discountVipVisiable
        {
            get
            {
                return _discountVipVisiable;
            }
            set
            {
                // The value is stored first so the comparison below reads it. The normal VIP price
                // is updated before this property's own notification.
                _discountVipVisiable = value;
                if (_discountVipVisiable == Visibility.Visible)
                {
                    normalVipPriceVisiable = Visibility.Collapsed;
                }
                else
                {
                    normalVipPriceVisiable = Visibility.Visible;
                }
                RaisePropertyChanged("discountVipVisiable");
            }
        }
        /// <summary>
        /// Unlike the discount pairs, vipVisiable and noVipVisiable are independent, so setting one
        /// does not change the other and callers must set both to keep them opposite. They start
        /// Collapsed and Visible.
        /// </summary>
        private Visibility _vipVisiable= Visibility.Collapsed;
        public Visibility vipVisiable { get { return _vipVisiable; } set { _vipVisiable = value; RaisePropertyChanged("vipVisiable"); } }
        private Visibility _noVipVisiable;
        public Visibility noVipVisiable { get { return _noVipVisiable; } set { _noVipVisiable = value; RaisePropertyChanged("noVipVisiable"); } }
    }
}
