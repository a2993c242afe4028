/*
 * Holds one line of a purchase order: goods identity, barcode, name, unit price and quantity, plus
 * insert and update timestamps. Barcode, name and quantity raise PropertyChanged through
 * OnPropertyChanged when set, so a bound view can refresh them, while the other properties change
 * without notice. The timestamp strings are computed from the DateTime properties on each read.
 */
using System;
using System.ComponentModel;

namespace CaldeLix.bean.db
{
    public class PurchaseOrderDetailInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the three properties that announce changes.
        /// </summary>
        private string _goodsName;
        private string _goodsBarCode;
        private Double _purchaseOrderQuantity;

        public string shopId { get; set; }
        public string PurchaseOrderId { get; set; }
        public string PurchaseOrderDetailId { get; set; }
        public string goodsId { get; set; }
        public string goodsBarCode
        {
            get
            {
                return this._goodsBarCode;
            }
            set
            {
                this._goodsBarCode = value;

                this.OnPropertyChanged("goodsBarCode");
            }
        }
        public string goodsName
        {
            get
            {
                return this._goodsName;
            }
            set
            {
                this._goodsName = value;

                this.OnPropertyChanged("goodsName");
            }
        }
        public Double purchasePrice { get; set; }
        public Double purchaseOrderQuantity
        {
            get
            {
                return this._purchaseOrderQuantity;
            }
            set
            {
                this._purchaseOrderQuantity = value;

                this.OnPropertyChanged("purchaseOrderQuantity");
            }
        }
        public DateTime _insertDatetime { get; set; }
        public DateTime _updateDatetime { get; set; }
        /// <summary>
        /// Formats _insertDatetime on each read and discards assignments. After the parameterless
        /// constructor it reads "0001-01-01 00:00:00" until _insertDatetime is set.
        /// </summary>
        public string insertDatetime
        {
            get
            {
                return _insertDatetime.ToString("yyyy-MM-dd HH:mm:ss");
            }

            set
            {
            }
        }
        public string updateDatetime
        {
            get
            {
                return _updateDatetime.ToString("yyyy-MM-dd HH:mm:ss");
            }

            set
            {
            }
        }
        public string delFlg { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public PurchaseOrderDetailInfo()
        {
        }

        /// <summary>
        /// Builds a line from a goods record, with quantity 1 and the goods bid as the purchase
        /// price. The setters raise events here, but no handler can be attached yet, so nothing is
        /// notified.
        /// </summary>
        public PurchaseOrderDetailInfo(string shopId, string purchaseOrderId, GoodsInfo goodsInfo)
        {
            // Read once so the insert and update times are identical.
            DateTime dateTime = DateTime.Now;
            this.shopId = shopId;
            this.PurchaseOrderId = purchaseOrderId;
            this.PurchaseOrderDetailId = purchaseOrderId;
            this.goodsId = goodsInfo.goodsId;

            this.goodsBarCode = goodsInfo.goodsBarCode;
            this.goodsName = goodsInfo.goodsName;
            this.purchasePrice = goodsInfo.goodsBid;
            this.purchaseOrderQuantity = 1;

            this._insertDatetime = dateTime;
            this._updateDatetime = dateTime;
            this.delFlg = "0";
        }
    }
}
