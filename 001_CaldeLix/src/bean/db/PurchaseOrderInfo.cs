/*
 * Holds the header of a purchase order: shop and order ids, summary counts and totals, supplier
 * and mail details, state, creator and four timestamps. Only goodsType raises PropertyChanged when
 * set, and the other values change without notice. Each timestamp has a DateTime property holding
 * the value and a string property that formats it on read and ignores assignment.
 */
using System;
using System.ComponentModel;

namespace CaldeLix.bean.db
{
    public class PurchaseOrderInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for goodsType, the only property here that notifies.
        /// </summary>
        private Double _goodsType;

        public string shopId { get; set; }
        public string PurchaseOrderId { get; set; }
        public Double goodsType
        {
            get
            {
                return this._goodsType;
            }
            set
            {
                this._goodsType = value;

                this.OnPropertyChanged("goodsType");
            }
        }
        public Double purchaseOrderQuantity { get; set; }
        public Double totalPurchasePrice { get; set; }
        public string supplier { get; set; }
        public string remark { get; set; }
        public string mailTo { get; set; }
        public string myMail { get; set; }
        public string firstGoodsName { get; set; }
        public string purchaseOrderState { get; set; }
        public string creator { get; set; }
        public DateTime _createDateTime { get; set; }
        public DateTime _submitDateTime { get; set; }
        public DateTime _insertDatetime { get; set; }
        public DateTime _updateDatetime { get; set; }
        /// <summary>
        /// Formats _createDateTime as "yyyy-MM-dd HH:mm:ss", or returns empty text if formatting
        /// throws. The constructor does not set _createDateTime, so a new order reads "0001-01-01
        /// 00:00:00" here until it is assigned.
        /// </summary>
        public string createDateTime
        {
            get
            {
                string text;
                try
                {
                    text = _createDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    text = "";
                }
                return text;
            }
            set
            {
            }
        }
        /// <summary>
        /// Works the same way as createDateTime, and _submitDateTime is also left unset by the
        /// constructor.
        /// </summary>
        public string submitDateTime
        {
            get
            {
                string text;
                try
                {
                    text = _submitDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    text = "";
                }
                return text;
            }

            set
            {
            }
        }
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
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sets the ids and marks delFlg "0". Insert and update times come from one DateTime.Now
        /// read, so they match, and every other value keeps its default.
        /// </summary>
        public PurchaseOrderInfo(string shopId, string purchaseOrderId)
        {
            DateTime dateTime = DateTime.Now;
            this.shopId = shopId;
            this.PurchaseOrderId = purchaseOrderId;
            this._insertDatetime = dateTime;
            this._updateDatetime = dateTime;
            this.delFlg = "0";
        }
    }
}
