/*
 * Converts a fraction from a binding into an angle in degrees, capping it at a full turn. One
 * shared instance is built lazily on the first read of Instance, and the private constructor keeps
 * it the only one.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CaldeLix.control
{
    public class PercentToAngleConverter : IValueConverter
    {
        private static readonly Lazy<PercentToAngleConverter> lazy = new Lazy<PercentToAngleConverter>(() => new PercentToAngleConverter());

        public static PercentToAngleConverter Instance { get => lazy.Value; }

        private PercentToAngleConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value is a fraction, ex. 0.3 returns 30% of 360; 1 or more returns 360
            double percentValue = double.Parse(value.ToString());
            // Example: 1.5 gives 360, and -0.2 gives -72, because only the upper end is capped.
            if (percentValue >= 1.00) return 360.00;
            return (percentValue) * 360;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
