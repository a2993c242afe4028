using System.Windows.Controls;

namespace CaldeLix.control
{
    /// <summary>
    /// Interaction logic for LoadingAnimation.xaml
    /// </summary>
    public partial class LoadingAnimation : UserControl
    {
        public LoadingAnimation()
        {
            // Named elements DesignerHead and trans stay null until this call.
            InitializeComponent();
        }
    }
}
