/*
 * Holds a priority-keyed queue of notifications and a type-grouped list of network notifications
 * in one reference-counted instance that Create hands out and Destroy releases. Every read or
 * change of either collection takes the static m_lockQueue monitor. Events are raised after each
 * method's own lock is released, and network subscribers receive a Clone result. Push
 * notifications are reported to the static PushInfoGenerator when they are clicked, closed or
 * pulled back, and when they are removed by a bulk pull-back or an offline transition. After the
 * last Destroy the collections are null, so the released instance must not be used.
 */
#define EXT_DEBUG_OUT
#define DEBUG_OUT

using System;
using System.Collections.Generic;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.Container;
using System.Diagnostics;
using System.Threading;

namespace NotificationSystem
{
    /// <summary>
    /// Only Create can construct it, because the constructor is private.
    /// </summary>
    public class NotificationQueueManager : INotificationQueueManager, IDisposable
    {
        #region Protected Methods

        /// <summary>
        /// Create or get INotificationQueueManager
        /// </summary>
        /// <returns></returns>
        public static INotificationQueueManager Create()
        {
            ExtDebugout("<>Create");

            INotificationQueueManager instance;
            // The null check and the counter change share m_lockFactory, so concurrent Create and
            // Destroy calls cannot build two instances or lose a count.
            lock (m_lockFactory)
            {
                if (m_singleInstance == null)
                {
                    m_singleInstance = new NotificationQueueManager();
                }
                // Each Create adds a reference that one Destroy must release. For example, two
                // Create calls give a count of 2. The first Destroy leaves 1 and keeps the
                // instance. The second reaches 0 and disposes it, and a later Create builds a new
                // one.
                ++m_instanceCount;
                instance = m_singleInstance;
            }

            return instance;

        }

        /// <summary>
        /// Destroy singleton/release INotificationQueueManager
        /// </summary>
        public static void Destroy()
        {
            ExtDebugout("<>Destroy");
            lock (m_lockFactory)
            {
                // An unmatched Destroy only logs and returns, so the unsigned counter never wraps
                // around.
                if (m_instanceCount == 0)
                {
                    Debugout("Unexpected error, cannot Destroy NotificationQueueManager because ref counter is already 0");
                    return;
                }

                --m_instanceCount;
                if (m_instanceCount == 0)
                {
                    m_singleInstance.Dispose();
                    m_singleInstance = null;
                }
            }
        }
        #endregion

        #region Private Constructor

