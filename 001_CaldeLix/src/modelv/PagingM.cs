/*
 * Supplies bindable paging state that derived models such as SettlePluM inherit: the total page
 * count, the current page and the Visibility of an empty-result element. Each setter stores its
 * value and then passes its own property name to RaisePropertyChanged.
 */
using System.Windows;

namespace CaldeLix.modelv
{
    public class PagingM:model.BaseModel
    {
        private int _totalPage;
        /// <summary>
        /// These are plain stored values. Nothing here keeps curPage within totalPage or rejects
        /// negative numbers.
        /// </summary>
        public int totalPage
        {
            get
            {
                return this._totalPage;
            }
            set
            {
                this._totalPage = value;
                this.RaisePropertyChanged("totalPage");
            }
        }
        private int _curPage;
        public int curPage
        {
            get
            {
                return this._curPage;
            }
            set
            {
                this._curPage = value;
                this.RaisePropertyChanged("curPage");
            }
        }
        /// <summary>
        /// Starts as Collapsed, so the empty-result element stays hidden until a caller sets it. No
        /// code here links it to the page counts.
        /// </summary>
        private Visibility _emptyVisible = Visibility.Collapsed;
        public Visibility emptyVisible
        {
            get
            {
                return this._emptyVisible;
            }
            set
            {
                this._emptyVisible = value;
                this.RaisePropertyChanged("emptyVisible");
            }
        }
    }
}
