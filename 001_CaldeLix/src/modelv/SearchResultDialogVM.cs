/*
 * SearchResultDialogVM exposes a SearchResultDialogV that holds a visibility flag for an empty
 * result plus total and current page numbers, each raising a change notification when set.
 */
using System.Windows;

namespace CaldeLix.modelv
{
    public class SearchResultDialogVM
    {
        public SearchResultDialogV model { get; set; }

        public SearchResultDialogVM() { this.model = new SearchResultDialogV(); }
    }
    public class SearchResultDialogV : CaldeLix.model.BaseModel
    {
        /// <summary>
        /// Collapsed until set, so the empty indicator shows only after someone explicitly sets it
        /// to Visible.
        /// </summary>
        private Visibility _empty = Visibility.Collapsed;
        public Visibility Empty { get { return _empty; } set { _empty = value; RaisePropertyChanged("Empty"); } }

        private int _total_page;
        public int totalPage { get { return _total_page; } set { _total_page = value; RaisePropertyChanged("totalPage"); } }

        private int _cur_page;
        /// <summary>
        /// No range check ties curPage to totalPage, so callers must keep it within bounds
        /// themselves.
        /// </summary>
        public int curPage
        {
            get
            { return _cur_page; }
            set
            {
                _cur_page = value; RaisePropertyChanged("curPage");
            }
        }
    }
}
