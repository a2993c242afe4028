/*
 * Shows the scale settings: the weight type, a serial port and an IP address. enable_ok is
 * recomputed whenever the type or the port changes, and OK writes all three to local settings.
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
    /// SettingPluWeightWindow.xaml 的交互逻辑
    /// 电子秤设置：串口计重秤的串口，或条码秤（大华）的IP，保存后由称重和PLU上传读取。
    /// </summary>
    public partial class SettingPluWeightWindow : Window
    {
        private SettingPluWeightVM vm;

        public SettingPluWeightWindow()
        {
            InitializeComponent();
            vm = (SettingPluWeightVM)DataContext;
            Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (string port in SerialPort.GetPortNames())
            {
                vm.model.comList.Add(new ComInfo { name = port, text = port });
            }
            string comPort = Utils.GetLocalVal(Utils.SET_KEY_WEIGHT_COM_PORT);
            vm.model.SelectLocation = vm.model.comList.FirstOrDefault(c => c.name == comPort);
            ipAddress.Text = Utils.GetLocalVal(Utils.KEY_WEIGHT_IP_ADDRESS);

            // The handler is attached before weightType is restored below, so that assignment can
            // refresh enable_ok if the model raises PropertyChanged for it.
            vm.model.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == "weightType" || args.PropertyName == "SelectLocation")
                {
                    UpdateEnableOk();
                }
            };
            int weightType;
            // A missing or non-numeric setting leaves 0, so it becomes the type with value 0.
            int.TryParse(Utils.GetLocalVal(Utils.SET_KEY_WEIGHT_TYPE), out weightType);
            vm.model.weightType = (WeightType)weightType;
        }

        /// <summary>
        /// The weighing scale needs a serial port. The barcode scale finds itself on the network
        /// when no IP is given.
        /// </summary>
        private void UpdateEnableOk()
        {
            // The barcode type needs no port; any other type needs a port selected.
            vm.model.enable_ok = vm.model.weightType == WeightType.Barcode || vm.model.SelectLocation != null;
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            Utils.SetLocalVal(Utils.SET_KEY_WEIGHT_TYPE, ((int)vm.model.weightType).ToString());
            // With no port selected, the previously saved port is kept.
            if (vm.model.SelectLocation != null)
            {
                Utils.SetLocalVal(Utils.SET_KEY_WEIGHT_COM_PORT, vm.model.SelectLocation.name);
            }
            // The IP is saved trimmed even when empty.
            Utils.SetLocalVal(Utils.KEY_WEIGHT_IP_ADDRESS, ipAddress.Text.Trim());
            DialogResult = true;
        }
    }
}
