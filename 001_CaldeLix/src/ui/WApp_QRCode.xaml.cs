/*
 * A modal dialog whose only logic is closing. Focus moves to main_grid on load so key presses
 * reach MainKeyDown, and Enter, Escape or the close button end it with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.dao;
using CaldeLix.utils;
using System.Windows.Media.Animation;

namespace CaldeLix.ui
{
    /// <summary>
    /// WApp_QRcode.xaml 的交互逻辑
    /// </summary>
    public partial class WApp_QRcode : Window
    {
        public WApp_QRcode()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(WinLoaded);
        }

        #region WINDOW

        public void WinLoaded(Object sender, RoutedEventArgs e)
        {
            main_grid.Focus();
        }

        #endregion

        #region CONTROL

        private void MainKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                case Key.Return:
                    // Unlike the upload window, closing is always reported as true, whatever key
                    // is used.
                    DialogResult = true;
                    break;
            }
        }

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion
    }
}
