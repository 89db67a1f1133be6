using System;

namespace NotificationSystem
{
    /// <summary>
    /// Keys used as queue priorities. System notifications take -2 and -1, and push notifications
    /// use 0 up to long.MaxValue.
    /// </summary>
    enum PriorityQueueValues : long
    {
        OnlineSystemNotif = -2,
        OtherSystemNotif = -1,
        HighestPrioPushNotif = 0,
        //All PushNotifUpdates have lower priority than the System-Type notifications && higher priority than all other Push notifs			
        LowestPrioNotif = long.MaxValue,
    };

}
