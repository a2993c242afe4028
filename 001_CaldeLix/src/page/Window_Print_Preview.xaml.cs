using System.Windows;

namespace CaldeLix.page
{
    /// <summary>
    /// Window_Print_Preview.xaml 的交互逻辑
    /// 进货单打印预览：调用方把 XPS 文档放进 doc，打印由 DocumentViewer 的打印按钮完成。
    /// </summary>
    public partial class Window_Print_Preview : Window
    {
        public Window_Print_Preview()
        {
            InitializeComponent();
        }
    }
}
