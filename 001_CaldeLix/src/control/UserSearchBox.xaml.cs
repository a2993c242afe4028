/*
 * Wraps the keyword TextBox in a search box that shows the watermardk hint only while the text is
 * empty, and shows or hides ClearBtn according to the text and the focus. Hosts plug in two ways:
 * by assigning the public delegate fields, which are checked for null and called after a text
 * change or a clear, and by adding PreviewKeyDown handlers through SetPreviewKeyDownHandler. Next
 * to the visible text, the sb buffer is fed by Append, AppendAll, Clear and Back. DoPreviewClear
 * empties that buffer once more than 300 ms have passed since lastDateTime. ClearBtn mouse events
 * flip the isPlaying flag of the ViewModel held as DataContext.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.model;
using CaldeLix.bean.db;

namespace CaldeLix.control
{
    /// <summary>
    /// UserSearchBox.xaml 的交互逻辑
    /// </summary>
    public partial class UserSearchBox : UserControl
    {
        /// <summary>
        /// The five dependency properties below are registered on UserSearchBox with the defaults
        /// 14, false, 128, the hint text and Visible. This code-behind does not read any of them
        /// itself.
        /// </summary>
        public static readonly DependencyProperty MyFontSizeProperty =
            DependencyProperty.Register(
                "MyFontSize",
                typeof(int),
                typeof(UserSearchBox),
                new PropertyMetadata(14));

        public int MyFontSize
        {
            get { return (int)GetValue(MyFontSizeProperty); }
            set { SetValue(MyFontSizeProperty, value); }
        }

        public static readonly DependencyProperty MyTabStopProperty =
            DependencyProperty.Register(
                "MyTabStop",
                typeof(bool),
                typeof(UserSearchBox),
                new PropertyMetadata(false));

        public bool MyTabStop
        {
            get { return (bool)GetValue(MyTabStopProperty); }
            set { SetValue(MyTabStopProperty, value); }
        }

        public static readonly DependencyProperty MyMaxLengthProperty =
            DependencyProperty.Register(
                "MyMaxLength",
                typeof(int),
                typeof(UserSearchBox),
                new PropertyMetadata(128));

        public int MyMaxLength
        {
            get { return (int)GetValue(MyMaxLengthProperty); }
            set { SetValue(MyMaxLengthProperty, value); }
        }

        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText",
                typeof(string),
                typeof(UserSearchBox),
                new PropertyMetadata("请输入"));

        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }


        public static readonly DependencyProperty SearchIconVisibilityProperty =
          DependencyProperty.Register("SearchIconVisibility",
          typeof(Visibility),
          typeof(UserSearchBox),
          new PropertyMetadata(Visibility.Visible));

        public Visibility SearchIconVisibility
        {
            get { return (Visibility)GetValue(SearchIconVisibilityProperty); }
            set { SetValue(SearchIconVisibilityProperty, value); }
        }

        // 声明一个KeyHook键盘钩子的回调方法
        public delegate void KeyHookEnterProc(string keyword, bool isNormalEnter);
        /// <summary>
        /// These are plain delegate fields, not events, so each one holds whatever the host
        /// assigned last, and a later assignment replaces the earlier one. A null field is skipped
        /// where it is called.
        /// </summary>
        public KeyHookEnterProc keywordEnterHandler;


        public delegate void KeyHookClearProc();
        public KeyHookClearProc keywordClearHandler;

        public delegate void TextChangedProc(object sender, TextChangedEventArgs e);
        public TextChangedProc textChangedHandler;

        /// <summary>
        /// The fresh ViewModel must be set as DataContext before any ClearBtn handler runs, because
        /// every one of them casts DataContext to ViewModel. lastDateTime starts at construction
        /// time, and ClearBtn stays collapsed until text appears.
        /// </summary>
        public UserSearchBox()
        {
            InitializeComponent();
            this.DataContext = new ViewModel();
            ((ViewModel)this.DataContext).isPlaying = false;

            keyword.TextChanged += new TextChangedEventHandler(keyword_TextChanged);
            keyword.GotFocus += new RoutedEventHandler(keyword_GotFocus);
            keyword.LostFocus += new RoutedEventHandler(keyword_LostFocus);
            lastDateTime = DateTime.Now;


            ClearBtn.Visibility =  System.Windows.Visibility.Collapsed;
        }

        public void PublicFocus()
        {
            keyword.Focus();
        }



        /// <summary>
        /// Adds to keyword.PreviewKeyDown on every call, so passing the same handler twice makes it
        /// run twice per key.
        /// </summary>
        public void SetPreviewKeyDownHandler(KeyEventHandler keywordPreviewHandler)
        {
            keyword.PreviewKeyDown += keywordPreviewHandler;
        }

        /// <summary>
        /// Selects the whole text and sets IsSelectAll, so the next DoPreviewClear empties the text
        /// once.
        /// </summary>
        public void Select()
        {
            keyword.Focus();
            keyword.SelectAll();
            IsSelectAll = true;
        }

        public void SetText(String text)
        {
            keyword.Text = text;
        }


        public String GetText()
        {
            return keyword.Text;
        }

        /// <summary>
        /// Mouse enter and button up set isPlaying to true; leave and button down set it to false.
        /// Pressing over the button therefore turns the flag off until the button is released.
        /// </summary>
        public void ClearBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((ViewModel)this.DataContext).isPlaying = true;
        }

        public void ClearBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((ViewModel)this.DataContext).isPlaying = false;
        }

        public void ClearBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ((ViewModel)this.DataContext).isPlaying = true;
              
        }

        public void ClearBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ((ViewModel)this.DataContext).isPlaying = false;
               
        }

        /// <summary>
        /// Shows the hint only when the text is empty. The same test runs on gaining focus, so
        /// focus by itself never hides the hint.
        /// </summary>
        public void keyword_LostFocus(object sender, RoutedEventArgs e)
        {
            
            if (keyword.Text.Length > 0)
            {
                watermardk.Visibility = Visibility.Collapsed;
                   
            }
            else
            {
                   watermardk.Visibility = Visibility.Visible;
            }

        }

        public void keyword_GotFocus(object sender, RoutedEventArgs e)
        {
            
             if (keyword.Text.Length > 0)
            {
                watermardk.Visibility = Visibility.Collapsed;

            }
            else
            {
                watermardk.Visibility = Visibility.Visible;
            }
        }

        public void keyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any non-empty text shows ClearBtn and hides the hint.
            if (((TextBox)sender).Text.Length > 0)
            {
                if (ClearBtn.Visibility != System.Windows.Visibility.Visible)
                {
                    ClearBtn.Visibility = Visibility.Visible;
                }

                watermardk.Visibility = Visibility.Collapsed;
                 
            }
            else
            {
                watermardk.Visibility = Visibility.Visible;
                // With empty text, ClearBtn hides only while keyword has focus. If the text is
                // emptied from code while focus is elsewhere, the button stays visible.
                if (keyword.IsFocused == true)
                {
                    ClearBtn.Visibility = Visibility.Collapsed;
                    
                }
                else {
                    ClearBtn.Visibility = Visibility.Visible;
                
                }

            }

            // The host callback runs after the visibility updates and gets the original sender and
            // args.
            if (textChangedHandler != null)
            {
                textChangedHandler(sender, e);
            }
        }


        private void label_bg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Setting Text to empty raises keyword_TextChanged before Focus is called, so ClearBtn's
        /// visibility depends on where focus was at that moment. After that, sb is emptied and the
        /// host's clear callback runs last.
        /// </summary>
        private void Click_Clear(object sender, RoutedEventArgs e)
        {
            keyword.Text = "";
            keyword.Focus();
            sb.Clear();
            if (keywordClearHandler != null)
            {
                keywordClearHandler();
            }
        }

        public bool IsFocused()
        {
            return keyword.IsFocused;
        }

        /// <summary>
        /// True while no more than 300 ms have passed since lastDateTime. For example, a
        /// lastDateTime set 250 ms ago gives 250 ≤ 300, so the result is true.
        /// </summary>
        private bool isScanning()
        {
            return (DateTime.Now.Subtract(lastDateTime).TotalMilliseconds <= 300);
        }

        /// <summary>
        /// Within this class only the constructor sets this field, so isScanning is true only
        /// during the first 300 ms after construction unless something else updates it.
        /// </summary>
        protected DateTime lastDateTime;

        StringBuilder sb = new StringBuilder();

        bool IsSelectAll = false;

        /// <summary>
        /// Drops the buffered sb content when input is not arriving within the 300 ms window. After
        /// Select, it also empties the text once and resets IsSelectAll.
        /// </summary>
        private void DoPreviewClear()
        {
            if (!isScanning())
            {
                sb.Clear();
            }

            if (IsSelectAll)
            {
                IsSelectAll = false;
                keyword.Text = "";
                
            }

        }

        /// <summary>
        /// When keyword has focus, the text is left alone and only sb grows. Otherwise code is
        /// added to the end of the text and the caret is moved after it.
        /// </summary>
        public void Append(string code)
        {
           
            if (!keyword.IsFocused)
            {
                keyword.Text = keyword.Text + code;
                keyword.SelectionStart = keyword.Text.Length;
            }

            sb.Append(code);

        }

        /// <summary>
        /// Unlike Append, this writes to the text whether or not keyword has focus.
        /// </summary>
        public void AppendAll(string code)
        {

            keyword.Text = keyword.Text + code;
            keyword.SelectionStart = keyword.Text.Length;
            sb.Append(code);
         
        }

        /// <summary>
        /// Replaces the text with str, makes sb hold exactly str, and puts the caret at the end.
        /// </summary>
        public void Clear(string str)
        {
            keyword.Text = str;
            sb.Clear();
            keyword.SelectionStart = keyword.Text.Length;
            sb.Append(str);
        }


        /// <summary>
        /// Empties only the buffer; the visible text stays.
        /// </summary>
        public void Clear()
        {
            sb.Clear();
        }

        /// <summary>
        /// Drops the last character of the text, and sb is reset to the text as it was before the
        /// removal. For example, "123" leaves the text "12" and sb "123". Empty text changes
        /// nothing.
        /// </summary>
        public void Back()
        {
            string srcStr = keyword.Text;

            if (srcStr.Length > 0)
            {
                keyword.Text = srcStr.Substring(0, srcStr.Length - 1);
                keyword.SelectionStart = keyword.Text.Length;
                sb.Clear();
                sb.Append(srcStr);
            }
        }

}
}
