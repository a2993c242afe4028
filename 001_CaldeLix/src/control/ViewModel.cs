/*
 * Holds one bindable flag, isPlaying, which starts false. Every set, even to the same value, calls
 * RaisePropertyChanged with the property's name.
 */
using CaldeLix.model;



namespace CaldeLix.control
{
    public class ViewModel : BaseModel
    {
        public ViewModel()
        {

            isPlaying = false;
        }
        private bool _isPlaying;
        public bool isPlaying
        {
            get { return _isPlaying; }
            set { _isPlaying = value; RaisePropertyChanged("isPlaying"); }
        }

    }
}
