/*
 * Holds the order rows of one refund history entry in an observable collection for a bound view.
 */
using CaldeLix.bean;
using CaldeLix.utils;

namespace CaldeLix.model
{
    class RefundHistoryDetailM:BaseModel
    {
       
        private System.Collections.ObjectModel.ObservableCollection<tbl_OrderInfo> _historyOrderDetailInfo = new System.Collections.ObjectModel.ObservableCollection<tbl_OrderInfo>();
        public System.Collections.ObjectModel.ObservableCollection<tbl_OrderInfo> HISTORY_ORDER_DETAIL_INFO
        {
            get { return _historyOrderDetailInfo; }
            // Assigning a new collection raises the notice here; adding to or removing from the
            // current one is reported by ObservableCollection itself.
            set 
            { 
                _historyOrderDetailInfo = value;
                RaisePropertyChanged("HISTORY_ORDER_DETAIL_INFO");
            }
        }
    }
}
