using System.Windows;

namespace CaldeLixRepair
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
        /// <summary>
        /// The constructor adds nothing; all setup happens outside this class.
        /// </summary>
        public App()
        {
     
        }
	}
}
