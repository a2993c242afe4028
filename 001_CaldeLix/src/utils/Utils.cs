/*
 * Static helpers shared across the app: layered settings lookup, daily order numbers, epoch
 * timestamp conversions, calendar boundary times, version packing, WPF key and visual-tree
 * helpers, and regex input checks. Settings resolve through up to three layers. GetTmpVal checks
 * the in-memory App.tmpCfgMap first, then GetLocalVal asks the DAO's stored config, then falls
 * back to the application config file. getOrderNo reads and writes its per-day sequence through
 * that store, so each call advances the stored sequence. Every member is static, and the class
 * holds no instance state.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CaldeLix.bean;
using System.Configuration;
using CaldeLix.dao;
using System.Printing;
using CaldeLix.ui;
using System.Runtime.InteropServices;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace CaldeLix.utils
{
    public class Utils
    {
        private const bool DEBUG = false;
        /// <summary>
        /// Key names passed to the config lookups. getOrderNo uses the order-number date and
        /// sequence pair below.
        /// </summary>
        public const string SET_PHONE_NUM = "PHONE_NUM";
        public const string SET_SHOP_ID = "SHOP_ID";
        public const string SET_USER_ID = "USER_ID";
        public const string SET_USER_NM = "USER_NM";
        public const string SET_TABLET_SERIALN_NUMBER = "TABLET_SERIALN_NUMBER";
        public const string SET_LAST_UPLOAD_SYN_TIME = "LAST_UPLOAD_SYN_TIME";
        public const string SET_LAST_DOWNLOAD_SYN_TIME = "LAST_DOWNLOAD_SYN_TIME";
        public const string SET_KEY_ORDER_NO_DATE = "KEY_ORDER_NO_DATE";
        public const string SET_KEY_ORDER_NO_SEQ = "KEY_ORDER_NO_SEQ";

        public const string SET_KEY_LABEL_TEMPLATE = "KEY_LABEL_TEMPLATE";
        public const string SET_KEY_LABEL_V_OFFSET = "KEY_LABEL_V_OFFSET";
        public const string SET_KEY_LABEL_H_OFFSET = "KEY_LABEL_H_OFFSET";
        public const string SET_KEY_TOKEN = "TOKEN";

        /// <summary>
        /// Unlike the keys above, these are static fields rather than constants, so they are read
        /// at run time instead of being copied into callers at compile time.
        /// </summary>
        public static string SET_KEY_WEIGHT_TYPE = "KEY_WEIGHT_TYPE";
        public static string SET_KEY_WEIGHT_COM_PORT = "KEY_WEIGHT_COM_PORT";
        public static string KEY_WEIGHT_IP_ADDRESS = "KEY_WEIGHT_IP_ADDRESS";

        public static string SET_KEY_CUR_ORDER_ID = "SET_KEY_CUR_ORDER_ID";

        public static string SET_KEY_TICKET_TYPE = "KEY_TICKET_TYPE";
        public static string SET_KEY_TICKET_COM_PORT = "KEY_TICKET_COM_PORT";
        public static string SET_KEY_TICKET_PRINTER_NAME = "KEY_TICKET_PRINTER_NAME";
        public static string SET_KEY_TICKET_PARALLEL_PORT = "KEY_TICKET_PARALLEL_PORT";

        public static string SET_KEY_GUEST_DISPLAY_COM_PORT = "KEY_GUEST_DISPLAY_COM_PORT";

        /** 1970年（UTC） **/
        public static DateTime Jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);


        /// <summary>
        /// The Win32 call returns false when it cannot set the clock, for example when the process
        /// lacks the system-time privilege.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool SetLocalTime(ref SystemTime sysTime);//用来更改系统时间。

        /// <summary>
        /// 时间设置
        /// </summary>
        /// <param name="timestr">时间字符串</param>
        /// <returns></returns>
        public static bool SetLocalTimeByStr(string timestr)
        {
            // Only the native call is inside the try. Convert.ToDateTime runs first and throws to
            // the caller for text it cannot parse under the current culture. Only year through
            // second are copied from the parsed value. The result is the Win32 return value, and
            // it stays false if the call throws.
            bool flag = false;
            SystemTime st = new SystemTime();
            DateTime dt = Convert.ToDateTime(timestr);
            st.wYear = Convert.ToUInt16(dt.Year);
            st.wMonth = Convert.ToUInt16(dt.Month);
            st.wDay = Convert.ToUInt16(dt.Day);
            st.wHour = Convert.ToUInt16(dt.Hour);
            st.wMinute = Convert.ToUInt16(dt.Minute);
            st.wSecond = Convert.ToUInt16(dt.Second);
            try
            {
                flag = SetLocalTime(ref st);
            }
            catch (Exception ex)
            {
                Console.WriteLine("SetSystemDateTime函数执行异常" + ex.Message);
            }
            return flag;
        }

        /// <summary>
        /// Validator.Not 0 constant.
        /// </summary>
        /// <param name="inputData">inputData</param>
        /// <returns>true:You were able to convert.;false:Failed to convert.</returns>
        public static bool IsDecimalSign(string inputData)
        {
            // Returns true only for a number strictly above zero under current-culture parsing:
            // "0.01" gives true, while "0" and "-3" give false. "abc" gives false through the
            // caught FormatException. Other exceptions, such as ArgumentNullException for null,
            // are not caught.
            try
            {
                return double.Parse(inputData) > 0;
            }
            catch (FormatException) { return false; }
        }



        public static void ShowDebug(int msg)
        {
        }
        public static void ShowDebug(string msg)
        {
        }
        public static void ShowDebug(double msg)
        {
        }
        public static void ShowDebug(DateTime dateTime)
        {
        }
        public static void ShowDebug(DateTime? dateTime)
        {
        }

        public static string GetTmpVal(string key)
        {
            // A value set with SetTmpVal wins over the stored one for the rest of the run. Unknown
            // keys fall through to GetLocalVal, which can return null.
            if (App.tmpCfgMap.ContainsKey(key))
                return App.tmpCfgMap[key];
            else
                return GetLocalVal(key);
        }

        public static void SetTmpVal(string key, string val)
        {
            // Writes only the in-memory map, so the value is lost at exit and GetLocalVal never
            // sees it. The check keeps exactly one entry per key.
            if (App.tmpCfgMap.ContainsKey(key))
                App.tmpCfgMap[key] = val;
            else
                App.tmpCfgMap.Add(key, val);
        }
        /// <summary>
        /// 获取订单号
        /// </summary>
        /// <returns>订单号 门店号4位+机器号4位+日期6位+流水号4位</returns>
        public static string getOrderNo(string storeId, string userId)
        {
            // The result is storeId + userId + yyMMdd + a four-digit sequence, with no padding of
            // the ids. The sequence is stored as 10000 plus its value so that Substring(1) gives
            // zero-padded digits: stored 10005 becomes 10006 and yields "0006".
            StringBuilder strBuf = new StringBuilder();
            // 現在日取得。
            string sysDate = DateTime.Now.ToString("yyMMdd");

            string orderDate = GetLocalVal(SET_KEY_ORDER_NO_DATE);
            string orderSeq = null;
            int orderSeqNum;

            // The stored date is compared as the same yyMMdd text, so a missing key counts as a
            // new day, which yields "0001" and stores 10001 with today's date.
            if (sysDate.Equals(orderDate))
            {
                orderSeqNum = int.Parse(GetLocalVal(SET_KEY_ORDER_NO_SEQ));
                // The highest sequence produced is 9999, from stored 19998. Once the stored value
                // reaches 19999, orderSeq stays null, and StringBuilder.Append adds nothing for a
                // null string, so the result ends at the date.
                if (orderSeqNum < 19999)
                {
                    // Stored values below 10001 are raised to 10001 first, so the next sequence is
                    // "0002".
                    orderSeqNum = orderSeqNum < 10001 ? 10001 : orderSeqNum;
                    orderSeqNum++;
                    orderSeq = orderSeqNum.ToString().Substring(1);
                    SetLocalVal(SET_KEY_ORDER_NO_SEQ, orderSeqNum.ToString());
                }
                else
                {
                    orderSeq = null;
                }
            }
            else
            {
                orderSeq = "0001";
                SetLocalVal(SET_KEY_ORDER_NO_SEQ, "10001");
                SetLocalVal(SET_KEY_ORDER_NO_DATE, sysDate);
            }

            strBuf.Append(storeId).Append(userId).Append(sysDate).Append(orderSeq);

            return strBuf.ToString();
        }

        /// <summary>
        /// サーバー保存時刻を獲得し、Javaによる時間（秒）を獲得する.
        /// </summary>
        /// <returns>Javaによる時間（秒）</returns>
        public static long GetServerSaveTime()
        {
            DateTime Jan1St1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Whole seconds since the Unix epoch, truncated by the cast: 1.9 s becomes 1. It uses
            // UtcNow, so the machine's time zone does not change the result.
            return (long)((DateTime.UtcNow - Jan1St1970).TotalMilliseconds / 1000);
        }

        /// <summary>
        /// 本地时间
        /// </summary>
        public static DateTime GetClientDateTime(DateTime serverDateTime)
        {
            // Adds a fixed eight hours regardless of the local zone or the input's Kind: 00:00
            // becomes 08:00.
            TimeSpan ts = new TimeSpan(8, 0, 0);
            return serverDateTime + ts;
        }


        /// <summary>
        /// アプリケーション構成情報を取得する。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static String getAppCfg(string key)
        {
            // Reads only the application config file; a missing key yields null.
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// ローカル構成情報を取得する。
        /// </summary>
        /// <param name="key">キー名</param>
        /// <returns>設定値</returns>
        public static String GetLocalVal(string key)
        {
            // ローカル情報を取得する。
            string value = caldeLixDao.GetConfigInfo(key);
            // Only null falls back to the config file. An empty string from the store is returned
            // as it is.
            if (value == null)
            {
                //Configから取得する。
                value = ConfigurationManager.AppSettings[key];
            }

            return value;
        }

        /// <summary>
        /// ローカル构成情報を設定する。
        /// </summary>
        /// <param name="key"></param>
        /// <returns>配置の値</returns>
        public static void SetLocalVal(string key, string val)
        {
            // ローカル情報を設定する。
            caldeLixDao.UpdateCfgInfo(key, val);
        }

        /// <summary>
        /// PCのMacAddress
        /// </summary>
        /// <returns>MacAddress</returns>
        public static string GetMacAddress()
        {
            // Returns the MAC text of the first IP-enabled adapter in WMI enumeration order. It
            // returns an empty string when no adapter is IP-enabled, and "unknow" when any WMI
            // call or cast throws.
            string strMac;
            try
            {
                strMac = "";
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        strMac = mo["MacAddress"].ToString();
                        break;
                    }
                }
                moc = null;
                mc = null;
                return strMac;
            }
            catch
            {
                return "unknow";
            }
        }
        /// <summary>
        /// 返回区分码
        /// ＜参数:Key＞区分码
        /// ＜返回:Key＞字符
        /// </summary>
        public static char getInputCode(System.Windows.Input.Key key)
        {
            // Top-row and numpad digits map to the same character, so D3 and NumPad3 both give
            // '3'.
            switch (key)
            {
                case Key.D0:
                case Key.NumPad0:
                    return '0';
                case Key.D1:
                case Key.NumPad1:
                    return '1';
                case Key.D2:
                case Key.NumPad2:
                    return '2';
                case Key.D3:
                case Key.NumPad3:
                    return '3';
                case Key.D4:
                case Key.NumPad4:
                    return '4';
                case Key.D5:
                case Key.NumPad5:
                    return '5';
                case Key.D6:
                case Key.NumPad6:
                    return '6';
                case Key.D7:
                case Key.NumPad7:
                    return '7';
                case Key.D8:
                case Key.NumPad8:
                    return '8';
                case Key.D9:
                case Key.NumPad9:
                    return '9';
                default:
                    return '9';
            }
        }


        /// <summary>
        /// 返回区分码
        /// ＜参数:Key＞区分码
        /// ＜返回:Key＞字符
        /// </summary>
        public static char getInputCode(int keyCode)
        {
            // 0 - 9
            if (keyCode >= 96 && keyCode <= 105)
            {
                // Virtual-key codes 96 to 105 are the numpad digits. Subtracting 48 moves them
                // onto ASCII 48 to 57, so 97 becomes '1'.
                keyCode = keyCode - 48;
            }
            // .
            if (keyCode == 110)
            {
                // 110 is the numpad decimal key; it maps to 46, the ASCII period.
                keyCode = 46;
            }
            
            // Any other code is cast unchanged, so top-row digits 48 to 57 already give their
            // characters and letter codes 65 to 90 give upper-case letters.
            return (char)(keyCode);
        }

        /// <summary>
        /// キーからcharを取得する。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>char</returns>
        public static char GetCharVal(System.Windows.Input.Key key)
        {
            // Unlike getInputCode, this does not recognise numpad digits; they and every non-digit
            // key give '\0'.
            switch (key)
            {
                case Key.D0:
                    return '0';
                case Key.D1:
                    return '1';
                case Key.D2:
                    return '2';
                case Key.D3:
                    return '3';
                case Key.D4:
                    return '4';
                case Key.D5:
                    return '5';
                case Key.D6:
                    return '6';
                case Key.D7:
                    return '7';
                case Key.D8:
                    return '8';
                case Key.D9:
                    return '9';
                default:
                    return '\0';

            }
        }

        /// <summary>
        /// 获取本月开始时间
        /// </summary>
        /// <returns>本月开始</returns>
        public static DateTime MonthStart()
        {
            DateTime dto = DateTime.Now;
            // AddDays(1 - Day) steps back to the first of the month; on the 15th it adds -14.
            // Formatting and reparsing with 00:00:00 then drops the time of day.
            return DateTime.Parse(dto.AddDays(1 - DateTime.Now.Day).ToString("yyyy-MM-dd") + " 00:00:00");
        }

        /// <summary>
        /// 获取本月结束时间
        /// </summary>
        /// <returns>本月结束</returns>
        public static DateTime MonthEnd()
        {
            DateTime dto = DateTime.Now;
            int year = dto.Date.Year;
            int month = dto.Date.Month;
            int days = System.DateTime.DaysInMonth(year, month);

            // Adding the month's day count to the first lands on the first of the next month at
            // 00:00, an exclusive end; a 30-day month adds 30.
            DateTime dtn = MonthStart().AddDays(days);
            return DateTime.Parse(dtn.ToString("yyyy-MM-dd") + " 00:00:00");
        }

        /// <summary>
        /// 获取一周开始时间
        /// </summary>
        /// <returns>一周开始</returns>
        public static DateTime WeekStart()
        {
            DateTime dt = DateTime.Now;
            int weekday = (int)(dt.DayOfWeek);
            // DayOfWeek counts Sunday as 0. Turning it into 7 makes Monday the first day, so
            // AddDays(1 - weekday) goes back to Monday: Wednesday (3) adds -2 and Sunday (7) adds
            // -6.
            if (weekday == 0)
            {
                weekday = 7;
            }
            DateTime dto = DateTime.Now;
            return DateTime.Parse(dto.AddDays(1 - weekday).ToString("yyyy-MM-dd") + " 00:00:00");
        }

        /// <summary>
        /// 获取一周结束时间
        /// </summary>
        /// <returns>一周结束</returns>
        public static DateTime WeekEnd()
        {
            DateTime dt = DateTime.Now;
            int weekday = (int)(dt.DayOfWeek);
            // Same Sunday-as-7 shift as WeekStart, so Sunday belongs to the week that began six
            // days earlier.
            if (weekday == 0)
            {
                weekday = 7;
            }
            DateTime dto = DateTime.Now;
            // Returns 00:00 on the Monday after this week, an exclusive end that covers all of Sunday.
            // Example: on Wednesday (3) it adds 5.
            return DateTime.Parse(dto.AddDays(8 - weekday).ToString("yyyy-MM-dd") + " 00:00:00");
        }

        /// <summary>
        /// 获取昨天0点
        /// </summary>
        /// <returns>昨天0点</returns>
        public static DateTime YesTodayZero()
        {
            DateTime dtw = DateTime.Now;
            // Midnight at the start of the previous day, built by the same format-and-reparse step
            // as TodayZero.
            return DateTime.Parse(dtw.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00");
        }

        /// <summary>
        /// 获取今天0点
        /// </summary>
        /// <returns>今天0点</returns>
        public static DateTime TodayZero()
        {
            // Midnight at the start of today, found by formatting the date and parsing it back
            // with a zero time.
            return DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00");
        }

        /// <summary>
        /// 获取今天24点
        /// </summary>
        /// <returns>今天24点</returns>
        public static DateTime Today24()
        {
            DateTime dt24 = DateTime.Now;
            // Midnight at the start of tomorrow, so the range from TodayZero up to this value
            // covers all of today.
            return DateTime.Parse(dt24.AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00");
        }

        public static DateTime ToUtcTime(DateTime time)
        {
            // Converts through the current zone using the legacy TimeZone class; a value whose
            // Kind is already Utc comes back unchanged.
            return TimeZone.CurrentTimeZone.ToUniversalTime(time);
        }

        public static void AddDateTime(SQLiteParameterCollection param, String colNm, String strDateTime)
        {
            // Blank or whitespace-only text adds the parameter with a null value. Other text is
            // read as epoch seconds by JavaToUtc, and text that is not a whole number makes
            // long.Parse throw.
            if (!string.IsNullOrWhiteSpace(strDateTime))
            {
                param.AddWithValue(colNm, JavaToUtc(strDateTime));
            }
            else
            {
                param.AddWithValue(colNm, null);
            }
        }

        /// <summary>
        /// ジャバのタイムスタンプを世界時標準に変換する。
        /// </summary>
        /// <param name="value">ジャバのタイムスタンプ</param>
        /// <returns>世界時標準</returns>
        public static DateTime JavaToUtc(String value)
        {
            DateTime time = new DateTime(1970, 1, 1);
            // Null or empty input returns the epoch itself, with Kind Unspecified.
            if (string.IsNullOrEmpty(value))
            {
                return time;
            }

            DateTime newData = DateTime.Now;

            long ticks = time.Ticks;
            // The input is whole seconds: appending "000" gives milliseconds, and each millisecond
            // is 10000 ticks. So "1" gives 1000 ms, or 10,000,000 ticks, which is one second after
            // the epoch.
            long interval = ticks + long.Parse(value + "000") * 10000;
            newData = new DateTime(interval);
            //タイムゾーンを変更する。
            return newData.AddHours(TimeZoneInfo.Local.BaseUtcOffset.Hours);
        }


        /// <summary>
        /// タイムスタンプ<->DateTime
        /// </summary>
        ///<param name="timeStamp">ジャバのタイムスタンプ</param>
        ///<returns>日時</returns>
        public static DateTime ConvertToTime(string timeStamp)
        {
            DateTime dt = DateTime.Now;

            // Null or empty input returns the current local time, as does any parse failure caught
            // below.
            if (string.IsNullOrEmpty(timeStamp))
            {
                return dt;
            }

            try
            {
                //定义DateTime时间
                DateTime start = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                // Here the input is milliseconds: appending "0000" multiplies by 10000 to give
                // ticks. So "1500" becomes 15,000,000 ticks, 1.5 s after the epoch shifted into
                // local time.
                long ticks = long.Parse(timeStamp + "0000"); //毫秒转换为Ticks

                //把Ticks转换为TimeSpan对象
                TimeSpan toNow = new TimeSpan(ticks);

                //时间相加
                dt = start.Add(toNow);
            }
            catch (Exception ex)
            {

            }



            return dt;
        }

        public static long ConvertDateTimeToInt(System.DateTime time)
        {
            System.DateTime starttime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)); // 当地时区
            // Gives the milliseconds between time and the epoch shifted into local time, so a
            // local DateTime yields a Unix millisecond value. The Kind of time is not checked, and
            // division truncates toward zero.
            long t = (time.Ticks - starttime.Ticks) / 10000;
            return t;
        }

        public static string ConvertUtcDateTimeToLong(System.DateTime utcTime)
        {
            System.DateTime starttime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)); // 当地时区

            // Same difference against the local-shifted epoch, cut to whole seconds and returned
            // as text. The result matches Unix seconds only when the value passed in is local
            // time.
            return ((utcTime.Ticks - starttime.Ticks) / 10000 / 1000).ToString();
        }


        /// <summary>
        /// アプリケーションのバージョンを獲得する。
        /// </summary>
        /// <returns>バージョン</returns>
        public static string GetEdition()
        {
            //根据AssemblyInfo.cs中信息自动组合出新的字符串
            string edition = "ver " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The result has the form "ver " + the assembly's four-part version + " r".
            edition += " r";

            return edition;
        }

        /// <summary>
        /// アプリケーションの整数バージョンを獲得する。
        /// </summary>
        /// <param name="exePath">アプリケーションパス</param>
        /// <returns>整数バージョン</returns>
        public static long GetIntEdition(string exePath)
        {
            long vValue = 0;
            try
            {
                FileVersionInfo vFileVersion = FileVersionInfo.GetVersionInfo(exePath);
                vValue = ((long)vFileVersion.FileMajorPart << 0x30) + ((long)vFileVersion.FileMinorPart << 0x20) + ((long)vFileVersion.FileBuildPart << 0x10) +
                    vFileVersion.FilePrivatePart;
            }
            catch (Exception exception)
            {
                vValue = 0;
            }
            return vValue;
        }

        /// <summary>
        /// アプリケーションの整数バージョンを獲得する。
        /// </summary>
        /// <param name="strVersion">アプリバージョン</param> 
        /// <returns>整数バージョン</returns>
        public static long GetIntEditionStr(string strVersion)
        {
            long vValue = 0;
            try
            {
                // Same packing from dotted text. Null input, fewer than four parts or a
                // non-numeric part throws inside the try and gives 0. Parts after the fourth are
                // ignored.
                string[] verSet = strVersion.Split('.');
                vValue = ((long)int.Parse(verSet[0]) << 0x30) + ((long)int.Parse(verSet[1]) << 0x20) + ((long)int.Parse(verSet[2]) << 0x10) +
                    int.Parse(verSet[3]);
            }
            catch (Exception exception)
            {
                vValue = 0;
            }
            return vValue;
        }


        /// <summary>
        /// 親コントロールから子コントロールを見つける。
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : class
        {
            // Depth-first, pre-order search: each child is tested before its own subtree is
            // searched, so the first match in tree order wins, which need not be the shallowest.
            // Returns null when nothing matches.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return child as childItem;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// 判断是否为金额（最多两位小数）
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public static Boolean IsCashOnly(string strText)
        {
            bool isMatch = false;
            // Digits with an optional one- or two-digit fraction: "12", "12.5" and "0.05" pass,
            // while "12.", ".5", "1.234", "-1" and "1,000" fail. Null and empty input are rejected
            // before the regex runs.
            String regex = "^[0-9]+(\\.([0-9]{1,2}))?$";
            if (!String.IsNullOrEmpty(strText))
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(strText, regex))
                {
                    isMatch = true;
                }
                else
                {
                    isMatch = false;
                }
            }
            else
            {
                isMatch = false;
            }
            return isMatch;
        }
        public static Boolean IsNumberOnly(string strText)
        {
            bool isMatch = false;
            // ASCII digits only, with no sign or separators: "007" passes, "-7" and "7.0" fail.
            String regex = "^[0-9]+$";
            if (!String.IsNullOrEmpty(strText))
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(strText, regex))
                {
                    isMatch = true;
                }
                else
                {
                    isMatch = false;
                }
            }
            else
            {
                isMatch = false;
            }
            return isMatch;
        }

        public static Boolean IsPluCode(string strText)
        {
            bool isMatch = false;
            // Exactly three digits with a leading zero: "012" and "099" pass, while "12", "112"
            // and "0123" fail.
            String regex = "^[0][0-9][0-9]$";
            if (!String.IsNullOrEmpty(strText))
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(strText, regex))
                {
                    isMatch = true;
                }
                else
                {
                    isMatch = false;
                }
            }
            else
            {
                isMatch = false;
            }
            return isMatch;
        }
	}
}
