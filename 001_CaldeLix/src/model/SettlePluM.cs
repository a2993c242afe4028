/*
 * Holds one page of goods records for binding. It adds a GOODS_INFO collection to the paging
 * fields it inherits from PagingM, and replacing the whole collection is announced by name.
 */
using System.Collections.ObjectModel;

namespace CaldeLix.model
{
    class SettlePluM: CaldeLix.modelv.PagingM
    {
        private ObservableCollection<tbl_GoodsInfo> _goodsInfo = new ObservableCollection<tbl_GoodsInfo>();
        public ObservableCollection<tbl_GoodsInfo> GOODS_INFO
        {
            get
            {
                return this._goodsInfo;
            }
            set
            {
                this._goodsInfo = value;
                this.RaisePropertyChanged("GOODS_INFO");
            }
        }
    }
}
