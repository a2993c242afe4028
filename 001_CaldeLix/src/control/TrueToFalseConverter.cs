/*
 * Negates a boolean for WPF bindings through one shared instance that is created on first use;
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CaldeLix.control
{
    public sealed class TrueToFalseConverter : IValueConverter
    {
        private static readonly Lazy<TrueToFalseConverter> lazy = new Lazy<TrueToFalseConverter>(() => new TrueToFalseConverter());
        public static TrueToFalseConverter Instance { get { return lazy.Value; } }
        private TrueToFalseConverter() { }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is null or is not a bool.
            var ret = (bool)value;
            return !ret;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
