/*
 * Extends the goods screen state with print page and ticket counters and a switch between a recent
 * mode and a scan mode. Assigning modeRecent drives the rest: modeScan becomes its opposite, and
 * in recent mode the paging area shows and the print summary collapses, with the reverse
 * otherwise.
 */
using System.Windows;

namespace CaldeLix.modelv
{

    public class PrintBarcodeM : PageGoodsM
    {


        int _print_total_page_count;
        public int PRINT_TOTAL_PAGE_COUNT
        {
            get { return _print_total_page_count; }
            set
            {
                this._print_total_page_count = value;
                RaisePropertyChanged("PRINT_TOTAL_PAGE_COUNT");
            }
        }

        int _print_total_ticket_count;
        public int PRINT_TOTAL_TICKET_COUNT
        {
            get { return _print_total_ticket_count; }
            set
            {
                this._print_total_ticket_count = value;
                RaisePropertyChanged("PRINT_TOTAL_TICKET_COUNT");
            }
        }

        /// <summary>
        /// These defaults agree with modeRecent starting true: the summary starts collapsed,
        /// modeScan starts false, and _paging_visibility holds the enum's zero value, Visible.
        /// </summary>
        private Visibility _print_summy_visibility = Visibility.Collapsed;



        Visibility _paging_visibility;

        public Visibility paging_visibility
        {
            get { return _paging_visibility; }
            set
            {
                this._paging_visibility = value;
                RaisePropertyChanged("paging_visibility");
            }
        }

        public Visibility print_summy_visibility
        {
            get { return _print_summy_visibility; }
            set
            {
                this._print_summy_visibility = value;
                RaisePropertyChanged("print_summy_visibility");
            }
        }

        private bool _modeRecent = true;

        public bool modeRecent { get { return _modeRecent; }
            set
            {
                this._modeRecent = value;
                // modeScan's own setter does not touch modeRecent, so the two stay opposite only
                // when changed through this property.
                modeScan = !value;
                paging_visibility = value ? Visibility.Visible : Visibility.Collapsed;
                print_summy_visibility = value ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("modeRecent");
            }
        }

        private bool _modeScan;

        public bool modeScan { get { return _modeScan; }
            set
            {
                this._modeScan = value;
                RaisePropertyChanged("modeScan");
            }
        }




    }


}
