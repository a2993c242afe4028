/*
 * Holds the bindable state of a ticket setting view. SettingTicketVM only creates and exposes one
 * SettingTicketM, which keeps two ComInfo lists with their selected entries, one visibility flag
 * per connection kind, an OK-enable flag, and a goods, weight and price trio. Assigning ticketType
 * switches the connection panels: it shows the one matching Com, Usb or Par and hides the others,
 * and each flag notifies for itself.
 */
using CaldeLix.bean.com;
using CaldeLix.model;
using CaldeLix.utils;
using System.Collections.ObjectModel;
using System.Windows;

namespace CaldeLix.modelv
{

    public class SettingTicketVM
    {

        /// <summary>
        /// The constructor fills model once. SettingTicketVM raises no change notifications, so
        /// assigning a new model after binding does not refresh the view.
        /// </summary>
        public SettingTicketM model { get; set; }

        public SettingTicketVM() {
            model = new SettingTicketM();
        }

    }

    public class SettingTicketM : BaseModel {

        ObservableCollection<ComInfo> _comList = new ObservableCollection<ComInfo>();

        /// <summary>
        /// The selection is a field separate from comList, so replacing the list does not clear or
        /// re-check SelectLocation; the same holds for parList and SelectLocationPar.
        /// </summary>
        private ComInfo _selectLocation;

        public ComInfo SelectLocation
        {
            get { return _selectLocation; }
            set
            {
                this._selectLocation = value;
                RaisePropertyChanged("SelectLocation");
            }
        }

        public ObservableCollection<ComInfo> comList
        {
            get { return _comList; }
            set
            {
                this._comList = value;
                RaisePropertyChanged("comList");
            }
        }

        ObservableCollection<ComInfo> _parList = new ObservableCollection<ComInfo>();

        private ComInfo _selectLocationPar;

        public ComInfo SelectLocationPar
        {
            get { return _selectLocationPar; }
            set
            {
                this._selectLocationPar = value;
                RaisePropertyChanged("SelectLocationPar");
            }
        }

        public ObservableCollection<ComInfo> parList
        {
            get { return _parList; }
            set
            {
                this._parList = value;
                RaisePropertyChanged("parList");
            }
        }

        /// <summary>
        /// All three panels start Hidden, keeping their layout space, whatever the default
        /// ticketType is, because only the ticketType setter recomputes them.
        /// </summary>
        private Visibility _visibility_par = Visibility.Hidden;

        public Visibility visibility_par { get { return _visibility_par; }
            set
            {
                this._visibility_par = value;
                RaisePropertyChanged("visibility_par");
            }
        }

        private Visibility _visibility_com = Visibility.Hidden;

        public Visibility visibility_com { get { return _visibility_com; }
            set
            {
                this._visibility_com = value;
                RaisePropertyChanged("visibility_com");
            }
        }

        private Visibility _visibility_usb = Visibility.Hidden;

        public Visibility visibility_usb { get { return _visibility_usb; }
            set
            {
                this._visibility_usb = value;
                RaisePropertyChanged("visibility_usb");
            }
        }

        private TicketType _ticketType;

        public TicketType ticketType { get { return _ticketType; }
            set
            {
                this._ticketType = value;
                // Each flag is computed on its own, so exactly one is Visible for Com, Usb or Par,
                // and all three stay Hidden for any other value. Each flag notifies as it is
                // assigned, and ticketType is notified last.
                visibility_com = _ticketType == TicketType.Com ? Visibility.Visible : Visibility.Hidden;
                visibility_usb = _ticketType == TicketType.Usb ? Visibility.Visible : Visibility.Hidden;
                visibility_par = _ticketType == TicketType.Par ? Visibility.Visible : Visibility.Hidden;
                RaisePropertyChanged("ticketType");
            }
        }

        private bool _enable_ok;

        public bool enable_ok { get { return _enable_ok; }
            set
            {
                this._enable_ok = value;
                RaisePropertyChanged("enable_ok");
            }
        }

        private tbl_GoodsInfo _goodsInfo;

        public tbl_GoodsInfo goodsInfo { get { return _goodsInfo; }
            set
            {
                this._goodsInfo = value;
                RaisePropertyChanged("goodsInfo");
            }
        }

        private double _weight;

        public double weight { get { return _weight; }
            set
            {
                this._weight = value;
                RaisePropertyChanged("weight");
            }
        }

        /// <summary>
        /// totalPrice is not derived from weight or goodsInfo here, so whoever changes those must
        /// set it as well.
        /// </summary>
        private double _totalPrice;

        public double totalPrice { get { return _totalPrice; }
            set
            {
                this._totalPrice = value;
                RaisePropertyChanged("totalPrice");
            }
        }

    }

}
