/*
 * Holds bindable purchase history state: PurchaseHistoryVM creates one PurchaseHistoryV and
 * exposes it as model. Each setter stores its value, then calls RaisePropertyChanged with the
 * property's own name so bound controls reread it.
 */
using System;
using CaldeLix.bean.db;
using System.Windows;
using System.Collections.ObjectModel;

namespace CaldeLix.modelv
{
    public class PurchaseHistoryVM 
    {
        public PurchaseHistoryV model { get; set; }

        public PurchaseHistoryVM() {
            this.model = new PurchaseHistoryV();
        }     
    }

    public class PurchaseHistoryV : PageGoodsM {

        /// <summary>
        /// Starts as an empty collection, so callers can add orders without a null check; adds and
        /// removes raise the collection's own notifications.
        /// </summary>
        ObservableCollection<PurchaseOrderInfo> _purchaseOrderInfoList = new ObservableCollection<PurchaseOrderInfo>();
        public ObservableCollection<PurchaseOrderInfo> PURCHASE_ORDER_INFO_LIST
        {
            get { return this._purchaseOrderInfoList; }
            // Replacing the whole list needs this notification, because the collection's events
            // only cover changes to the instance already bound.
            set
            {
                this._purchaseOrderInfoList = value;
                RaisePropertyChanged("PURCHASE_ORDER_INFO_LIST");
            }
        }

        private string _purchaseOrderId;
        public string PURCHASE_ORDER_ID
        {
            get { return this._purchaseOrderId; }
            set
            {
                this._purchaseOrderId = value;
                RaisePropertyChanged("PURCHASE_ORDER_ID");
            }
        }

        private string _creator;
        public string CREATOR
        {
            get { return this._creator; }
            set
            {
                this._creator = value;
                RaisePropertyChanged("CREATOR");
            }
        }

        /// <summary>
        /// Until assigned this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime _createDateTime;
        public DateTime CREATE_DATETIME
        {
            get { return this._createDateTime; }
            set
            {
                this._createDateTime = value;
                RaisePropertyChanged("CREATE_DATETIME");
            }
        }
    }
}
