/*
 * Fills the serial ports, LPT1 to LPT3 and the installed printers, then restores each saved
 * choice. Checking a radio button sets ticketType, and enable_ok is recomputed when the type or
 * either port changes. OK saves the type and each selection that is made, whatever the type, so
 * switching type later keeps the other ports. The radio check comes last, so the type it sets sees
 * the restored ports when enable_ok is first computed.
 */
using System;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CaldeLix.bean.com;
using CaldeLix.modelv;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// SettingTicketWindow.xaml 的交互逻辑
    /// 小票打印机设置：连接方式（系统驱动/串口/并口）和端口，保存后由 TicketPrinterHelper/EscCommand 读取。
    /// </summary>
    public partial class SettingTicketWindow : Window
    {
        private SettingTicketVM vm;

        public SettingTicketWindow()
        {
            InitializeComponent();
            vm = (SettingTicketVM)DataContext;
            Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (string port in SerialPort.GetPortNames())
            {
                vm.model.comList.Add(new ComInfo { name = port, text = port });
            }
            // The parallel port names are fixed to LPT1 through LPT3 rather than detected.
            for (int i = 1; i <= 3; i++)
            {
                vm.model.parList.Add(new ComInfo { name = "LPT" + i, text = "LPT" + i });
            }
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                printerList.Items.Add(printer);
            }

            string comPort = Utils.GetLocalVal(Utils.SET_KEY_TICKET_COM_PORT);
            vm.model.SelectLocation = vm.model.comList.FirstOrDefault(c => c.name == comPort);
            string parPort = Utils.GetLocalVal(Utils.SET_KEY_TICKET_PARALLEL_PORT);
            vm.model.SelectLocationPar = vm.model.parList.FirstOrDefault(c => c.name == parPort);
            string printerName = Utils.GetLocalVal(Utils.SET_KEY_TICKET_PRINTER_NAME);
            // A saved printer is reselected only while it is still installed; otherwise nothing is
            // selected.
            if (!String.IsNullOrEmpty(printerName) && printerList.Items.Contains(printerName))
            {
                printerList.SelectedItem = printerName;
            }
            // Attached after the ports are restored, so restoring them does not run
            // UpdateEnableOk; the radio check below does.
            vm.model.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == "SelectLocation" || args.PropertyName == "SelectLocationPar")
                {
                    UpdateEnableOk();
                }
            };

            // Checking the radio button sets ticketType through TicketTypeChecked.
            switch (TicketPrinterHelper.IsComTicketPrinter())
            {
                // The saved connection type decides which radio button starts checked, and
                // anything other than serial or parallel falls to the driver option.
                case TicketType.Com:
                    rbCom.IsChecked = true;
                    break;
                case TicketType.Par:
                    rbPar.IsChecked = true;
                    break;
                default:
                    rbUsb.IsChecked = true;
                    break;
            }
        }

        private void TicketTypeChecked(object sender, RoutedEventArgs e)
        {
            // Each radio button's Tag must be the exact name of a TicketType member, or Enum.Parse
            // throws.
            vm.model.ticketType = (TicketType)Enum.Parse(typeof(TicketType), (string)((RadioButton)sender).Tag);
            UpdateEnableOk();
        }

        private void PrinterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateEnableOk();
        }

        /// <summary>
        /// The system driver needs no port (no printer picked means the default printer). Serial
        /// and parallel need a port.
        /// </summary>
        private void UpdateEnableOk()
        {
            // The default branch covers the system-driver type.
            switch (vm.model.ticketType)
            {
                case TicketType.Com:
                    vm.model.enable_ok = vm.model.SelectLocation != null;
                    break;
                case TicketType.Par:
                    vm.model.enable_ok = vm.model.SelectLocationPar != null;
                    break;
                default:
                    vm.model.enable_ok = true;
                    break;
            }
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            // The type is stored as its integer value.
            Utils.SetLocalVal(Utils.SET_KEY_TICKET_TYPE, ((int)vm.model.ticketType).ToString());
            if (vm.model.SelectLocation != null)
            {
                Utils.SetLocalVal(Utils.SET_KEY_TICKET_COM_PORT, vm.model.SelectLocation.name);
            }
            if (vm.model.SelectLocationPar != null)
            {
                Utils.SetLocalVal(Utils.SET_KEY_TICKET_PARALLEL_PORT, vm.model.SelectLocationPar.name);
            }
            // With no printer selected, the saved printer name is kept.
            if (printerList.SelectedItem != null)
            {
                Utils.SetLocalVal(Utils.SET_KEY_TICKET_PRINTER_NAME, (string)printerList.SelectedItem);
            }
            DialogResult = true;
        }
    }
}
