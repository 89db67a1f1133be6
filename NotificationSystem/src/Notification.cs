using System;
using System.Collections.Generic;
using Fendavel.MSystemHlp;

namespace NotificationSystem
{
    /// <summary>
    /// base class to all types of notifications, extends NotificationPrioBase
    /// </summary>
    public abstract class Notification : NotificationPrioBase
    {
        //---------Public---------//
        /// <summary>
        /// Constructor of the class, sets the MessageType property
        /// </summary>
        /// <param name="messageType">The MessageType to which this notification belongs</param>
        public Notification(NotificationType messageType): base()
        {
            // The type is fixed at construction and has a private setter, so a notification can
            // never change its kind later.
            MessageType = messageType;
        }

        /// <summary>
        /// MessageType of the notification.
        /// </summary>
        public NotificationType MessageType { get; private set; }

        /// <summary>
        /// Optional, icon shown next to the InfoString. Can not be specified,
        /// if InfoString is null and vice versa if the attribute InfoString is null,
        /// the InfoImage element of the notification is ignored.
        /// It is also ignored if the NotificationDesigne provides no such icon.
        /// </summary>
        public NotificationIconType? InfoImage { get; set; }
		/// <summary>
		/// Optional, icon shown next to the CommandString. Can not be specified,
        /// if CommandString is null and vice versa if the attribute CommandString is null,
        /// the CommandImage element of the notification is ignored.
        /// It is also ignored if the NotificationDesigne provides no such icon.
        /// </summary>
        public NotificationIconType? CommandImage { get; set; }
		/// <summary>
		/// Optional, header Text of the notification, if not set, the defaultstring provided
		/// by the NotificationDesigne is shown.
        /// </summary>
        public string HeaderString { get; set; }
		/// <summary>
		/// Optional, information text to be shown, if the InfoString attribute is null
        /// the InfoImage element of the notification design is ignored, but not when
        /// CommandString is not null
        /// </summary>
        public string InfoString { get; set; }
		/// <summary>
		/// Optional, text of the command link, if the InfoString attribute is null
        /// the CommandImage element of the notification design is ignored, but not when
        /// InfoString is not null
        /// </summary>
        public string CommandString { get; set; }
    }

    /// <summary>
    /// Notification for "Online available" notification.
    /// Queue prority: -2
    /// </summary>
    public class OnlineNotification : Notification
    {
        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public OnlineNotification() : base(NotificationType.OnlineNotification)
        {
            // At -2 this ranks ahead of every -1 notification and every push notification with a
            // non-negative database priority.
            QueuePrio = (long)PriorityQueueValues.OnlineSystemNotif;
        }
    }

    /// <summary>
    /// Notification for "Found automatic hotspot login data"
    /// Queue priority: -1
    /// </summary>
    public class HotSpotWithCredentialsNotification : Notification
    {
        /// <summary>
        /// User visible string for label next to the "do not show this message again" checkbox
        /// </summary>
        public string CheckBoxDoNotShowAgainText { get; set; }


        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public HotSpotWithCredentialsNotification() : base(NotificationType.HotSpotWithCredentialsNotification)
        {
            // The delete threshold is always one below the queue priority, here -2, which keeps
            // the documented order DeletePrioThreshold < QueuePrio.
            QueuePrio = (long)PriorityQueueValues.OtherSystemNotif;
            // The same prio minus one rule is repeated in every -1 class below, so changing
            // QueuePrio here moves the threshold along with it.
            DeletePrioThreshold = QueuePrio - 1;
        }
    }

    /// <summary>
    /// Notification for hotspots without login data
    /// Queue priority: -1
    /// </summary>
    public class HotSpotWithoutCredentialsNotification : Notification
    {
        /// <summary>
        /// User visible string for label next to the "do not show this message again" checkbox
        /// </summary>
        public string CheckBoxDoNotShowAgainText { get; set; }


        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public HotSpotWithoutCredentialsNotification() : base(NotificationType.HotSpotWithoutCredentialsNotification)
        {
            // Same ranking as the hotspot-with-credentials notice, so queue order between the two
            // is not decided by priority.
            QueuePrio = (long)PriorityQueueValues.OtherSystemNotif;
            DeletePrioThreshold = QueuePrio - 1;
        }
    }

    /// <summary>
    /// Notification class for SELROLIA services notification
    /// Queue prioroty: -1
    /// </summary>
    public class SELROLIAServicesNotification : Notification
    {
        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public SELROLIAServicesNotification() : base(NotificationType.SELROLIAServicesNotification)
        {
            // Priority -1 with a delete threshold of -2, the same pattern as the other service
            // notices.
            QueuePrio = (long)PriorityQueueValues.OtherSystemNotif;
            DeletePrioThreshold = QueuePrio - 1;
        }
    }
    /// <summary>
    /// Notification class for SELROLIA service authentication failed notification (used e.g. for automatic or manual hotspot authentication and SELROLIA CN login)
    /// Queue prioroty: -1
    /// </summary>
    public class SELROLIAServiceAuthenticationFailedNotification : Notification
    {
        /// <summary>
        /// mode of wiz connection start after noification response, for defined values see also NetzCockpitUIAdapter.ConnectionToStart
        /// </summary>
        public int WizConnectionStartMode { get; set; }
        
        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public SELROLIAServiceAuthenticationFailedNotification()
            : base(NotificationType.SELROLIAServiceAuthenticationFailedNotification)
        {
            // Priority -1 with a delete threshold of -2, the same pattern as the other service
            // notices.
            QueuePrio = (long)PriorityQueueValues.OtherSystemNotif;
            DeletePrioThreshold = QueuePrio - 1;
        }
    }

