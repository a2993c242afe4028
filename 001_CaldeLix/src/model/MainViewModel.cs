/*
 * Keeps a toast notification source that shows one message at a time, each for five seconds, and
 * offers four methods that post a message at a given severity. Replacing the source raises a
 * property change so bound views use the new one.
 */
using System;
using System.ComponentModel;

namespace CaldeLix.model
{
    public class MainViewModel : INotifyPropertyChanged  
    {
        private ToastNotifications.NotificationsSource _notificationSource;

        public ToastNotifications.NotificationsSource NotificationSource
        {
            get { return _notificationSource; }
            set
            {
                _notificationSource = value;
                // Without this event a view bound to NotificationSource keeps showing the old
                // source.
                OnPropertyChanged("NotificationSource");
            }
        }
        

        public MainViewModel()
        {

            // Setting the property rather than the field also raises PropertyChanged, but no
            // handler can be attached yet inside the constructor.
            this.NotificationSource = new ToastNotifications.NotificationsSource
            {
                MaximumNotificationCount = 1, //Set notification count at a time
                
                NotificationLifeTime = TimeSpan.FromSeconds(5)
            };
        }

        public void ShowInformation(string message)
        {
            NotificationSource.Show(message, ToastNotifications.NotificationType.Information);
        }

        public void ShowSuccess(string message)
        {
            NotificationSource.Show(message, ToastNotifications.NotificationType.Success);
        }

        public void ShowWarning(string message)
        {
            NotificationSource.Show(message, ToastNotifications.NotificationType.Warning);
        }

        public void ShowError(string message)
        {
            NotificationSource.Show(message, ToastNotifications.NotificationType.Error);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // Copying to a local keeps the delegate from becoming null between the check and the
            // call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
