/*
 * Backs a payment dialog: each public property stores its field and calls RaisePropertyChanged
 * with its own name so bound controls refresh. SetPayStatus turns a numeric status into a fixed
 * set of visibility flags, two message strings and the enabled state of the cancel and OK buttons.
 * The amounts are chained: setting preferentialPrice recomputes ShouldPay from the stored price,
 * and setting ShouldPay or CASH_RECEIPT recomputes ODD_CHANGE. PRICE therefore has to be set
 * before preferentialPrice for the discount to use the current price.
 */
using CaldeLix.bean;
using CaldeLix.model;

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace CaldeLix.modelv
{
    public class CashPayVM : BaseModel
    {
        #region Member

        /// <summary>
        /// Decoded picture shown in the dialog; filled by SetImageData.
        /// </summary>
        private System.Windows.Media.ImageSource _imageSource;

        private bool _cancelEnable;

        private bool _okEnable;

        private Visibility _IsMoneyNotEnough = Visibility.Collapsed;

        private String _Msg_MoneyNotEnough = "减免金额大于原应收金额";

        private Visibility _IsPreferential = Visibility.Collapsed;

        /// <summary>
        /// With no initializer this starts as Visibility.Visible, the enum's default value, while
        /// its counterpart _IsUnEditAble starts collapsed.
        /// </summary>
        private Visibility _IsEditAble;

        private Visibility _IsUnEditAble = Visibility.Collapsed;

        private Visibility _IsPayOK = Visibility.Collapsed;

        private Visibility _IsError = Visibility.Collapsed;

        private Visibility _IsBusy = Visibility.Collapsed;

        /// <summary>
        /// Initial texts before any status arrives; SetPayStatus replaces both for every code it
        /// handles.
        /// </summary>
        private string _msg = "等待扫码";

        private string _msg_ex = "请扫描手机的支付码";

        /// <summary>
        /// Read only by the preferentialPrice setter, never by the change calculation.
        /// </summary>
        private double _price;

        private double _cash_receipt;

        private double _ShouldPay;

        private double _oddChange;

        private double _preferentialPrice;

        #endregion

        #region Method

        public CashPayVM()
        {
        }

        /// <summary>
        /// Uses the bytes, wrapped in a MemoryStream, as the bitmap's source between BeginInit and
        /// EndInit. It then assigns through the ImageSource property so the change is announced. A
        /// null array throws from the MemoryStream constructor.
        /// </summary>
        public void SetImageData(byte[] data)
        {
            BitmapImage myBitmapImage = new BitmapImage();
            myBitmapImage.BeginInit();
            myBitmapImage.StreamSource = new MemoryStream(data);
            myBitmapImage.EndInit();
            this.ImageSource = myBitmapImage;
        }

        public ImageSource ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        public bool cancelEnable
        {
            get
            {
                return _cancelEnable;
            }
            set
            {
                _cancelEnable = value;
                RaisePropertyChanged("cancelEnable");
            }
        }

        public bool okEnable
        {
            get
            {
                return _okEnable;
            }
            set
            {
                _okEnable = value;
                RaisePropertyChanged("okEnable");
            }
        }

        /// <summary>
        /// Handles codes 0, -1 (failed), 1 (paying), 2 (awaiting result) and 3 (succeeded); any
        /// other value changes nothing. The msg argument is used only for 0 and -1, where it
        /// becomes MSG_EX.
        /// </summary>
        public void SetPayStatus(int pay_status, String msg)
        {
            switch (pay_status)
            {
                // Clears every status indicator and MSG, and leaves the fields editable; only
                // cancel is enabled.
                case 0:
                    IsPayOK = Visibility.Collapsed;
                    IsError = Visibility.Collapsed;
                    IsBusy = Visibility.Collapsed;
                    IsEditAble = Visibility.Visible;
                    IsUnEditAble = Visibility.Collapsed;
                    MSG = "";
                    MSG_EX = msg;
                    cancelEnable = true;
                    okEnable = false;
                    break;
                // Same layout as code 0 plus the error indicator, so the amounts stay editable and
                // cancel stays the only active button.
                case -1:
                    IsPayOK = Visibility.Collapsed;
                    IsError = Visibility.Visible;
                    IsBusy = Visibility.Collapsed;
                    IsEditAble = Visibility.Visible;
                    IsUnEditAble = Visibility.Collapsed;
                    MSG = "支付失败";
                    MSG_EX = msg;
                    cancelEnable = true;
                    okEnable = false;
                    break;
                // Locks editing, empties MSG_EX and enables only OK.
                case 3:
                    IsPayOK = Visibility.Visible;
                    IsError = Visibility.Collapsed;
                    IsBusy = Visibility.Collapsed;
                    IsEditAble = Visibility.Collapsed;
                    IsUnEditAble = Visibility.Visible;
                    MSG = "支付成功";
                    MSG_EX = "";
                    cancelEnable = false;
                    okEnable = true;
                    break;
                // Codes 1 and 2 differ only in MSG: both show the busy indicator, lock editing and
                // disable both buttons.
                case 1:
                    IsPayOK = Visibility.Collapsed;
                    IsError = Visibility.Collapsed;
                    IsBusy = Visibility.Visible;
                    IsEditAble = Visibility.Collapsed;
                    IsUnEditAble = Visibility.Visible;
                    MSG = "正在支付中";
                    MSG_EX = "...";
                    cancelEnable = false;
                    okEnable = false;
                    break;
                case 2:
                    IsPayOK = Visibility.Collapsed;
                    IsError = Visibility.Collapsed;
                    IsBusy = Visibility.Visible;
                    IsEditAble = Visibility.Collapsed;
                    IsUnEditAble = Visibility.Visible;
                    MSG = "等待支付结果";
                    MSG_EX = "...";
                    cancelEnable = false;
                    okEnable = false;
                    break;
            }
        }

        public Visibility IsMoneyNotEnough
        {
            get { return _IsMoneyNotEnough; }
            set
            {
                _IsMoneyNotEnough = value;
                RaisePropertyChanged("IsMoneyNotEnough");
            }
        }

        public string Msg_MoneyNotEnough
        {
            get { return _Msg_MoneyNotEnough; }
            set
            {
                _Msg_MoneyNotEnough = value;
                RaisePropertyChanged("Msg_MoneyNotEnough");
            }
        }

        public Visibility IsPreferential
        {
            get { return _IsPreferential; }
            set
            {
                _IsPreferential = value;
                RaisePropertyChanged("IsPreferential");
            }
        }

        public Visibility IsEditAble
        {
            get { return _IsEditAble; }
            set
            {
                _IsEditAble = value;
                RaisePropertyChanged("IsEditAble");
            }
        }

        public Visibility IsUnEditAble
        {
            get { return _IsUnEditAble; }
            set
            {
                _IsUnEditAble = value;
                RaisePropertyChanged("IsUnEditAble");
            }
        }

        public Visibility IsPayOK
        {
            get { return _IsPayOK; }
            set
            {
                _IsPayOK = value;
                RaisePropertyChanged("IsPayOK");
            }
        }

        public Visibility IsError
        {
            get { return _IsError; }
            set
            {
                _IsError = value;
                RaisePropertyChanged("IsError");
            }
        }

        public Visibility IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public string MSG
        {
            get { return _msg; }
            set
            {
                _msg = value;
                RaisePropertyChanged("MSG");
            }
        }

        public string MSG_EX
        {
            get { return _msg_ex; }
            set
            {
                _msg_ex = value;
                RaisePropertyChanged("MSG_EX");
            }
        }

        /// <summary>
        /// Changing the price alone updates neither ShouldPay nor ODD_CHANGE; only a later
        /// preferentialPrice assignment reads it.
        /// </summary>
        public double PRICE
        {
            get { return _price; }
            set
            {
                _price = value;
                RaisePropertyChanged("PRICE");
            }
        }

        public double CASH_RECEIPT
        {
            get { return _cash_receipt; }
            set
            {
                _cash_receipt = value;
                RaisePropertyChanged("CASH_RECEIPT");
                // Change is zero whenever the receipt doesn't exceed the amount due. Otherwise it
                // is rounded half up to one decimal by adding 0.05, scaling by 10 and truncating.
                // Example: receipt 100, ShouldPay 87.34 gives 12.66 + 0.05 = 12.71, times 10 is
                // 127.1, truncated to 127, so ODD_CHANGE is 12.7.
                if ((_cash_receipt - _ShouldPay) <= 0)
                {
                    this.ODD_CHANGE = 0;
                }
                else
                {
                    this.ODD_CHANGE = ((int)((_cash_receipt - _ShouldPay + 0.05) * 10)) / 10.0;
                }
            }
        }

        public double ShouldPay
        {
            get { return _ShouldPay; }
            set
            {
                _ShouldPay = value;
                RaisePropertyChanged("ShouldPay");
                // Same zero floor as CASH_RECEIPT, but the difference is stored unrounded. A
                // receipt of 100 and ShouldPay of 87.34 leave about 12.66 here until CASH_RECEIPT
                // is set again.
                if ((_cash_receipt - _ShouldPay) <= 0)
                {
                    this.ODD_CHANGE = 0;
                }
                else
                {
                    this.ODD_CHANGE = (_cash_receipt - _ShouldPay);
                }
            }
        }

        /// <summary>
        /// Written by the CASH_RECEIPT and ShouldPay setters; a direct assignment lasts only until
        /// either of them changes.
        /// </summary>
        public double ODD_CHANGE
        {
            get { return _oddChange; }
            set
            {
                _oddChange = value;
                RaisePropertyChanged("ODD_CHANGE");
            }
        }

        public double preferentialPrice
        {
            get { return _preferentialPrice; }
            set
            {
                _preferentialPrice = value;
                RaisePropertyChanged("preferentialPrice");

                // Only a non-negative discount updates ShouldPay: price 50 and discount 5 give
                // ShouldPay 45, which in turn refreshes ODD_CHANGE. A negative discount leaves
                // ShouldPay as it was.
                if (_preferentialPrice >= 0)
                {
                    this.ShouldPay = this._price - this._preferentialPrice;
                    this.IsPreferential = Visibility.Visible;
                }

                // Decides the final flag after the block above: zero hides the discount indicator,
                // and any other value, negative included, shows it. A zero discount therefore
                // raises IsPreferential twice, first Visible then Collapsed.
                if (_preferentialPrice == 0)
                {
                    this.IsPreferential = Visibility.Collapsed;
                }
                else
                {
                    this.IsPreferential = Visibility.Visible;
                }
            }
        }

        #endregion

    }
}
