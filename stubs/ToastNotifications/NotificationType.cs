// Stands in for ToastNotifications 1.x (NuGet package not served): enum NotificationType.
namespace ToastNotifications
{
    public enum NotificationType
    {
        Information,
        Success,
        Warning,
        Error
    }
}