        private NotificationQueueManager()
        {
            // Entries are keyed by a long priority taken from Notification.QueuePrio in
            // EnqueueNotification.
            m_notifQueue = new PriorityQueue<long, Notification>();
            m_networkNotifList = new GroupedList<NetworkNotificationType, NetworkNotification>();

        }
        /// <summary>
        /// The finalizer path calls Dispose(false), which leaves the generator and the collections
        /// alone and only sets m_disposed.
        /// </summary>
        ~NotificationQueueManager()
        {
            Dispose(false);
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard ensures that repeated Dispose calls stop the generator and clear the
            // collections only once.
            if (m_disposed == false)
            {
                if (disposing == true)
                {
                    // Stop is called on the PushInfoGenerator type itself, not on a field of this
                    // instance.
                    PushInfoGenerator.Stop();
                    m_notifQueue = null;
                    m_networkNotifList = null;
                }
                m_disposed = true;
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Monitor.Enter is reentrant on the same thread. That lets the methods below lock again
        /// while an outside caller holds the lock through INotificationQueueManager.Lock. Each
        /// Enter needs its own Exit.
        /// </summary>
        void Lock()
        {
            Monitor.Enter(m_lockQueue);
        }

        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException if the calling thread does not hold
        /// m_lockQueue.
        /// </summary>
        void Unlock()
        {
            Monitor.Exit(m_lockQueue);
        }

        /// <summary>
        /// Going offline pauses the generator and removes every queued item whose
        /// HideOnOfflineTrans is true, whatever its type. Only the removed push notifications are
        /// reported as pulled back.
        /// </summary>
        void OnOfflineTransition()
        {
            PushInfoGenerator.Pause();

            List<PushNotification> lstPushNotif = new List<PushNotification>();
            Lock();
            try
            {
                // The loop walks a ToList snapshot, so removing from m_notifQueue inside it does
                // not change the sequence being walked.
                List<Notification> lstOnline = m_notifQueue.ToList();
                foreach (var notif in lstOnline)
                {
                    if (notif == null)
                        continue;

                    if (notif.HideOnOfflineTrans == true)
                    {
                        m_notifQueue.Remove(notif);
                        if (NotificationType.PushNotification == notif.MessageType)
                        {
                            lstPushNotif.Add(notif as PushNotification);
                        }
                    }
                }
            }
            finally
            {
                Unlock();
            }

            // PushinfoPulledBack runs after Unlock, so the generator is called without the queue
            // lock held.
            foreach (var notif in lstPushNotif)
            {
                PushInfoGenerator.PushinfoPulledBack(notif);
            }
        }

        void OnOnlineTransition()
        {
            // Only the generator resumes. Items removed by the offline sweep are not put back.
            PushInfoGenerator.Resume();
        }

        #endregion

        #region Event Raisers
        /// <summary>
        /// Handler exceptions are caught and logged. A multicast delegate stops at the first
        /// handler that throws, so later subscribers miss that event.
        /// </summary>
        private void RaiseTopmostNotificationChangedEvent(Notification notif)
        {
            try
            {
                if (TopmostNotificationChanged != null)
                {
                    TopmostNotificationChanged(this, new NotificationChangedEventArgs(notif));
                }
            }
            catch (Exception e)
            {
                Debugout("RaiseNotificationChangedEvent; Exception :" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Catches and logs exceptions the same way as RaiseTopmostNotificationChangedEvent.
        /// </summary>
        private void RaiseNetworkNotificationChangedEvent(GroupedList<NetworkNotificationType, NetworkNotification> notifList)
        {
            try
            {
                if (NetworkNotificationChanged != null)
                {
                    NetworkNotificationChanged(this, new NetworkNotificationChangedEventArgs(notifList));
                }
            }
            catch (Exception e)
            {
                Debugout("RaiseNetworkNotificationChangedEvent; Exception :" + e.Message.ToString());
            }
        }
        #endregion

        #region Members

        static private NotificationQueueManager m_singleInstance = null;
        static private uint m_instanceCount = 0;
        /// <summary>
        /// Guards only m_singleInstance and m_instanceCount, not the collections.
        /// </summary>
        static private object m_lockFactory = new object();

        private bool m_disposed = false;
        private PriorityQueue<long, Notification> m_notifQueue;
        private GroupedList<NetworkNotificationType, NetworkNotification> m_networkNotifList;

        /// <summary>
        /// This one static monitor guards both m_notifQueue and m_networkNotifList.
        /// </summary>
        static private object m_lockQueue = new object();
        #endregion

        #region Debug
        /// <summary>
        /// With Conditional, calls vanish when the symbol is undefined, and so does the evaluation
        /// of their string.Format arguments. The #define lines at the top keep both outputs active.
        /// </summary>
        [Conditional("EXT_DEBUG_OUT")]
            static private void ExtDebugout(string str)
        {
            OutputHelper.WriteLine("NtfSys: NQMgr " + str);
        }

        [Conditional("DEBUG_OUT")]
            static private void Debugout(string str)
        {
            OutputHelper.WriteLine("NtfSys: NQMgr " + str);
        }
        #endregion

        #region Implementation INotificationQueueManager

        void INotificationQueueManager.StartPushNotificationGenerator(IPushinfoDataCallback cbPushinfoData, bool bStartPaused)
        {
            ExtDebugout("<>StartPushNotificationGenerator");
            // Hands this manager to the generator together with the host callback.
            PushInfoGenerator.Init(cbPushinfoData, this, bStartPaused);
        }

        void INotificationQueueManager.StopPushNotificationGenerator()
        {
            ExtDebugout("<>StopPushNotificationGenerator");
            PushInfoGenerator.Stop();
        }

        void INotificationQueueManager.PullBackAllPushNotifications()
        {
            ExtDebugout(string.Format(">>PullBackAllPushNotifications(): Queue.Count = {0}", m_notifQueue.Count));

            List<PushNotification> lstPushOrg = new List<PushNotification>();
            Lock();
            try
            {
                // Uses the same snapshot-then-report pattern as OnOfflineTransition. It removes
                // every push notification regardless of HideOnOfflineTrans, and it does not pause
                // the generator.
                List<Notification> lstOrg = m_notifQueue.ToList();
                foreach (var notif in lstOrg)
                {
                    if (notif == null)
                        continue;

                    if (NotificationType.PushNotification == notif.MessageType)
                    {
                        lstPushOrg.Add(notif as PushNotification);
                        m_notifQueue.Remove(notif);
                    }
                }
            }
            finally
            {
                Unlock();
            }

            foreach (var notif in lstPushOrg)
            {
                PushInfoGenerator.PushinfoPulledBack(notif);
            }

            ExtDebugout(string.Format("<<PullBackAllPushNotifications(): Queue.Count = {0}", m_notifQueue.Count));
        }

        void INotificationQueueManager.StartPushNotificationUpdate(string newPushNotifVersion, string newIconsVersion)
        {
            ExtDebugout(">>StartPushNotificationUpdate");

            PushInfoGenerator.StartUpdate(newPushNotifVersion, newIconsVersion);
            ExtDebugout("<<StartPushNotificationUpdate");
        }

        /// <summary>
        /// Delegates to the private Lock, so outside callers and internal methods share one
        /// monitor. For example, Lock, PeekNotification, DequeueNotification and then Unlock
        /// removes exactly the item that was peeked.
        /// </summary>
        void INotificationQueueManager.Lock()
        {
            Lock();
        }

        void INotificationQueueManager.Unlock()
        {
            Unlock();
        }

        void INotificationQueueManager.SignalINetAvailabilityChange(bool bOnline)
        {
            ExtDebugout(string.Format(">>SignalINetAvailabilityChange(online={0}): Queue.Count = {1}", bOnline, m_notifQueue.Count));
            // True only resumes the generator; false also sweeps the queue.
            if (bOnline == true)
            {
                OnOnlineTransition();
            }
            else
            {
                OnOfflineTransition();
            }

            ExtDebugout(string.Format("<<SignalINetAvailabilityChange(online={0}): Queue.Count = {1}", bOnline, m_notifQueue.Count));
        }

        void INotificationQueueManager.EnqueueNotification(Notification notif)
        {
            ExtDebugout(string.Format(">>EnqueueNotification: Queue.Count = {0}", m_notifQueue.Count));

            Notification peekedNotif = null;
            // A null notification is ignored: the queue does not change and no event is raised.
            if (notif != null)
            {
                Lock();
                try
                {
                    m_notifQueue.Enqueue(notif.QueuePrio, notif);
                    // The peek happens inside the lock, so it reflects the queue right after this
                    // insert.
                    peekedNotif = m_notifQueue.Peek();
                }
                finally
                {
                    Unlock();
                }

                // The event fires only when the new item is the top by an == comparison. If an
                // existing item outranks it, the insert raises no event.
                if (peekedNotif == notif)
                {
                    RaiseTopmostNotificationChangedEvent(peekedNotif);
                }
            }
            ExtDebugout(string.Format("<<EnqueueNotification: Queue.Count = {0}", m_notifQueue.Count));
        }
        Notification INotificationQueueManager.DequeueNotification()
        {
            ExtDebugout(string.Format(">>DequeueNotification: Queue.Count = {0}", m_notifQueue.Count));
            Notification notif = null;
            Lock();
            try
            {
                // No event is raised here, even though removing the top changes which item is
                // topmost.
                notif = m_notifQueue.Dequeue();
            }
            finally
            {
                Unlock();
            }
            ExtDebugout(string.Format("<<DequeueNotification: Queue.Count = {0}", m_notifQueue.Count));

            return notif;
        }
        Notification INotificationQueueManager.PeekNotification()
        {
            ExtDebugout(string.Format("<>PeekNotification: Queue.Count = {0}", m_notifQueue.Count));
            Lock();
            try
            {
                // The return value is read before finally releases the lock.
                return m_notifQueue.Peek();
            }
            finally
            {
                Unlock();
            }
        }

        void INotificationQueueManager.NotificationClicked(Notification notif)
        {
            ExtDebugout("<>NotificationClicked");

            // Null and non-push notifications are ignored, and the queue is not touched.
            if (notif != null
                && NotificationType.PushNotification == notif.MessageType)
            {
                PushInfoGenerator.PushinfoClicked(notif as PushNotification);
            }
        }

        void INotificationQueueManager.NotificationClosed(Notification notif)
        {
            ExtDebugout("<>NotificationClosed");

            if (notif != null
                && NotificationType.PushNotification == notif.MessageType)
            {
                PushInfoGenerator.PushinfoClosed(notif as PushNotification);
            }
        }

        void INotificationQueueManager.NotificationPulledBack(Notification notif)
        {
            ExtDebugout("<>NotificationPulledBack");

            // Unlike PullBackAllPushNotifications, this does not remove the item from the queue;
            // it only reports it to the generator.
            if (notif != null
                && NotificationType.PushNotification == notif.MessageType)
            {
                PushInfoGenerator.PushinfoPulledBack(notif as PushNotification);
            }
        }

        void INotificationQueueManager.AddNetworkNotification(NetworkNotification notif)
        {
            ExtDebugout(string.Format(">>AddNetworkNotification: NetworkNotifications.Count={0}", m_networkNotifList.Count));
            if (notif != null)
            {
                GroupedList<NetworkNotificationType, NetworkNotification> cloneNotifList = null;
                Lock();
                try
                {
                    // Items are grouped under notif.MessageType, so several notifications of one
                    // type build up in one group.
                    m_networkNotifList.Add(notif.MessageType, notif);
                    // The Clone is taken inside the lock and handed to subscribers after Unlock
                    // instead of m_networkNotifList itself.
                    cloneNotifList = m_networkNotifList.Clone() as GroupedList<NetworkNotificationType, NetworkNotification>;
                }
                finally
                {
                    Unlock();
                }

                RaiseNetworkNotificationChangedEvent(cloneNotifList);

            }
            ExtDebugout(string.Format("<<AddNetworkNotification: NetworkNotifications.Count={0}", m_networkNotifList.Count));

        }

        GroupedList<NetworkNotificationType, NetworkNotification> INotificationQueueManager.GetAllNetworkNotifications()
        {
            ExtDebugout(string.Format(">>GetAllNetworkNotifications: NetworkNotifications.Count={0}", m_networkNotifList.Count));

            GroupedList<NetworkNotificationType, NetworkNotification> cloneNotifList = null;
            Lock();
            try
            {
                // Callers get the Clone result rather than m_networkNotifList, so they never hold
                // the guarded field outside the lock.
                cloneNotifList = m_networkNotifList.Clone() as GroupedList<NetworkNotificationType, NetworkNotification>;
            }
            finally
            {
                Unlock();
            }

            ExtDebugout(string.Format("<<GetAllNetworkNotifications: NetworkNotifications.Count={0}", m_networkNotifList.Count));
            return cloneNotifList;
        }

        List<NetworkNotification> INotificationQueueManager.RemoveNetworkNotifications(NetworkNotificationType notifType)
        {
            ExtDebugout(string.Format(">>RemoveNetworkNotifications: NetworkNotifications.Count={0}", m_networkNotifList.Count));
            List<NetworkNotification> list = null;
            GroupedList<NetworkNotificationType, NetworkNotification> cloneNotifList = null;
            Lock();
            try
            {
                // The group is read before RemoveGroup so its items can be returned to the caller.
                list = m_networkNotifList.GetList(notifType);
                m_networkNotifList.RemoveGroup(notifType);
                cloneNotifList = m_networkNotifList.Clone() as GroupedList<NetworkNotificationType, NetworkNotification>;
            }
            finally
            {
                Unlock();
            }

            // Raised even when no group of that type existed.
            RaiseNetworkNotificationChangedEvent(cloneNotifList);

            ExtDebugout(string.Format("<<RemoveNetworkNotifications: NetworkNotifications.Count={0}", m_networkNotifList.Count));

            return list;
        }

        void INotificationQueueManager.RemoveAllNetworkNotifications()
        {
            ExtDebugout(string.Format(">>RemoveAllNetworkNotifications: NetworkNotifications.Count={0}", m_networkNotifList.Count));

            GroupedList<NetworkNotificationType, NetworkNotification> cloneNotifList = null;
            Lock();
            try
            {
                m_networkNotifList.RemoveAll();
                cloneNotifList = m_networkNotifList.Clone() as GroupedList<NetworkNotificationType, NetworkNotification>;
            }
            finally
            {
                Unlock();
            }

            // Raised even when the list was already empty.
            RaiseNetworkNotificationChangedEvent(cloneNotifList);

            ExtDebugout(string.Format("<<RemoveAllNetworkNotifications: NetworkNotifications.Count={0}", m_networkNotifList.Count));
        }

        #endregion

        #region Implementation/Publish INotificationQueueManager.NotificationChanged

        /// <summary>
        /// Both events are raised on whichever thread called the changing method.
        /// </summary>
        public event NotificationChangedEventHandler TopmostNotificationChanged;
        public event NetworkNotificationChangedEventHandler NetworkNotificationChanged;

        #endregion
    }
}
