/*
 * Hosts two stock sub-pages inside frame_stock and switches between them with two tab buttons.
 * Each sub-page is created by reflection the first time it is needed, kept in a field, and shown
 * again by setting it as the frame's Content. ClickTab keeps four things in step: the ORDER and
 * HISTORY visibilities on the view model, the button colours, the page shown, and the isActived
 * flag on the page being left. The stock page is shown when the frame first loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using CaldeLix.modelv;
using CaldeLix.bean.db;
using RestSharp;
using CaldeLix.utils;
using CaldeLix.ui;
using System.Windows.Media;
using CaldeLix.control;

namespace CaldeLix.page
{
    /// <summary>
    /// Page_Stock_Main.xaml 的交互逻辑
    /// </summary>
    public partial class Page_Stock_Main : Page
    {

        /// <summary>
        /// Handed to each sub-page when it is created, so a sub-page keeps the value this held at
        /// that moment; later changes are not passed on.
        /// </summary>
        private Window_LikeMain _parentWin;
        public CaldeLix.modelv.PurchaseVM vm;
        /// <summary>
        /// Foreground of the active tab button; normalColor below is the dark grey used for the
        /// inactive one.
        /// </summary>
        private SolidColorBrush selectedColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 151, 255));
        private SolidColorBrush normalColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 51, 51, 51));

        public Window_LikeMain ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// Cached sub-pages, null until first shown; reusing them keeps their state across tab
        /// switches.
        /// </summary>
        private Page_Stock PAGE_STOCK;
        private Page_PurChase_History PAGE_PURCHASE_HISTORY;

        public Page_Stock_Main()
        {
            InitializeComponent();
            // The explicit cast throws InvalidCastException if the DataContext holds any type
            // other than PurchaseVM.
            vm = (CaldeLix.modelv.PurchaseVM)this.DataContext;
           
            ShowsNavigationUI = false;

            // Finds the plain Backspace gesture and removes it only after the loop, because
            // removing inside the foreach would change the collection being enumerated. BrowseBack
            // is a static command, so the removal applies across the whole application.
            KeyGesture goBackKeyGesture = null;
            foreach (var inputGesture in NavigationCommands.BrowseBack.InputGestures)
            {
                KeyGesture keyGesture = inputGesture as KeyGesture;
                if (keyGesture != null && 
                    keyGesture.Key == System.Windows.Input.Key.Back &&
                    keyGesture.Modifiers == System.Windows.Input.ModifierKeys.None) 
                {
                    goBackKeyGesture = keyGesture;
                }
            }
            if (goBackKeyGesture != null)
            {
                NavigationCommands.BrowseBack.InputGestures.Remove(goBackKeyGesture);
            }

            this.Loaded += new RoutedEventHandler(myDg_Loaded);

            // The order tab starts highlighted, to match the stock page that frame_stock_Loaded
            // shows first.
            btn_order.Foreground = selectedColor;

        }

        bool isFirstLoad = true;
   
        void myDg_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void NavigatePageStock()
        {
            string strNamespace;
            System.Type objType;

            strNamespace = "CaldeLix.page.Page_Stock";
            // A name that is not assembly-qualified is looked up only in the calling assembly and
            // mscorlib; if nothing is found the result is null and the method does nothing.
            objType = System.Type.GetType(strNamespace);
            if (objType != null)
            {
                //生成目的页面
                if (PAGE_STOCK == null)
                {
                    // CreateInstance uses the public parameterless constructor. The stock page
                    // also receives this host as its container.
                    object page = objType.Assembly.CreateInstance(strNamespace);
                    PAGE_STOCK = page as Page_Stock;
                    PAGE_STOCK.ParentWindow = ParentWindow;
                    PAGE_STOCK.container = this ;
                }
                //执行跳转
                frame_stock.Content = PAGE_STOCK;
            }
        }

        private void NavigatePagePurChaseHistory()
        {
            string strNamespace;
            System.Type objType;

            strNamespace = "CaldeLix.page.Page_PurChase_History";
            objType = System.Type.GetType(strNamespace);
            if (objType != null)
            {
                //生成目的页面
                if (PAGE_PURCHASE_HISTORY == null)
                {
                    object page = objType.Assembly.CreateInstance(strNamespace);
                    PAGE_PURCHASE_HISTORY = page as Page_PurChase_History;
                    PAGE_PURCHASE_HISTORY.ParentWindow = ParentWindow;
                }
                //执行跳转
                frame_stock.Content = PAGE_PURCHASE_HISTORY;
            }
        }


        private void ClickTab(object sender, RoutedEventArgs e)
        {
            CaldeLix.control.FButton btn = sender as CaldeLix.control.FButton;
            switch (btn.Tag.ToString())
            {
                case "新建进货单":
                    {
                        // Clicking the tab that is already active returns early, so the page is
                        // not navigated again and the colours stay as they are.
                        if (vm.model.ORDER == Visibility.Visible)
                        {
                            return;
                        }
                        vm.model.ORDER = Visibility.Visible;
                        vm.model.HISTORY = Visibility.Collapsed;

                        btn_order.Foreground = selectedColor;
                        btn_history.Foreground = normalColor;

                        NavigatePageStock();

                        // The history page is marked inactive only if it has already been created.
                        if (PAGE_PURCHASE_HISTORY != null)
                        {
                            PAGE_PURCHASE_HISTORY.isActived = false;
                        }

                        break;
                    }

                case "历史进货单":
                    {
                        if (vm.model.HISTORY == Visibility.Visible)
                        {
                            return;
                        }

                        vm.model.ORDER = Visibility.Collapsed;
                        vm.model.HISTORY = Visibility.Visible;

                        btn_order.Foreground = normalColor;
                        btn_history.Foreground = selectedColor;

                        NavigatePagePurChaseHistory();

                        if (PAGE_STOCK != null)
                        {
                            PAGE_STOCK.isActived = false;
                        }

                        break;
                    }
            }
        }

        private void frame_stock_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the frame re-enters the visual tree. The flag limits the
            // first navigation to the first load, so a later reload does not replace whichever tab
            // page is showing.
            if(isFirstLoad)
            {
                NavigatePageStock();
            }
            isFirstLoad = false;
        }

        public bool IsContainerFocused()
        {
            return frame_stock.IsFocused;
        }

        public void ContainerFocus()
        {
            frame_stock.Focus();
        }
    }
}
