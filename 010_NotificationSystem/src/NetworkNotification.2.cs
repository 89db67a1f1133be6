using Fendavel.MSystemHlp.Container;

namespace NotificationSystem
{
    /// <summary>
    /// Group key for network status notifications. Device is 0, Share 1, Printer 2.
    /// </summary>
    public enum NetworkNotificationType : uint
    {
        Device = 0,
        Share,
        Printer,
    };

    public delegate void NetworkNotificationChangedEventHandler(object sender, NetworkNotificationChangedEventArgs args);

}
