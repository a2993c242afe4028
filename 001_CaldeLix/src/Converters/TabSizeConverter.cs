/*
 * Gives each tab of a TabControl an equal share of the control's actual width, minus one unit, for
 * a multi-binding; converting back is not supported.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace CaldeLix.Converters
{
    public class TabSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TabControl tabControl = values[0] as TabControl;
            var size = tabControl.ActualWidth / tabControl.Items.Count;
            // Example: a width of 400 with 4 tabs gives 100, returned as 99; a share of 1 or less
            // returns 0.
            return size <= 1 ? 0 : size - 1;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
