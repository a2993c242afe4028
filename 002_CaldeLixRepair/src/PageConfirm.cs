using System.Windows;
using System.Windows.Controls;

namespace CaldeLixRepair
{
    /// <summary>
    /// Interaction logic for PageConfirm.xaml
    /// </summary>
    public partial class PageConfirm : Page
    {
        public PageConfirm()
        {
            // Only loads its XAML-defined content; this class adds no behaviour.
            InitializeComponent();
        }
    }
}
