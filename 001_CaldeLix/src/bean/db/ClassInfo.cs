/*
 * Carries a goods class row plus three display properties. The setters of those three properties
 * raise PropertyChanged so that a bound menu redraws; the table fields are plain auto-properties
 * and raise nothing.
 */
using System.ComponentModel;

namespace CaldeLix.bean.db
{
    /// <summary>
    /// 商品分类。classId/className/delFlg 对应 tbl_ClassInfo，GouIsChecked/Index/Icon 供分类菜单显示。
    /// </summary>
    public class ClassInfo : INotifyPropertyChanged
    {
        private bool _gouIsChecked;
        private int _index;
        private char _icon;

        public string classId { get; set; }
        public string className { get; set; }
        public string delFlg { get; set; }

        public bool GouIsChecked
        {
            get { return _gouIsChecked; }
            // Raises the event even when the value is unchanged, so setting the same value again
            // still notifies bindings.
            set { _gouIsChecked = value; OnPropertyChanged("GouIsChecked"); }
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; OnPropertyChanged("Index"); }
        }

        public char Icon
        {
            get { return _icon; }
            set { _icon = value; OnPropertyChanged("Icon"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
