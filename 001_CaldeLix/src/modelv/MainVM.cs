/*
 * Holds view state for the main screen: one boolean per tab and the width and height of the tab
 * headers. Each setter stores the new value and then raises BaseModel's change notification under
 * the property's own name, so bound views refresh. No setter compares against the old value or
 * clears the other tab flags, so whoever sets them has to keep a single tab selected. Only the
 * settle tab starts as true.
 */
using CaldeLix.model;

namespace CaldeLix.modelv
{
	public class MainVM : BaseModel
	{
		private bool _tab_settle = true;
		/// <summary>
		/// The string passed to RaisePropertyChanged must match the property name exactly, or bound
		/// controls won't update.
		/// </summary>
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

		private bool _tab_count;
		public bool TAB_COUNT
		{
			get
			{
				return this._tab_count;
			}
			set
			{
				this._tab_count = value;
				this.RaisePropertyChanged("TAB_COUNT");
			}
		}

		private bool _tab_manage_goods;
		public bool TAB_MANAGE_GOODS
		{
			get
			{
				return this._tab_manage_goods;
			}
			set
			{
				this._tab_manage_goods = value;
				this.RaisePropertyChanged("TAB_MANAGE_GOODS");
			}
		}

		private bool _tab_jinhuo;
		public bool TAB_JINHUO
		{
			get
			{
				return this._tab_jinhuo;
			}
			set
			{
				this._tab_jinhuo = value;
				this.RaisePropertyChanged("TAB_JINHUO");
			}
		}

		private bool _tab_setting;
		public bool TAB_SETTING
		{
			get
			{
				return this._tab_setting;
			}
			set
			{
				this._tab_setting = value;
				this.RaisePropertyChanged("TAB_SETTING");
			}
		}

		/// <summary>
		/// Header sizes start at 0 and are only non-zero once something assigns them.
		/// </summary>
		private double _tab_header_height;
		public double TAB_HEADER_HEIGHT
		{
			get
			{
				return this._tab_header_height;
			}
			set
			{
				this._tab_header_height = value;
				this.RaisePropertyChanged("TAB_HEADER_HEIGHT");
			}
		}

		private double _tab_header_width;
		public double TAB_HEADER_WIDTH
		{
			get
			{
				return this._tab_header_width;
			}
			set
			{
				this._tab_header_width = value;
				this.RaisePropertyChanged("TAB_HEADER_WIDTH");
			}
		}

		public MainVM()
		{

		}
	}
}
