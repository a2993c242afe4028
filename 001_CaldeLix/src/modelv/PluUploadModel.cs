/*
 * PluUploadVM exposes one PluUploadM for binding. The model turns weight readings into a rounded
 * total price and decides whether OK is enabled, using one of two rules chosen by
 * is_com_port_error. Setting input_weight feeds weight, weight recomputes totalPrice, and each
 * setter updates enable_ok, so goodsInfo must be assigned before any positive weight arrives.
 */
using CaldeLix.model;
using System;
using System.Windows;

namespace CaldeLix.modelv
{
    public class PluUploadVM
    {
        public PluUploadM model { get; set; }

        public PluUploadVM() { this.model = new PluUploadM(); }
    }

    public class PluUploadM : BaseModel
    {
        private string _MSG = "";
        public string MSG { get { return _MSG; } set { _MSG = value; RaisePropertyChanged("MSG"); } }

        private string _MSG_EX = "";
        public string MSG_EX { get { return _MSG_EX; } set { _MSG_EX = value; RaisePropertyChanged("MSG_EX"); } }

        private Visibility _IsError = Visibility.Collapsed;
        public Visibility IsError { get { return _IsError; } set { _IsError = value; RaisePropertyChanged("IsError"); } }

        private Visibility _IsPayOK = Visibility.Collapsed;
        public Visibility IsPayOK { get { return _IsPayOK; } set { _IsPayOK = value; RaisePropertyChanged("IsPayOK"); } }

        private Visibility _IsBusy = Visibility.Collapsed;
        public Visibility IsBusy { get { return _IsBusy; } set { _IsBusy = value; RaisePropertyChanged("IsBusy"); } }

        private double _input_weight;
        public double input_weight { get 
        { 
           return _input_weight; }
            set { 
                _input_weight = value; 
               // Only positive readings are passed on, so entering 0 or a negative number leaves
               // weight and the total price as they were.
               if(value>0) weight = value;
            RaisePropertyChanged("input_weight");
        } }

        /// <summary>
        /// This backing field starts true while is_com_port_error_v keeps Visibility's default of
        /// Visible until the setter first runs, so the two start out consistent.
        /// </summary>
        private bool _is_com_port_setted=true;
        public bool is_com_port_error { get 
        { 
           return _is_com_port_setted; }
            set { 
                _is_com_port_setted = value; 
               if(value)is_com_port_error_v=Visibility.Visible;
               else is_com_port_error_v=Visibility.Hidden;
            RaisePropertyChanged("is_com_port_error");
        } }

        private string _error_msg="";
        public string error_msg { get 
        { 
           return _error_msg; }
            set { 
                _error_msg = value; RaisePropertyChanged("error_msg");
        } }

        private Visibility _is_com_port_error_v;
        public Visibility is_com_port_error_v
        {
            get { return _is_com_port_error_v; }
            set { _is_com_port_error_v = value; RaisePropertyChanged("is_com_port_error_v"); }
        }

        private bool _enable_ok;
        public bool enable_ok { get { return _enable_ok; } set { _enable_ok = value; RaisePropertyChanged("enable_ok"); } }

        private tbl_GoodsInfo _goodsInfo ;
        public tbl_GoodsInfo goodsInfo { get { return _goodsInfo; } set { _goodsInfo = value; RaisePropertyChanged("goodsInfo"); } }
        
        private double _weight;
        public double weight { get { return _weight; } set
        {
            _weight = value;
            // For example, 0.5 times a price of 2.25 is 1.125, which rounds away from zero to
            // 1.13. If goodsInfo is null this line throws.
            totalPrice=Math.Round(weight * goodsInfo.goodsSellPrice, 2, MidpointRounding.AwayFromZero); 
            // When is_com_port_error is false, OK needs two consecutive equal positive readings:
            // 1.20 then 1.20 enables it, and 1.20 then 1.21 disables it. When it is true, the
            // totalPrice setter above has already decided.
            if(!is_com_port_error) enable_ok = weight == lastWeight && weight>0;
            lastWeight = weight;
            RaisePropertyChanged("weight"); } }

        /// <summary>
        /// Starts at 0, so the first reading can never enable OK because it must also be above 0.
        /// </summary>
        private Double lastWeight;
        
        private double _totalPrice;
        public double totalPrice { get { return _totalPrice; } set { _totalPrice = value;
        // In this mode any positive total enables OK, without waiting for a repeated reading.
        if(is_com_port_error) enable_ok = totalPrice>0;
         RaisePropertyChanged("totalPrice"); } }
    }
}
