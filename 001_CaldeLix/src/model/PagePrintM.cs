/*
 * Holds two print counters, total pages and total receipts. Each is a property whose setter raises
 * BaseModel.RaisePropertyChanged with the property's own name.
 */
namespace CaldeLix.model
{
    class PagePrintM : BaseModel
    {
        // 印刷総ページ数
        private int _print_total_page_count;
        public int PRINT_TOTAL_PAGE_COUNT
        {
            get
            {
                return this._print_total_page_count;
            }
            set
            {
                _print_total_page_count = value;
                // The string must match the property name exactly for bound views to refresh, and
                // it is raised even when the value is unchanged.
                this.RaisePropertyChanged("PRINT_TOTAL_PAGE_COUNT");
            }
        }
        //印刷総レシート枚数
        private int _print_total_ticket_count;
        public int PRINT_TOTAL_TICKET_COUNT
        {
            get
            {
                return this._print_total_ticket_count;
            }
            set
            {
                _print_total_ticket_count = value;
                this.RaisePropertyChanged("PRINT_TOTAL_TICKET_COUNT");
            }
        }
    }
}
