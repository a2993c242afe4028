using CaldeLix.model;
using System.Windows;

namespace CaldeLix.modelv
{
    public class PurchaseVM
    {
        public PurchaseM model { get; set; }

        public PurchaseVM()
        {
            model = new PurchaseM();
        }
    }

    /// <summary>
    /// Which pane of the purchase page is shown. The order pane starts visible because the first
    /// frame load shows Page_Stock.
    /// </summary>
    public class PurchaseM : BaseModel
    {
        private Visibility _order = Visibility.Visible;
        public Visibility ORDER { get { return _order; } set { _order = value; RaisePropertyChanged("ORDER"); } }

        private Visibility _history = Visibility.Collapsed;
        public Visibility HISTORY { get { return _history; } set { _history = value; RaisePropertyChanged("HISTORY"); } }
    }
}
