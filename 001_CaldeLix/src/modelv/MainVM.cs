using CaldeLix.model;

namespace CaldeLix.modelv
{
	class MainVM : BaseModel
	{
		private bool _tab_settle = true;
		public bool TAB_SETTLE
		{
			get
			{
				return this._tab_settle;
			}
			set
			{
				this._tab_settle = value;
				this.RaisePropertyChanged("TAB_SETTLE");
			}
		}

		private bool _tab_refund = false;
		public bool TAB_REFUND
		{
			get
			{
				return this._tab_refund;
			}
			set
			{
				this._tab_refund = value;
				this.RaisePropertyChanged("TAB_REFUND");
			}
		}

		public MainVM()
		{

		}
	}
}
