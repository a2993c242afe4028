/*
 * Binds a UnitType value to a group of option buttons. Convert reports whether the value's integer
 * equals the numeric parameter, and ConvertBack turns a checked button back into the UnitType that
 * the parameter names.
 */
using CaldeLix.utils;
using System;
using System.Windows.Data;

namespace CaldeLix.Converters
{
    public class UnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            UnitType typeValue = (UnitType)value;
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
                return (UnitType)int.Parse(parameter.ToString());
        }
    }
}
