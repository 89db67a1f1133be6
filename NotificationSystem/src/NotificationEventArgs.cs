using System;
using Fendavel.MSystemHlp.Container;

namespace NotificationSystem
{
    /// <summary>
    /// Event argument class of the notification changed event.
    /// </summary>
    public class NotificationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Contains the notification which has changed
        /// </summary>
        public readonly Notification Notif;

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="notif">notification which changed</param>
        public NotificationChangedEventArgs(Notification notif)
        {
            // The readonly field means the event carries a fixed reference to the changed
            // notification.
            Notif = notif;
        }
    }

    /// <summary>
    /// Event argument class of the notification changed event.
    /// </summary>
    public class NetworkNotificationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Contains a list of the network notifications
        /// </summary>
        public readonly GroupedList<NetworkNotificationType, NetworkNotification> NotifList;

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="notifList">List of network notifications</param>
        public NetworkNotificationChangedEventArgs(GroupedList<NetworkNotificationType, NetworkNotification> notifList)
        {
            // The whole grouped list is passed on, not only the entries that changed.
            NotifList = notifList;
        }
    }
}
