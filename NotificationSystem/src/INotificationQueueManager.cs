/*
 * Defines the contract for a notification hub. Queued notifications are kept in priority order and
 * report their top item through TopmostNotificationChanged. Network notifications are grouped by
 * type outside that queue and report changes through NetworkNotificationChanged. The push
 * generator that feeds the queue is controlled through this same interface.
 */
using System.Collections.Generic;
using Fendavel.MSystemHlp.Container;

namespace NotificationSystem
{
    public interface INotificationQueueManager
    {
        /// <summary>
        /// bStartPaused is passed straight to the generator; SignalINetAvailabilityChange(true)
        /// later resumes it.
        /// </summary>
        void StartPushNotificationGenerator(IPushinfoDataCallback cbPushinfoData, bool bStartPaused);
        void StopPushNotificationGenerator();

        void SignalINetAvailabilityChange(bool bOnline);

        /// <summary>
        /// Lock and Unlock must be paired on the same thread; holding them lets a caller run
        /// PeekNotification and DequeueNotification as one step.
        /// </summary>
        void Lock();
        void Unlock();
        event NotificationChangedEventHandler TopmostNotificationChanged;
        Notification PeekNotification();	//Non-blocking
        Notification DequeueNotification();	//Non-blocking
        void EnqueueNotification(Notification notif);
        void NotificationClicked(Notification notif);
        void NotificationClosed(Notification notif);
        void NotificationPulledBack(Notification notif);
        void PullBackAllPushNotifications();

        void StartPushNotificationUpdate(string newPushNotifVersion, string newIconsVersion);

        //-------------------------------------------------------------
        //Network Notification (not queued): display status icon; one message at a time, but,one symbol could be multiple/different types of notification/messages)
        event NetworkNotificationChangedEventHandler NetworkNotificationChanged;
        /// <summary>
        /// Returns what Clone gives for the internal list, not the live list.
        /// </summary>
        GroupedList<NetworkNotificationType, NetworkNotification> GetAllNetworkNotifications();
        void AddNetworkNotification(NetworkNotification notif);
        List<NetworkNotification> RemoveNetworkNotifications(NetworkNotificationType notifType);
        void RemoveAllNetworkNotifications();
        //-------------------------------------------------------------
    }
}
