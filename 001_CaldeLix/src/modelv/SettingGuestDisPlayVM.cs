/*
 * Holds a list of ComInfo entries and the selected one for binding; the view model creates its
 * model up front, and each setter of the model signals a property change by name.
 */
using CaldeLix.bean.com;
using System.Collections.ObjectModel;

namespace CaldeLix.modelv
{
    public class SettingGuestDisPlayVM
    {
        public SettingGuestDisPlayM model { get; set; }

        public SettingGuestDisPlayVM()
        {
            this.model = new SettingGuestDisPlayM();
        }
    }

    public class SettingGuestDisPlayM : CaldeLix.model.BaseModel
    {
        private ComInfo _selectLocation;
        public ComInfo SelectLocation
        {
            get
            {
                return _selectLocation;
            }
            set
            {
                _selectLocation = value;
                RaisePropertyChanged(nameof(SelectLocation));
            }
        }

        /// <summary>
        /// Starts empty, not null, so a binding can enumerate it at once; item changes notify
        /// through the collection itself.
        /// </summary>
        private ObservableCollection<ComInfo> _comList = new ObservableCollection<ComInfo>();
        public ObservableCollection<ComInfo> comList
        {
            get
            {
                return _comList;
            }
            set
            {
                _comList = value;
                RaisePropertyChanged(nameof(comList));
            }
        }

    }

}
