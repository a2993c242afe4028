/*
 * Chooses black or white text for a background brush so the text stays readable on any solid
 * color. Brushes that are not a SolidColorBrush, including null, get white. The converter is
 * shared through a lazily created singleton exposed as Instance.
 */
namespace CaldeLix.control
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    public class BackgroundToForegroundConverter : IValueConverter
    {
        private static readonly Lazy<BackgroundToForegroundConverter> lazy = new Lazy<BackgroundToForegroundConverter>(() => new BackgroundToForegroundConverter());

        private BackgroundToForegroundConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = value as SolidColorBrush;
            if (brush != null)
            {
                Color color = this.IdealTextColor(brush.Color);
                SolidColorBrush textBrush = new SolidColorBrush(color);
                // Frozen so the brush can be shared across threads and needs no change tracking.
                textBrush.Freeze();
                return textBrush;
            }
            return Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        private Color IdealTextColor(Color bg)
        {
            // Computes weighted luma. For example, red (255,0,0) gives 76.245, which rounds to 76;
            // the inverse, 179, is at least 0x69 (105), so the text is white. Yellow (255,255,0)
            // gives 226 with an inverse of 29, so the text is black.
            int luma = System.Convert.ToInt32(((bg.R * 0.299) + (bg.G * 0.587)) + (bg.B * 0.114));
            int inverseLuma = 0xff - luma;
            return ((inverseLuma >= 0x69) ? Colors.White : Colors.Black);
        }

        public static BackgroundToForegroundConverter Instance
        {
            get
            {
                return lazy.Value;
            }
        }
    }
}
