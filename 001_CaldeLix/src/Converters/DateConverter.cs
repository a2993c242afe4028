/*
 * Formats a bound DateTime for display as year, month, day and hour:minute. The default DateTime
 * (year 1, January 1, midnight) is shown as an empty string, and converting back is refused.
 */
namespace CaldeLix.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time = (DateTime) value;
            string str = time.ToString("yyyy年MM月dd日 HH:mm");
            if (str.Equals("0001年01月01日 00:00"))
            {
                return "";
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
