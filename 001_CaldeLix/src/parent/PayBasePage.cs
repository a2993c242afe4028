/*
 * Serves as the base for payment pages that read a barcode typed in as fast keystrokes by a
 * scanner. Pay_PreviewKeyDown collects top-row digits into sb and starts the buffer over when the
 * gap since lastDateTime exceeds Consts.SCAN_ONE_INTERVAL_MSC, so slower typing is not mixed into
 * a scan. On Return, a fast 17- or 18-digit code goes to startPay and any other fast input goes to
 * errorPayScan. Once pay_status is PAY_STATUS_OK, Return instead closes mContainer. Subclasses
 * supply the pay callbacks and set pay_status.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.ui;
using System.Windows.Threading;
using System.Windows;
using CaldeLix.utils;

namespace CaldeLix.parent
{
	public abstract class PayBasePage : Page
	{
		public const int PAY_STATUS_ERROR = -1;
		public const int PAY_STATUS_NONE = 0;
		public const int PAY_STATUS_PAYING = 1;
		public const int PAY_STATUS_WAITING = 2;
		public const int PAY_STATUS_OK = 3;

		protected PayWindow mContainer;
		protected delegate void DelePayFunc(string[] obj);
		protected delegate void DelePayStatusFunc(string[] obj);

		protected double price = 0;

		protected int pay_status = PAY_STATUS_NONE;

		protected string shopId = "";
		protected string orderId = "";
		protected string subjectId = "";

		protected int count = 0;
		protected long endTime = 0;
		protected bool isFirst = true;

		protected DateTime lastDateTime = DateTime.Now;
		protected StringBuilder sb = new StringBuilder();

		protected bool loopFlag = true;

		protected string alipayStatus = "";
		protected abstract void payFunc(string[] obj);
		protected abstract void payStatusFunc(string[] obj);
		
		protected abstract void startPay(string payId);
		protected abstract void errorPayScan(string payId);
		/// <summary>
		/// Scans are accepted only before a payment starts or after it has failed. The PAYING and
		/// WAITING states block them.
		/// </summary>
		protected bool canAccessScan()
		{
			return ( pay_status == PAY_STATUS_NONE || pay_status == PAY_STATUS_ERROR );
		}

		protected long getCurrentTime()
		{
			var currentTime = System.DateTime.UtcNow;

			// The first 11 digits of the 18-digit UTC file time are its whole seconds since 1601.
			// For example, 133500000001234567 gives 13350000000.
			long timeDa = long.Parse(currentTime.ToFileTimeUtc().ToString().Substring(0, 11));
			return timeDa;
		}

		protected void Pay_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// 画面表示後、キー入力イベント
			switch (e.Key)
			{
				case Key.D0:
				case Key.D1:
				case Key.D2:
				case Key.D3:
				case Key.D4:
				case Key.D5:
				case Key.D6:
				case Key.D7:
				case Key.D8:
				case Key.D9:
					{
							// In the OK state digits are buffered without a timing check, because
							// the Return branch checks timing for this state.
							if (pay_status == PAY_STATUS_OK)
						{
							sb.Append(Utils.GetCharVal(e.Key));
						} else {
							if( !canAccessScan() )
							{
								return;
							}

							var now_time = DateTime.Now;
							var stamp = now_time.Subtract( lastDateTime );

							//两次间隔超过阈值认为非扫码枪输入
							if( stamp.TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
							{
								// スキャンの可能性がある場合バッファに詰める
								sb.Append(Utils.GetCharVal(e.Key));
							} else {
								// The gap is too long for a scanner, so earlier digits were typed
								// by hand. The buffer restarts with this digit.
								sb.Clear();
								sb.Append(Utils.GetCharVal(e.Key));
							}
						}
						// Each accepted digit refreshes the timestamp, so the interval is measured
						// between consecutive keys.
						this.lastDateTime = DateTime.Now;
						break;
					}

				case Key.ImeProcessed: // 输入ime的时候默认传入此枚举，过滤掉，不能影响正常输入数字
					{
						Console.WriteLine( "过滤 ImeProcessed" + e.Key );
						e.Handled = true;
						break;
					}
				case Key.Multiply:      //小键盘 *
				case Key.Add:           //小键盘 +
				case Key.Separator:
				case Key.Subtract:      //小键盘 -
					{
						e.Handled = true;
						Console.WriteLine("过滤" + e.Key);
						break;
					}
				case Key.Return:
					{
						// 检查是否扫描完毕
						if (pay_status == PAY_STATUS_OK )
						{
							string barcode = sb.ToString();

							//两次间隔超过阈值认为非扫码枪输入
							var now_time = DateTime.Now;
							var stamp = now_time.Subtract( lastDateTime );
							if( stamp.TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC ) {
								mContainer.DoClose(barcode);
							} else {
								mContainer.DoClose();
							}
						}
						else if (System.DateTime.Now.Subtract(this.lastDateTime).TotalMilliseconds <= Consts.SCAN_ONE_INTERVAL_MSC)
						{
							string barcode = sb.ToString();
							// Only 17- or 18-digit codes start a payment. Any other length goes to
							// errorPayScan.
							if ( barcode.Length == 18 || barcode.Length == 17)
							{
								// 获取到指定条码后
								this.startPay(barcode);
							} else {
								this.errorPayScan(barcode);
							}
						}

						// 全部清空
						sb.Clear();
						break;
					}
				// Numeric-keypad digits, the decimal key and Backspace are left unhandled, so they
				// still reach the focused control.
				case Key.NumPad0:
				case Key.NumPad1:
				case Key.NumPad2:
				case Key.NumPad3:
				case Key.NumPad4:
				case Key.NumPad5:
				case Key.NumPad6:
				case Key.NumPad7:
				case Key.NumPad8:
				case Key.NumPad9:
				case Key.Decimal:
				case Key.Back:
					break;
				case Key.Escape:

					// Escape closes the container only while the page is visible and no payment is
					// under way or the last one failed.
					if( !this.IsVisible ) break;

					// ESC出画面
					if (pay_status == PAY_STATUS_NONE )
					{
						this.mContainer.DoClose();
					}
					else if ( pay_status == PAY_STATUS_ERROR)
					{
						this.mContainer.DoClose();
					}
					break;
				// Any other key is swallowed.
				default:
					{
						// 过滤
						e.Handled = true;
						Console.WriteLine( "过滤" + e.Key );
						break;
					}
			}
		}
	}
}