    /// <summary>
    /// Notification class for NM update notification
    /// Queue prioroty: -1
    /// </summary>
    public class NMUpdateNotification : Notification
    {
        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public NMUpdateNotification()
            : base(NotificationType.NMUpdateNotification)
        {
            // Priority -1 with a delete threshold of -2, the same pattern as the other service
            // notices.
            QueuePrio = (long)PriorityQueueValues.OtherSystemNotif;
            DeletePrioThreshold = QueuePrio - 1;
        }
    }

    /// <summary>
    /// Notification class for HotSpot Session Alive Error
    /// Queue prioroty: -1
    /// </summary>
    public class HotSpotSessionAliveErrNotification : Notification
    {
        /// <summary>
        /// clarification / hint text that is shown as notification detail text
        /// </summary>
        public string HintString { get; set; }
        /// <summary>
        /// hint image that descirbes OS and icon type information
        /// </summary>
        public NotificationIconType? HintImage { get; set; }
        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public HotSpotSessionAliveErrNotification()
            : base(NotificationType.HotSpotSessionAliveErrNotification)
        {
            // Priority -1 with a delete threshold of -2, the same pattern as the other service
            // notices.
            QueuePrio = (long)PriorityQueueValues.OtherSystemNotif;
            DeletePrioThreshold = QueuePrio - 1;
        }
    }

    /// <summary>
    /// Notification class for SELROLIA service bandwidth login failed notification
    /// Queue prioroty: -1
    /// </summary>
    public class SELROLIAServiceBandwidthLoginFailedNotification : Notification
    {
        /// <summary>
        /// mode of wiz connection start after noification response, for defined values see also NetzCockpitUIAdapter.ConnectionToStart
        /// </summary>
        public int WizConnectionStartMode { get; set; }
        
        /// <summary>
        /// Constructor of the class, again the InfoString, CommandString and so on
        /// may be specified freely.
        /// </summary>
        public SELROLIAServiceBandwidthLoginFailedNotification()
            : base(NotificationType.SELROLIAServiceBandwidthLoginFailedNotification)
        {
            // Priority -1 with a delete threshold of -2, the same pattern as the other service
            // notices.
            QueuePrio = (long)PriorityQueueValues.OtherSystemNotif;
            DeletePrioThreshold = QueuePrio - 1;
        }
    }

    /// <summary>
    /// Push notifications class definition
    /// </summary>
    public class PushNotification : Notification
    {
        //--------Public------//
        /// <summary>
        /// Push notification ID
        /// At the moment the ID is used to determine which tray signals will display the notification e.g. online, offline, dts...,
        /// but it is foreseen to use it for unique references on push notifications when the new notification database rules are finalized.
        /// </summary>
        public ulong ID { get; internal set; }
        /// <summary>
        /// Push notification Internal Name (for debug purpose only)
        /// </summary>
        public string InternalName { get; internal set; }
        /// <summary>
        /// Push notification comment (for debug purpose only)
        /// </summary>
        public string InternalComment { get; internal set; }
        /// <summary>
        /// Push notification - Optional Command Url
        /// </summary>
        public Uri CommandLink { get; internal set; }
        /// <summary>
        /// Internal NetzCockpit command for E.G. launching a specific wizard page
        /// </summary>
        public string CommandLinkInternal { get; internal set; }
        /// <summary>
        /// Constructor of push notification is internal. Adding new notifications is performed by the NotificationQueueManager.EnqueuePushNotifications() function.
        /// </summary>
        internal PushNotification(long prio, TimeSpan delay) : base(NotificationType.PushNotification)
        {
            // Database priorities are ulong and are cast to long before they get here, so ordinary
            // values are non-negative and rank after the built-in -1 and -2 notices.
            QueuePrio = prio;
            Delay = delay;
            // A push notice never expires on a timer and ignores mouse-over; it leaves the front
            // of the queue only when it is clicked, closed or removed.
            Lifetime = TimeSpan.MaxValue;
            ExtendLifetimeOnMouseover = false;
            // Set to -1 so a push notice with a non-negative priority is at or above the threshold
            // and can be re-enqueued after it is closed.
            ReenqueuePrioThreshold = -1;
            // Push notices are hidden on the offline transition, unlike the built-in notices,
            // which keep the default false.
            HideOnOfflineTrans = true;
        }
    }
}
