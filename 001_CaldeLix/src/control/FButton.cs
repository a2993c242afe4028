using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CaldeLix.control
{
    /// <summary>
    /// A Button that shows an icon-font glyph (FIcon) in front of its content. The glyphs are
    /// private-use code points of the icon font; without that font the glyph text still shows.
    /// </summary>
    public class FButton : Button
    {
        /********************     FIcon     *******************/
        public static readonly DependencyProperty FIconProperty = DependencyProperty.Register("FIcon", typeof(string), typeof(FButton), new PropertyMetadata(""));
        public string FIcon
        {
            get { return (string)GetValue(FIconProperty); }
            set { SetValue(FIconProperty, value); }
        }

        /// <summary>
        /// Default look: a flat blue button, glyph then content. Built once; a Style set in XAML
        /// replaces it, so such a style should be BasedOn="{x:Static control:FButton.DefaultStyle}".
        /// </summary>
        public static readonly Style DefaultStyle = (Style)XamlReader.Parse(
            "<Style TargetType='Button' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
            "<Setter Property='Background' Value='#FF0097FF'/>" +
            "<Setter Property='Foreground' Value='White'/>" +
            "<Setter Property='BorderThickness' Value='0'/>" +
            "<Setter Property='FontSize' Value='16'/>" +
            "<Setter Property='Padding' Value='8,4'/>" +
            "<Setter Property='Template'><Setter.Value>" +
            "<ControlTemplate TargetType='Button'>" +
            "<Border x:Name='border' Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}' CornerRadius='2' Padding='{TemplateBinding Padding}'>" +
            "<StackPanel Orientation='Horizontal' HorizontalAlignment='Center' VerticalAlignment='Center'>" +
            "<TextBlock Text='{Binding FIcon, RelativeSource={RelativeSource TemplatedParent}}' VerticalAlignment='Center'/>" +
            "<ContentPresenter VerticalAlignment='Center' RecognizesAccessKey='True'/>" +
            "</StackPanel></Border>" +
            "<ControlTemplate.Triggers>" +
            "<Trigger Property='IsMouseOver' Value='True'><Setter TargetName='border' Property='Opacity' Value='0.85'/></Trigger>" +
            "<Trigger Property='IsPressed' Value='True'><Setter TargetName='border' Property='Opacity' Value='0.7'/></Trigger>" +
            "<Trigger Property='IsEnabled' Value='False'><Setter TargetName='border' Property='Opacity' Value='0.4'/></Trigger>" +
            "</ControlTemplate.Triggers>" +
            "</ControlTemplate></Setter.Value></Setter></Style>");

        public FButton()
        {
            Style = DefaultStyle;
        }
    }
}
