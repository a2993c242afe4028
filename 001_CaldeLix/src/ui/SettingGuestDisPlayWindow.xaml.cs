/*
 * Lists the serial ports for the customer display after a "no display" entry, selects the saved
 * one, and on OK stores the chosen port name under SET_KEY_GUEST_DISPLAY_COM_PORT.
 */
using System.IO.Ports;
using System.Linq;
using System.Windows;
using CaldeLix.bean.com;
using CaldeLix.modelv;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// SettingGuestDisPlayWindow.xaml 的交互逻辑
    /// 客显设置：选择客显的串口，保存后由 PoleDisplayer 读取。
    /// </summary>
    public partial class SettingGuestDisPlayWindow : Window
    {
        private SettingGuestDisPlayVM vm;

        public SettingGuestDisPlayWindow()
        {
            InitializeComponent();
            vm = (SettingGuestDisPlayVM)DataContext;
            Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The first entry means no customer display.
            vm.model.comList.Add(new ComInfo { name = "", text = "不使用客显" });
            foreach (string port in SerialPort.GetPortNames())
            {
                vm.model.comList.Add(new ComInfo { name = port, text = port });
            }
            // A missing setting becomes "", which matches the empty-named first entry, so no
            // setting shows as "no display".
            string comPort = Utils.GetLocalVal(Utils.SET_KEY_GUEST_DISPLAY_COM_PORT) ?? "";
            vm.model.SelectLocation = vm.model.comList.FirstOrDefault(c => c.name == comPort);
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            // If the saved port is no longer listed, nothing is selected and OK keeps the old
            // setting. Picking the first entry saves an empty name.
            if (vm.model.SelectLocation != null)
            {
                Utils.SetLocalVal(Utils.SET_KEY_GUEST_DISPLAY_COM_PORT, vm.model.SelectLocation.name);
            }
            DialogResult = true;
        }
    }
}
