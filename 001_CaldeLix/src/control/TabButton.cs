/*
 * A WPF RadioButton subclass that keeps its checked and grouping behaviour and adds dependency
 * properties for its default template to bind: state brushes, an icon with size and margin, a
 * second text line, corner radius, text decorations and an animation switch. Apart from
 * FSecondLine, whose setter also reveals the second line, the class only stores these values. The
 * static constructor points WPF at a style keyed by TabButton, which is where the values are
 * actually drawn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CaldeLix.control
{
    public class TabButton : RadioButton
    {
        /// <summary>
        /// The second line stays Collapsed until something makes it Visible, normally the
        /// FSecondLine setter below.
        /// </summary>
        public static readonly DependencyProperty SLVisibilityProperty = DependencyProperty.Register("SLVisibility", typeof(Visibility), typeof(TabButton), new PropertyMetadata(Visibility.Collapsed));
        public Visibility SLVisibility
        {
            get { return (Visibility)GetValue(SLVisibilityProperty); }
            set { SetValue(SLVisibilityProperty, value); }
        }

        /********************     FSecondLine     *******************/
        public static readonly DependencyProperty FSecondLineProperty = DependencyProperty.Register("FSecondLine", typeof(string), typeof(TabButton), new PropertyMetadata(""));
        public string FSecondLine
        {
            get { return (string)GetValue(FSecondLineProperty); }
            // Assigning through this property also makes the second line Visible, even when the
            // value is an empty string, and nothing switches it back to Collapsed. XAML
            // attributes, bindings and direct SetValue calls write FSecondLineProperty without
            // running this setter, so set SLVisibility as well in those cases.
            set
            {
                SetValue(FSecondLineProperty, value);
                SetValue(SLVisibilityProperty, Visibility.Visible); 
            }
        }

        /********************     FIconForeground     *******************/
        public static readonly DependencyProperty FIconForegroundProperty = DependencyProperty.Register("FIconForeground", typeof(Brush), typeof(TabButton), new PropertyMetadata(Brushes.DarkBlue));
        public Brush FIconForeground
        {
            get { return (Brush)GetValue(FIconForegroundProperty); }
            set { SetValue(FIconForegroundProperty, value); }
        }


        /********************     CheckedBackground     *******************/
        public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.Register("CheckedBackground", typeof(Brush), typeof(TabButton), new PropertyMetadata(Brushes.DarkBlue));
        public Brush CheckedBackground
        {
            get { return (Brush)GetValue(CheckedBackgroundProperty); }
            set { SetValue(CheckedBackgroundProperty, value); }
        }

        /********************     CheckedForeground     *******************/
        public static readonly DependencyProperty CheckedForegroundProperty = DependencyProperty.Register("CheckedForeground", typeof(Brush), typeof(TabButton), new PropertyMetadata(Brushes.White));
        public Brush CheckedForeground
        {
            get { return (Brush)GetValue(CheckedForegroundProperty); }
            set { SetValue(CheckedForegroundProperty, value); }
        }

        /********************     PressedBackground     *******************/
        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(TabButton), new PropertyMetadata(Brushes.DarkBlue));
        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }

        /********************     PressedForeground     *******************/
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(TabButton), new PropertyMetadata(Brushes.White));
        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }


        /********************     MouseOverBackground     *******************/
        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(TabButton), new PropertyMetadata(Brushes.RoyalBlue));
        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }

        /********************     MouseOverForeground     *******************/
        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(TabButton), new PropertyMetadata(Brushes.White));
        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }


        /********************     FIcon     *******************/
        public static readonly DependencyProperty FIconProperty = DependencyProperty.Register("FIcon", typeof(string), typeof(TabButton), new PropertyMetadata((object)"\xE62B")); 
        public string FIcon
        {
            get { return (string)GetValue(FIconProperty); }
            set { SetValue(FIconProperty, value); }
        }

        /********************     FIconSize     *******************/
        public static readonly DependencyProperty FIconSizeProperty = DependencyProperty.Register("FIconSize", typeof(int), typeof(TabButton), new PropertyMetadata(20));
        public int FIconSize
        {
            get { return (int)GetValue(FIconSizeProperty); }
            set { SetValue(FIconSizeProperty, value); }
        }

        /********************     FIconMargin     *******************/
        public static readonly DependencyProperty FIconMarginProperty = DependencyProperty.Register("FIconMargin", typeof(Thickness), typeof(TabButton), new PropertyMetadata(new Thickness(0, 1, 3, 1)));
        public Thickness FIconMargin
        {
            get { return (Thickness)GetValue(FIconMarginProperty); }
            set { SetValue(FIconMarginProperty, value); }
        }


        /********************     AllowsAnimation     *******************/
        public static readonly DependencyProperty AllowsAnimationProperty = DependencyProperty.Register("AllowsAnimation", typeof(bool), typeof(TabButton), new PropertyMetadata(true));
        public bool AllowsAnimation
        {
            get { return (bool)GetValue(AllowsAnimationProperty); }
            set { SetValue(AllowsAnimationProperty, value); }
        }


        /********************     CornerRadius     *******************/
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(TabButton), new PropertyMetadata(new CornerRadius(2)));
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

          /********************     ContentDecorations     *******************/
        public static readonly DependencyProperty ContentDecorationsProperty = DependencyProperty.Register("ContentDecorations", typeof(TextDecorationCollection), typeof(TabButton), new PropertyMetadata(null)); 
        public TextDecorationCollection ContentDecorations
        {
            get { return (TextDecorationCollection)GetValue(ContentDecorationsProperty); }
            set { SetValue(ContentDecorationsProperty, value); }
        }
   

        static TabButton()
        {
            // Without this override WPF would keep applying RadioButton's own style, so none of
            // the added properties would affect rendering. The style keyed by typeof(TabButton)
            // must be findable by WPF's theme-style lookup.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabButton), new FrameworkPropertyMetadata(typeof(TabButton)));
        }
    }
}
