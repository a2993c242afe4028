// Stands in for ToastNotifications 1.x (NuGet package not served): NotificationsSource, the list of
// toasts a view binds to. Show adds a message, keeps at most MaximumNotificationCount and removes
// each message again after NotificationLifeTime.
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace ToastNotifications
{
    public class NotificationMessage
    {
        public string Message { get; set; }
        public NotificationType Type { get; set; }
    }

    public class NotificationsSource
    {
        public ObservableCollection<NotificationMessage> NotificationMessages { get; } = new ObservableCollection<NotificationMessage>();

        public int MaximumNotificationCount { get; set; } = 5;

        public TimeSpan NotificationLifeTime { get; set; } = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Must be called on the thread of a Dispatcher (the UI thread).
        /// </summary>
        public void Show(string message, NotificationType type)
        {
            NotificationMessage item = new NotificationMessage { Message = message, Type = type };
            NotificationMessages.Add(item);
            while (NotificationMessages.Count > MaximumNotificationCount)
            {
                NotificationMessages.RemoveAt(0);
            }
            DispatcherTimer timer = new DispatcherTimer { Interval = NotificationLifeTime };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                NotificationMessages.Remove(item);
            };
            timer.Start();
        }
    }
}
