/*
 * Bindable state for a PLU weighing screen: a ComInfo list with its selected entry, the goods
 * record, weight, total price, an OK-enabled flag and two panel visibilities. Each setter stores
 * its value and then raises PropertyChanged with the property's name, so bound controls refresh.
 * Setting weightType also recomputes both visibilities, which keeps the panels in step with the
 * type.
 */
using CaldeLix.bean.com;
using CaldeLix.utils;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace CaldeLix.modelv
{
    public class SettingPluWeightM : model.BaseModel
    {
        private ObservableCollection<ComInfo> _comList = new ObservableCollection<ComInfo>();
        public ObservableCollection<ComInfo> comList
        {
            get { return _comList; }
            // Replacing the whole collection raises comList; adding to or removing from it relies
            // on ObservableCollection's own notifications.
            set { _comList = value; RaisePropertyChanged("comList"); }
        }
        private ComInfo _selectLocation;
        public ComInfo SelectLocation
        {
            get { return _selectLocation; }
            set { _selectLocation = value; RaisePropertyChanged("SelectLocation"); }
        }

        /// <summary>
        /// Both panels start hidden until weightType is first assigned.
        /// </summary>
        private Visibility _visibility_weight = Visibility.Hidden;
        public Visibility visibility_weight
        {
            get { return _visibility_weight; }
            set { _visibility_weight = value; RaisePropertyChanged("visibility_weight"); }
        }
        private Visibility _visibility_barcode = Visibility.Hidden;
        public Visibility visibility_barcode
        {
            get { return _visibility_barcode; }
            set { _visibility_barcode = value; RaisePropertyChanged("visibility_barcode"); }
        }

        private WeightType _weightType;
        public WeightType weightType
        {
            get {
                return _weightType;
            }
            set {
                _weightType = value;
                // The weight panel shows when the type's numeric value is 0, and the barcode panel
                // shows when the type is Barcode. Both visibility changes are raised before
                // weightType's own notification.
                visibility_weight = (int)_weightType == 0 ? Visibility.Visible : Visibility.Hidden;
                visibility_barcode = _weightType == WeightType.Barcode ? Visibility.Visible : Visibility.Hidden;
                RaisePropertyChanged("weightType"); 
            }
        }
        /// <summary>
        /// Starts false, so OK stays disabled until something sets this.
        /// </summary>
        private bool _enable_ok=false;
        public bool enable_ok
        {
            get {return _enable_ok;}
            set { _enable_ok = value; RaisePropertyChanged("enable_ok"); }
        }
        private tbl_GoodsInfo _goodsInfo;
        public tbl_GoodsInfo goodsInfo
        {
            get { return _goodsInfo; }
            set { _goodsInfo = value; RaisePropertyChanged("goodsInfo"); }
        }

        private double _weight;
        public double weight
        {
            get { return _weight; }
            set {
              
                // totalPrice is not recomputed here and has to be set separately.
                _weight = value; RaisePropertyChanged("weight"); }
        }
        private double _totalPrice;
        public double totalPrice
        {
            get { return _totalPrice; }
            set { _totalPrice = value; RaisePropertyChanged("totalPrice"); }
        }

    }
}
