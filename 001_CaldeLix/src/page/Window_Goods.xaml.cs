using System.Windows;
using System.Windows.Input;

namespace CaldeLix.page
{
    /// <summary>
    /// Window_Goods.xaml 的交互逻辑
    /// 全部商品：在窗口里显示与【商品】tab 相同的 Page_Goods。Owner 必须是 Window_LikeMain。
    /// </summary>
    public partial class Window_Goods : Window
    {
        private Page_Goods mPage;

        public Window_Goods()
        {
            InitializeComponent();
            Loaded += Window_Goods_Loaded;
        }

        private void Window_Goods_Loaded(object sender, RoutedEventArgs e)
        {
            mPage = new Page_Goods();
            mPage.ParentWindow = (Window_LikeMain)Owner;
            frame_page_goods.Content = mPage;
        }

        /// <summary>
        /// The main window's hook does not see this window's keys: Esc closes the window, the
        /// function keys and Enter go to the page.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
                return;
            }
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (mPage != null && mPage.DoKey(KeyInterop.VirtualKeyFromKey(key)))
            {
                e.Handled = true;
            }
        }
    }
}
