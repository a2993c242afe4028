/*
 * Binds a WeightType value to a group of option buttons. Convert is true when the value's integer
 * equals the numeric parameter, and ConvertBack turns a checked button into the WeightType that
 * the parameter names.
 */
using CaldeLix.utils;
using System;
using System.Windows.Data;

namespace CaldeLix.Converters
{
    public class WeightToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            WeightType typeValue = (WeightType)value;
            return ((int)typeValue == int.Parse(parameter.ToString()));

        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            //source: [true, false]
            bool boolValue = (bool)value;
            // An unchecked button returns null, so the value comes only from the button being
            // checked.
            if (!boolValue)
                return null;
            else
                return (WeightType)int.Parse(parameter.ToString());
        }
    }
}
