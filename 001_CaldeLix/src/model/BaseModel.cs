/*
 * Holds bindable state for a toast message (icon glyph, icon brush, text, visibility) and notifies
 * bound views of each change through INotifyPropertyChanged. ShowMessage is the single entry point
 * that fills all four values at once, and each property setter raises its own change event so any
 * bound element refreshes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace CaldeLix.model
{
    public class BaseModel: INotifyPropertyChanged
    {

        private int _block_margin = 10;
        /// <summary>
        /// The setter raises a change event even when the value is unchanged.
        /// </summary>
        public int BLOCK_MARGIN
        {
            get { return _block_margin; }
            set { _block_margin = value; RaisePropertyChanged("BLOCK_MARGIN"); }
        }

        private char _ficon = '\uE630';

        /// <summary>
        /// A level outside 0 to 2 matches no case, so the previous icon and brush stay while the
        /// text is replaced and the toast is still shown.
        /// </summary>
        public static void ShowMessage(BaseModel model, String msg, int level)
        {
            
            /*
             * level 0 = information
             * level 1 = success
             * level 2 = error
             */
            switch (level)
            {
                case 0:
                    model.ficon = '\uE630';
                    model.ficoncolor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0097FF"));
                    break;
                case 1:
                    model.ficoncolor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0097FF"));
                    model.ficon = '\uE642';
                    break;
                case 2:
                    model.ficoncolor = Brushes.Red;
                    model.ficon = '\uE635';
                    break;
            }

            model.msg = msg;
            // The toast is never collapsed again here, so hiding it falls to other code.
            model.toast_visibility = Visibility.Visible;
            
        }

        private Brush _ficoncolor = Brushes.Green;
        private String _msg = "";
        private Visibility _toast_visibility = Visibility.Collapsed;
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising when nothing has subscribed; the name passed must match the
        /// property name exactly for bindings to refresh.
        /// </summary>
        public void RaisePropertyChanged(String propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public char ficon
        {

            get { return _ficon; }
            set { _ficon = value; RaisePropertyChanged("ficon"); }

        }

        public Brush ficoncolor
        {

            get { return _ficoncolor; }
            set { _ficoncolor = value; RaisePropertyChanged("ficoncolor"); }

        }
        public String msg
        {

            get { return _msg; }
            set { _msg = value; RaisePropertyChanged("msg"); }

        }

        public Visibility toast_visibility
        {

            get { return _toast_visibility; }
            set { _toast_visibility = value; RaisePropertyChanged("toast_visibility"); }

        }

    }
}
