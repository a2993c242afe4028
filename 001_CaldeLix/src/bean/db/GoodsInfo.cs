/*
 * Holds one goods record for WPF binding and notifies the UI when the unit, quantity, print count,
 * warning quantity, unit text or PLU column visibility changes. Every other property is a plain
 * auto-property, so changing it after binding does not refresh the UI. goodsUnitDis and
 * goodsQuantityDis are read-only display strings computed from the unit and quantity fields. Three
 * constructors build an instance: one empty with defaults, one from a tbl_GoodsInfo database row,
 * and one copying another GoodsInfo.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace CaldeLix.bean.db
{
    public class GoodsInfo : INotifyPropertyChanged
    {
        private int _goodsUnit;
        private string _goodsUnitStr;
        private int _printCount;
        private double _goodsQuantity;
        private string _goodsQuantityDis;
        private double _goodsWarningQuantity;
        /// <summary>
        /// Starts as Collapsed, so the PLU column stays hidden until something sets showColPlu.
        /// </summary>
        private Visibility _showColPlu = Visibility.Collapsed;

        public string shopId { get; set; }
        public string goodsId { get; set; }
        public string goodsBarCode { get; set; }
        public string oldGoodsBarCode { get; set; }
        public string oldPluCode { get; set; }
        public string pluCode { get; set; }
        public string goodsName { get; set; }
        public string goodsShortName { get; set; }
        public string goodsFullName { get; set; }
        public string goodsPicture { get; set; }
        public string goodsBrand { get; set; }
        public string goodsSpecifications { get; set; }
        public string goodsManufacturer { get; set; }
        public int goodsExpiryDate { get; set; }
        public string goodsClass { get; set; }
        public string goodsDivision { get; set; }

        public int goodsUnit
        {
            get
            {
                return _goodsUnit;
            }
            // Raises a change for goodsUnitDis rather than goodsUnit, because the label text is
            // what is derived from this value.
            set
            {
                _goodsUnit = value;
                OnPropertyChanged("goodsUnitDis");
            }
        }

        public string goodsUnitStr
        {
            get
            {
                return _goodsUnitStr;
            }
            set
            {
                _goodsUnitStr = value;
                OnPropertyChanged("goodsUnitStr");
            }
        }

        public Visibility showColPlu
        {
            get
            {
                return _showColPlu;
            }
            set
            {
                _showColPlu = value;
                OnPropertyChanged("showColPlu");
            }
        }

        /// <summary>
        /// Unit 0 gives the count label and any other value gives the weight label, so a unit of 1
        /// or 5 reads as weight.
        /// </summary>
        public string goodsUnitDis
        {
            get
            {
                if (_goodsUnit == 0)
                {
                    return Consts.GOODS_UNIT_COUNT;
                }
                return Consts.GOODS_UNIT_WEIGHT;
            }
        }

        public double goodsSellPrice { get; set; }
        public double goodsVipSelPrice { get; set; }
        public double goodsBid { get; set; }
        public string bidDate { get; set; }

        public int printCount
        {
            get
            {
                return _printCount;
            }
            set
            {
                _printCount = value;
                OnPropertyChanged("printCount");
            }
        }

        public double goodsReferencePrice { get; set; }

        public double goodsQuantity
        {
            get
            {
                return _goodsQuantity;
            }
            // Raises both names because goodsQuantityDis is computed from _goodsQuantity and has
            // no setter of its own to announce the change.
            set
            {
                _goodsQuantity = value;
                OnPropertyChanged("goodsQuantity");
                OnPropertyChanged("goodsQuantityDis");
            }
        }

        /// <summary>
        /// Compares the unit's decimal text with the database count code. On a match the quantity
        /// is rounded to a whole number ("#0": 2.6 → "3", 0.4 → "0"). Otherwise it shows three
        /// decimals ("#0.000": 2.6 → "2.600").
        /// </summary>
        public string goodsQuantityDis
        {
            get
            {
                if (_goodsUnit.ToString().Equals(Consts.GOODS_UNIT_COUNT_DB))
                {
                    return _goodsQuantity.ToString("#0");
                }
                return _goodsQuantity.ToString("#0.000");
            }
        }

        public int commonProductFlg { get; set; }
        public string priceEtcUpdateDatetime { get; set; }
        public string insertDatetime { get; set; }
        public string updateDatetime { get; set; }
        public string firstPinyin { get; set; }
        public string delFlg { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler is not needed here, because the null check and the call both read
        /// the same event field on the calling thread. With no subscriber the call does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public double goodsWarningQuantity
        {
            get
            {
                return _goodsWarningQuantity;
            }
            set
            {
                _goodsWarningQuantity = value;
                OnPropertyChanged("goodsWarningQuantity");
            }
        }

        /// <summary>
        /// Fills the defaults: goodsBarCode is an empty string rather than null, goodsExpiryDate is
        /// -1, and numbers are 0. The goodsUnit and goodsQuantity setters run here, so their change
        /// events fire before anyone has subscribed.
        /// </summary>
        public GoodsInfo()
        {
            shopId = null;
            goodsId = null;
            goodsBarCode = "";
            pluCode = null;
            goodsName = null;
            goodsShortName = null;
            goodsFullName = null;
            goodsPicture = null;
            goodsBrand = null;
            goodsSpecifications = null;
            goodsManufacturer = null;
            goodsExpiryDate = -1;
            goodsClass = null;
            goodsDivision = null;
            goodsUnit = 0;
            goodsUnitStr = null;
            goodsSellPrice = 0;
            goodsBid = 0;
            bidDate = null;
            goodsReferencePrice = 0;
            goodsQuantity = 0;
            commonProductFlg = 0;
            priceEtcUpdateDatetime = null;
            insertDatetime = null;
            updateDatetime = null;
            firstPinyin = null;
            delFlg = null;
            printCount = 0;
            goodsWarningQuantity = 0;
            goodsVipSelPrice = 0;
        }

        /// <summary>
        /// Maps a database row into a bindable record and converts the string and nullable columns.
        /// </summary>
        public GoodsInfo(tbl_GoodsInfo db)
        {
            shopId = db.shopId;
            goodsId = db.goodsId;
            goodsBarCode = db.goodsBarCode;
            // Records the barcode as loaded, so oldGoodsBarCode keeps it even after goodsBarCode
            // is edited.
            oldGoodsBarCode = goodsBarCode;
            pluCode = db.pluCode;
            goodsName = db.goodsName;
            goodsShortName = db.goodsShortName;
            goodsFullName = db.goodsFullName;
            goodsPicture = db.goodsPicture;
            goodsBrand = db.goodsBrand;
            goodsSpecifications = db.goodsSpecifications;
            goodsManufacturer = db.goodsManufacturer;
            // Calling .Value on a null goodsExpiryDate throws InvalidOperationException, so the
            // row must carry an expiry value. goodsReferencePrice below follows the same rule.
            goodsExpiryDate = db.goodsExpiryDate.Value;
            goodsClass = db.goodsClass;
            goodsDivision = db.goodsDivision;
            // A null or empty unit becomes 0, the count unit. Non-numeric text makes int.Parse
            // throw FormatException. commonProductFlg below is handled the same way.
            goodsUnit = string.IsNullOrEmpty(db.goodsUnit) ? 0 : int.Parse(db.goodsUnit);
            goodsUnitStr = db.goodsUnitStr;
            goodsSellPrice = db.goodsSellPrice;
            goodsBid = db.goodsBid;
            // Stores the bid date as text in yyyy-MM-dd form, which drops the time part.
            bidDate = db.bidDate.ToString("yyyy-MM-dd");
            goodsReferencePrice = db.goodsReferencePrice.Value;
            goodsQuantity = db.goodsQuantity;
            commonProductFlg = string.IsNullOrEmpty(db.commonProductFlg) ? 0 : int.Parse(db.commonProductFlg);
            firstPinyin = db.goodsFirstPinyin;
            delFlg = db.delFlg;
            // Print count is not stored in the row, so a freshly loaded record always starts at 0.
            printCount = 0;
            goodsWarningQuantity = db.goodsWarningQuantity;
            goodsVipSelPrice = db.goodsVipSelPrice;
        }

        /// <summary>
        /// Copies field by field from another instance. oldPluCode, insertDatetime, updateDatetime
        /// and showColPlu are not copied and keep their type defaults. Unlike the row constructor,
        /// printCount is carried over.
        /// </summary>
        public GoodsInfo(GoodsInfo db)
        {
            shopId = db.shopId;
            goodsId = db.goodsId;
            goodsBarCode = db.goodsBarCode;
            // Resets oldGoodsBarCode to the copied current barcode, not to the source's
            // oldGoodsBarCode.
            oldGoodsBarCode = goodsBarCode;
            pluCode = db.pluCode;
            goodsName = db.goodsName;
            goodsShortName = db.goodsShortName;
            goodsFullName = db.goodsFullName;
            goodsPicture = db.goodsPicture;
            goodsBrand = db.goodsBrand;
            goodsSpecifications = db.goodsSpecifications;
            goodsManufacturer = db.goodsManufacturer;
            goodsExpiryDate = db.goodsExpiryDate;
            goodsClass = db.goodsClass;
            goodsDivision = db.goodsDivision;
            goodsUnit = db.goodsUnit;
            goodsUnitStr = db.goodsUnitStr;
            goodsSellPrice = db.goodsSellPrice;
            goodsBid = db.goodsBid;
            bidDate = db.bidDate;
            goodsReferencePrice = db.goodsReferencePrice;
            goodsQuantity = db.goodsQuantity;
            commonProductFlg = db.commonProductFlg;
            priceEtcUpdateDatetime = db.priceEtcUpdateDatetime;
            firstPinyin = db.firstPinyin;
            delFlg = db.delFlg;
            printCount = db.printCount;
            goodsWarningQuantity = db.goodsWarningQuantity;
            goodsVipSelPrice = db.goodsVipSelPrice;
        }
    }
}
