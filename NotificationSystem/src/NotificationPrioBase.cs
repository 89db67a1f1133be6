using System;
using System.Collections.Generic;
using System.Linq;

namespace NotificationSystem
{
    /// <summary>
    /// Abstract class which is the base for notifications and push notifications classes.
    /// It defines the queue priority, the delay before enqueueing,
    /// the lifetime, the handling of menu-dependent lifetimes, the reenqueue- and delete-priority thresholds.
    /// </summary>
    public abstract class NotificationPrioBase
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        public NotificationPrioBase()
        {
            // Every notification starts at the lowest rank; subclasses lower the value to move
            // ahead in the queue.
            QueuePrio = (long)PriorityQueueValues.LowestPrioNotif;
            Delay = TimeSpan.Zero;
            // Ten seconds at the front of the queue unless a subclass overrides it, as push
            // notifications do with TimeSpan.MaxValue.
            Lifetime = new TimeSpan(0, 0, 10); //10s
            ExtendLifetimeOnMouseover = true;
            // Int64.MinValue for both thresholds means no priority can fall below them, so nothing
            // is re-enqueued or deleted unless a subclass raises them.
            ReenqueuePrioThreshold = Int64.MinValue;
            DeletePrioThreshold = Int64.MinValue;
            // Only push notifications set this to true in the code shown.
            HideOnOfflineTrans = false;
        }

        /// <summary>
        /// Queue priority: smaller value -> higher priority, default: long.MaxValue.
        /// It may be specified as any integer value, the absolut value is meaningless but the ranking of the values.
        /// </summary>
        public long QueuePrio { get; protected set; }

        /// <summary>
        /// Delay before the notification is enqueued, this time has to pass by before the element may be actually shown at the front of the queue,
        /// default: TimeSpan.Zero
        /// </summary>
        public TimeSpan Delay { get; protected set; }

        /// <summary>
        /// Maximum lifetime of the element while it is in front of the queue,
        /// default: TimeSpan.FromSeconds(10)
        /// </summary>
        public TimeSpan Lifetime { get; protected set; }

        /// <summary>
        /// Specifies wethter the lifetime of the element is extended when the user mouses-over the element,
        /// default: true
        /// </summary>
        public bool ExtendLifetimeOnMouseover { get; protected set; }

        /// <summary>
        /// Threshold priority above which the notification still resides in the queue when closed, and may be displayed again from the queue,
        /// default: Int64.MinValue, meaning no notifications are reenqueued.
        /// Please note that the value has to be below the QueuePrio and 'above' DeletePrioThreshold
        /// </summary>
        public long ReenqueuePrioThreshold { get; protected set; }

        /// <summary>
        /// Threshold priority above which the notification may only stored in the global notification queue as long there are no other
        /// notifications within the queue, thus the values is not displayed at all. It is default: Int64.MinValue, meaning
        /// that no notifications are deleted ever. Please note that the value has to be below the QueuePrio and 'below' ReenqueuePrioThreshold.
        /// </summary>
        public long DeletePrioThreshold { get; protected set; }

        /// <summary>
        /// Defines whether the notification should be directly removed when it is in the center of attention and the offline state appears
        /// </summary>
        public bool HideOnOfflineTrans { get; protected set; }
    }
}
