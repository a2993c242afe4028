using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using CaldeLix.modelv;
using CaldeLix.utils;

namespace CaldeLix.ui
{
    /// <summary>
    /// PluWeightWindow.xaml 的交互逻辑
    /// Weighs a PLU item. With weight type 0 (scale) and a COM port in the settings
    /// (KEY_WEIGHT_TYPE / KEY_WEIGHT_COM_PORT) the weight comes from the scale; otherwise, or when
    /// the port cannot be opened, it is typed. The caller reads vm.model.weight (kg) and
    /// vm.model.goodsInfo after OK.
    /// </summary>
    public partial class PluWeightWindow : Window
    {
        public SettingPluWeightVM vm;

        private SerialPortProcessor mScale;
        private readonly StringBuilder mFrame = new StringBuilder();
        private double mLastScaleWeight = -1;

        public PluWeightWindow(tbl_GoodsInfo goodsInfo)
        {
            InitializeComponent();
            vm = (SettingPluWeightVM)this.DataContext;
            vm.model.goodsInfo = goodsInfo;
            this.Loaded += PluWeightWindow_Loaded;
            this.Closed += PluWeightWindow_Closed;
        }

        private void PluWeightWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WeightType weightType;
            string port = Utils.GetLocalVal(Utils.SET_KEY_WEIGHT_COM_PORT);
            bool isScale = !Enum.TryParse(Utils.GetLocalVal(Utils.SET_KEY_WEIGHT_TYPE), out weightType) || (int)weightType == 0;
            if (isScale && !string.IsNullOrEmpty(port))
            {
                try
                {
                    mScale = new SerialPortProcessor(port, 9600, Scale_DataReceived);
                    mScale.Open();
                    msg.Text = "请将商品放到电子秤上，重量稳定后确定。";
                }
                catch (Exception)
                {
                    mScale = null;
                    msg.Text = "电子秤(" + port + ")连接失败，请输入重量。";
                }
            }
            else
            {
                msg.Text = "请输入重量。";
            }
            weightInput.Focus();
        }

        private void PluWeightWindow_Closed(object sender, EventArgs e)
        {
            if (mScale != null)
            {
                mScale.Close();
            }
        }

        /// <summary>
        /// The scale sends text frames ending in LF (e.g. "ST,GS,+ 0.535kg"); the first number of
        /// each frame is the weight in kg.
        /// </summary>
        private void Scale_DataReceived(byte[] bytes)
        {
            string data = Encoding.ASCII.GetString(bytes);
            foreach (char c in data)
            {
                if (c != '\n')
                {
                    mFrame.Append(c);
                    continue;
                }
                Match m = Regex.Match(mFrame.ToString(), @"[-+]?\s*\d+(\.\d+)?");
                mFrame.Clear();
                if (m.Success)
                {
                    double w = double.Parse(m.Value.Replace(" ", ""), CultureInfo.InvariantCulture);
                    Dispatcher.BeginInvoke(new Action(() => SetWeight(w, true)));
                }
            }
        }

        private void WeightInputTextChanged(object sender, TextChangedEventArgs e)
        {
            double w;
            if (double.TryParse(weightInput.Text, out w))
            {
                SetWeight(w, false);
            }
        }

        /// <summary>
        /// A typed weight is taken when positive; a scale weight only after two equal positive
        /// readings in a row (stable).
        /// </summary>
        private void SetWeight(double weight, bool fromScale)
        {
            if (fromScale && weightInput.Text.Length > 0)
            {
                return;
            }
            vm.model.weight = weight;
            vm.model.totalPrice = weight * vm.model.goodsInfo.goodsSellPrice;
            vm.model.enable_ok = weight > 0 && (!fromScale || weight == mLastScaleWeight);
            if (fromScale)
            {
                mLastScaleWeight = weight;
            }
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            if (vm.model.enable_ok)
            {
                DialogResult = true;
            }
        }
    }
}
