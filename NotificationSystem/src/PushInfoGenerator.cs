using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.OS;

namespace NotificationSystem
{
    /// <summary>
    /// Maintains contact to the Internet Servie update mechanism and the access to the Push Info DB file
    /// </summary>
    internal static class PushInfoGenerator
    {
        #region Data members
        /// <summary>
        /// The check runs every 60 seconds; StartTimer also fires it once right away.
        /// </summary>
        private static TimeSpan m_systemCheckInterval = new TimeSpan(0, 0, 60);
        private static IPushinfoDataCallback m_cbPushinfoData = null;
        private static INotificationQueueManager m_cbNotifQueue = null;
        private static Timer m_timerSystemCheck = null;
        /// <summary>
        /// Used as a set keyed by push ID (the values are always null). An ID stays here from
        /// enqueue until it is clicked, closed or pulled back, which stops it being enqueued twice.
        /// </summary>
        private static Dictionary<ulong, object> m_setSignalledPushinfos = null;
        /// <summary>
        /// This lock guards every PushInfoDB access. StartUpdate holds it until the update
        /// finishes, which blocks timer checks and user-action saves during an update.
        /// </summary>
        private static object m_pushInfoDBLock = new object();
        private static volatile bool m_bIsPaused = false;
        private static object m_pauseResumeSignalLock = new object();
        private static AutoResetEvent m_eventUpdateFinished = new AutoResetEvent(false);
        /// <summary>
        /// This caps the MoreData loop, so a database that keeps asking for more data cannot stall
        /// a timer tick forever.
        /// </summary>
        private const int m_numDBRequestMoreDataRetries = 30;
        #endregion Data members
        #region Public Functions
        /// <summary>
        /// Starts the PushInfoGenerator.
        /// </summary>
        /// <param name="cbPushinfoData">interface to obtain system info</param>
        /// <param name="cbNotifQueue">interface to add push notification</param>
        /// <param name="bStartPaused">true to enable starting the PushInfoGenerator in paused mode, eg.g. without firing notifications</param>
        internal static void Init(IPushinfoDataCallback cbPushinfoData, INotificationQueueManager cbNotifQueue, bool bStartPaused)
        {
            ExtDebugout(">>Init");
            // A second Init while already initialized is ignored; callers must call Stop first to
            // change the callbacks.
            if (IsInit())
            {
                Debugout("Init: Cannot start pushinfo generator, because it is already started");
            }
            else if (null == cbPushinfoData || null == cbNotifQueue)
            {
                Debugout("Init: Critical Error in PushInfo Generator: IPushinfoDataCallback or INotificationQueueManager cannot be null");
            }
            else
            {
                // acquire callbacks
                m_cbPushinfoData = cbPushinfoData;
                // Both callbacks are set before the timer starts, because IsInit and CheckDBOpen
                // rely on them being non-null.
                m_cbNotifQueue = cbNotifQueue;
                //reset stuff E.g. In case of successive calls
                lock (m_pauseResumeSignalLock)
                {
                    m_bIsPaused = bStartPaused;
                    // This drops any IDs recorded earlier, so notices left over from an earlier
                    // run can be signalled again.
                    m_setSignalledPushinfos = new Dictionary<ulong, object>();
                }
                //start monitoring
                StartTimer();
            }
            ExtDebugout("<<Init");
        }

        /// <summary>
        /// Returns true, if the PushInfoGenerator is initialized and ready for work
        /// </summary>
        /// <returns></returns>
        internal static bool IsInit()
        {
            // Initialized is defined only by the two callbacks; the database may still be closed.
            return null != m_cbPushinfoData && null != m_cbNotifQueue;
        }


        /// <summary>
        /// Stops the PushInfoGenerator
        /// </summary>
        internal static void Stop()
        {
            ExtDebugout(">>Stop");
            // The timer is stopped first so no new check starts while the database closes and the
            // callbacks are cleared.
            StopTimer();
            //Close database
            SystemErrorCodes rc;
            lock (m_pushInfoDBLock)
            {
                if (PushInfoDB.IsOpen)
                {
                    rc = PushInfoDB.Close();
                    if (SystemErrorCodes.Ok != rc)
                    {
                        Debugout(String.Format("Stop: critical error, could not close Database, rc = {0}", rc));
                    }
                }
                // clear callback notifier under the lock of the database query, so a timer
                // callback already running sees it either set or null; CheckDBOpen then reports
                // the generator as not initialized.
                m_cbPushinfoData = null;
            }
            // reset lists and other state data
            lock (m_pauseResumeSignalLock)
            {
                // Once this is null, the clicked, closed and pulled-back handlers log an error and
                // skip the removal; a running check leaves before it would enqueue.
                m_setSignalledPushinfos = null;
                m_cbNotifQueue = null;
            }
            ExtDebugout("<<Stop");
        }

        /// <summary>
        /// Pauses all firing of pushnotifications.
        /// Has no effect if the PushInfoGenerator is already paused.
        /// </summary>
        internal static void Pause()
        {
            ExtDebugout("<>Pause");
            lock (m_pauseResumeSignalLock) 
            {
                m_bIsPaused = true;
            }
        }

        /// <summary>
        /// Resumes firing of push notifications.
        /// Has no effect if the PushInfoGenerator is not paused
        /// </summary>
        internal static void Resume()
        {
            ExtDebugout("<>Resume");
            lock (m_pauseResumeSignalLock)
            {
                m_bIsPaused = false;
            }
        }
        #endregion Public Functions
        #region Private Functions
        /// <summary>
        /// Starts the system check timer.
        /// </summary>
        private static void StartTimer()
        {
            // Any existing timer is disposed first, so calling Init again never leaves two timers
            // running.
            StopTimer();
            // create timer
            TimerCallback callback = new TimerCallback(_timerCB_systemCheck);
            m_timerSystemCheck = new Timer(callback);
            // A due time of zero runs the first check immediately on a thread-pool thread, then
            // repeats every m_systemCheckInterval.
            m_timerSystemCheck.Change(TimeSpan.Zero, m_systemCheckInterval);
        }

        /// <summary>
        /// Releases the system check timer.
        /// </summary>
        private static void StopTimer()
        {
            if (null != m_timerSystemCheck)
            {
                m_timerSystemCheck.Dispose();
                m_timerSystemCheck = null;
            }
        }

        /// <summary>
        /// Starts and waits for the update mechanism to finish.
        /// Temporarily suspends working access to database.
        /// </summary>
        /// <param name="newPushNotifVersion">Expected version text of push notification db file (TScan task result)</param>
        /// <param name="newIconsVersion">Expected version text of icons db file (TScan task data)</param>
        internal static void StartUpdate(string newPushNotifVersion, string newIconsVersion)
        {
            ExtDebugout(">>StartUpdate");
            //Register for result event
            PushInfoDB.UpdateResult += new PushInfoDB.UpdateResultEventHandler(PushInfoDB_UpdateResult);
            SystemErrorCodes rc;
            // block access to database until update is finished
            lock (m_pushInfoDBLock)
            {
                // prepare blocking wait object
                m_eventUpdateFinished.Reset();
                // close db if open
                if (PushInfoDB.IsOpen)
                {
                    // The database is closed before the update replaces its files; the next
                    // CheckDBOpen reopens it.
                    rc = PushInfoDB.Close();
                    if (SystemErrorCodes.Ok != rc)
                    {
                        Debugout(String.Format("StartUpdate: critical error, could not close Database, rc = {0}", rc));
                        goto finish;
                    }
                }
                // This call is made with m_pushInfoDBLock held, so no other member of this class
                // can reach the database until the update reports back.
                rc = PushInfoDB.StartUpdate(newPushNotifVersion, newIconsVersion);
                if (SystemErrorCodes.Ok != rc)
                {
                    Debugout(String.Format("StartUpdate: critical error, could not start Database update, rc = {0}", rc));
                    goto finish;
                }
                // wait for finished event
                m_eventUpdateFinished.WaitOne();
            }
            finish:
            // remove event handler
            PushInfoDB.UpdateResult -= new PushInfoDB.UpdateResultEventHandler(PushInfoDB_UpdateResult);
            ExtDebugout("<<StartUpdate");
        }

        /// <summary>
        /// Update event handler, will be called if update mechanism has finished,
        /// un-blocks waiting thread.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">Contains result information</param>
        internal static void PushInfoDB_UpdateResult(object sender, PushInfoDB.UpdateResultEventArgs e)
        {
            ExtDebugout(String.Format("<>PushInfoDB_UpdateResult: ec = {0}, update available = {1}, icon version = {2}, push version = {3}",
                                        e.ErrorCode, e.UpdateAvailable, e.IconVersion, e.PushNotifVersion ));
            // Any result, error or success, releases StartUpdate; the result itself is only
            // logged.
            m_eventUpdateFinished.Set();
        }


        /// <summary>
        /// Saves user action information into database.
        /// Has to be called if push notification was closed by tray click.
        /// </summary>
        /// <param name="notif">Push notification which was closed by user</param>
        internal static void PushinfoClicked(PushNotification notif)
        {
            ExtDebugout(">>PushinfoClicked");
            if (null != notif)
            {
                SystemErrorCodes rc;
                lock (m_pushInfoDBLock)
                {
                    if (!CheckDBOpen())
                    {
                        Debugout("PushinfoClicked: unexpected error, database is not ready for use");
                        goto finish;
                    }
                    // save clicked state, signalIdleState/resetSignalIdleState is done internally in SavePushInfoUserAction.
                    rc = PushInfoDB.SavePushInfoUserAction(notif.ID, true);
                    if (SystemErrorCodes.Ok != rc)
                    {
                        Debugout(String.Format("PushinfoClicked: unexpected error, could not save user action 'clicked', rc = {0}", rc));
                        goto finish;
                    }
                }
                // remove from monitoring, can be re-enqueued after being signalled next time
                lock (m_pauseResumeSignalLock)
                {
                    if (null == m_setSignalledPushinfos)
                    {
                        Debugout("PushinfoClicked: unexpected error, m_setSignalledPushinfos is null");
                        goto finish;
                    }
                    // Removal happens even though the database record now exists, so the ID can be
                    // enqueued again on a later check if the database still returns it.
                    m_setSignalledPushinfos.Remove(notif.ID);
                }
            }
            finish:
            ExtDebugout("<<PushinfoClicked");
        }

        /// <summary>
        /// Saves user action information into database.
        /// Has to be called if push notification was closed by timer or pushinfo was not clicked but removed during state change.
        /// Reset of signalIdleCond is done in calling method.
        /// </summary>
        /// <param name="notif">Push notification which was closed by user</param>
        internal static void PushinfoClosed(PushNotification notif)
        {
            ExtDebugout(">>PushinfoClosed");
            if (null != notif)
            {
                SystemErrorCodes rc;
                lock (m_pushInfoDBLock)
                {
                    if (!CheckDBOpen())
                    {
                        Debugout("PushinfoClosed: unexpected error, database is not ready for use");
                        goto finish;
                    }
                    // save closed state
                    rc = PushInfoDB.SavePushInfoUserAction(notif.ID, false);
                    if (SystemErrorCodes.Ok != rc)
                    {
                        Debugout(String.Format("PushinfoClosed: unexpected error, could not save user action 'closed', rc = {0}", rc));
                        goto finish;
                    }
                }
                // remove from monitoring, can be re-enqueued after being signalled next time
                lock (m_pauseResumeSignalLock)
                {
                    if (null == m_setSignalledPushinfos)
                    {
                        Debugout("PushinfoClosed: unexpected error, m_setSignalledPushinfos is null");
                        goto finish;
                    }
                    // Removing the ID lets a later check enqueue the notice again if the database
                    // still matches it.
                    m_setSignalledPushinfos.Remove(notif.ID);
                }
            }
            finish:
            ExtDebugout("<<PushinfoClosed");
        }

        /// <summary>
        /// Does not save any user action information into database.
        /// Used to re-open a signalled push notification from notification queue.
        /// Has to be called if push notification was closed by timer and is re-opend,
        /// because its prio was lower than ReenqueuePrio.
        /// </summary>
        /// <param name="notif">Push notification which was closed by user and is re-opend</param>
        internal static void PushinfoPulledBack(PushNotification notif)
        {
            ExtDebugout(">>PushinfoPulledBack");
            if (null != notif)
            {
                lock (m_pauseResumeSignalLock)
                {
                    if (null == m_setSignalledPushinfos)
                    {
                        Debugout("PushinfoPulledBack: unexpected error, m_setSignalledPushinfos is null");
                        goto finish;
                    }
                    // No user action is stored here; the ID is only released so the notice can be
                    // signalled again.
                    m_setSignalledPushinfos.Remove(notif.ID);
                }
            }
            finish:
            ExtDebugout("<<PushinfoPulledBack");
        }
        #endregion Private Functions
        #region Timer
        /// <summary>
        /// System check, is actually the system timer callback.
        /// </summary>
        /// <param name="state">not used</param>
        private static void _timerCB_systemCheck(object state)
        {
            CheckAndSignalPushinfos();
        }
        #endregion Timer

        #region System check
        /// <summary>
        /// Runs a system check for push notifications based on the current system configuration state.
        /// This is performed by querying the database for the first matching notification and to compare it with the prio list in our memory.
        /// If the notification was not already displayed, signal it and add to prio list.
        /// </summary>
        private static void CheckAndSignalPushinfos()
        {
            // query database
            ExtDebugout(">>CheckAndSignalPushinfos");
            bool bIsInMasterNotifOnlyMode;
            // unfiltered result, as it is filtered by callback functions / syscall
            List<PushInfoData> resultSet = null;
            SystemErrorCodes rc;
            SystemState sysState;
            SystemStateMissingData requestedFlags;

            // This first pause check only avoids the database query; the result is checked again
            // below because Pause may be called during the query.
            lock(m_pauseResumeSignalLock)
            {
                // early exit if paused
                if (m_bIsPaused)
                {
                    ExtDebugout("CheckAndSignalPushinfos: generator is in state paused, no work to do");
                    goto finish;
                }
            }

            lock (m_pushInfoDBLock) 
            {
                // early exit if not done
                if (!CheckDBOpen())
                {
                    Debugout("CheckAndSignalPushinfos: unexpected error, database is not ready for use");
                    goto finish;
                }
                rc = SystemErrorCodes.MoreData;
                // Master-only mode is read once per check, and the same SystemState is reused
                // across retries.
                bIsInMasterNotifOnlyMode = m_cbPushinfoData.ShowMasterNotifOnly();
                sysState = new SystemState(bIsInMasterNotifOnlyMode);
                // The first request always supplies only the version and OS; the database reports
                // any further fields it needs through requestedFlags.
                requestedFlags = SystemStateMissingData.NMVersion | SystemStateMissingData.CurrentOS;
                // Each pass fills in only the fields the previous answer asked for. After 30
                // passes still returning MoreData, the rc check below logs it as an error.
                for (int i = 0; SystemErrorCodes.MoreData == rc && i < m_numDBRequestMoreDataRetries; ++i)
                {
                    FillSystemStateData(sysState, requestedFlags);
                    rc = PushInfoDB.GetAllMatchingPushInfos(sysState, out requestedFlags, out resultSet);
                }
                
                if (SystemErrorCodes.Ok != rc)
                {
                    Debugout(String.Format("CheckAndSignalPushinfos: error while querying pushinfos, rc={0}", rc));
                    goto finish;
                }
                // early exit if nothing is returned
                if (null == resultSet || resultSet.Count == 0)
                {
                    goto finish;
                }
            }

            // Deduplication and enqueueing happen under the pause lock, so Pause and Resume cannot
            // slip in between the check and the enqueue.
            lock (m_pauseResumeSignalLock) 
            {
                // early exit if paused
                if (m_bIsPaused)
                {
                    ExtDebugout("CheckAndSignalPushinfos: generator is in state paused, no work to do");
                    goto finish;
                }

                if (null == m_setSignalledPushinfos)
                {
                    Debugout("CheckAndSignalPushinfos: unexpected error, m_setSignalledPushinfos is null");
                    goto finish;
                }
                foreach (PushInfoData pushInfoElem in resultSet)
                {
                    if (null == pushInfoElem)
                    {
                        Debugout("CheckAndSignalPushinfos: unexpected error, pushInfo in result set is null");
                        continue;
                    }
                    // add to prio list
                    if (!m_setSignalledPushinfos.ContainsKey(pushInfoElem.ID))
                    {
                        // The ID is recorded before enqueueing, so a later tick never queues it
                        // twice while it is still active.
                        m_setSignalledPushinfos.Add(pushInfoElem.ID, null);

                        // create push notification, convert data structure
                        PushNotification pushNotif = DBPushDataToPushNotif(pushInfoElem);
                        // and enqueue it
                        m_cbNotifQueue.EnqueueNotification(pushNotif);
                    }
                }
            }
        finish:
            ExtDebugout("<<CheckAndSignalPushinfos");
        }
        #endregion System check
        #region Callback functions
        /// <summary>
        /// Checks initialization and opens the database if it is not open yet
        /// </summary>
        /// <returns>true if the database is ready for use</returns>
        private static bool CheckDBOpen()
        {
            bool bRetVal = true;
            if (!IsInit())
            {
                Debugout(String.Format("CheckDBOpen: unexpected error, generator is not initialized"));
                bRetVal = false; 
            }
            else if (!PushInfoDB.IsOpen)
            {
                // try to open Database
                SystemErrorCodes rc = PushInfoDB.Open(m_cbPushinfoData.GetCurrentUser());
                if (SystemErrorCodes.Ok != rc)
                {
                    Debugout(String.Format("CheckDBOpen: unexpected error, could not open Database, rc = {0}", rc));
                    bRetVal = false;
                }
            }
            return bRetVal;
        }
        #endregion Callback functions
        #region Diag functions
        /// <summary>
        /// Fills system state information allocated structure,
        /// retrieves the necessary information from callbacks.
        /// </summary>
        /// <param name="sysState">Structure to extend with the required information</param>
        /// <param name="flags">Requested information flags</param>
        private static void FillSystemStateData(SystemState sysState, SystemStateMissingData flags)
        {
            // Only requested fields are filled. Fields that stay null are ignored by matching, and
            // values filled on earlier retries are kept.
            if ((flags & SystemStateMissingData.NMVersion) != 0)
            {
                sysState.NMVersion = m_cbPushinfoData.GetNetzmanagerVersion();
            }
            if ((flags & SystemStateMissingData.CurrentOS) != 0)
            {
                sysState.CurrentOS = m_cbPushinfoData.GetOS();
            }
            if ((flags & SystemStateMissingData.UsageFirst) != 0)
            {
                sysState.UsageFirst = m_cbPushinfoData.IsFirstUse();
            }
            if ((flags & SystemStateMissingData.UsageCnt) != 0)
            {
                sysState.UsageCnt = m_cbPushinfoData.NumberOfNetzmanagerStarts();
            }
            if ((flags & SystemStateMissingData.ServiceMC) != 0)
            {
                sysState.ServiceMC = m_cbPushinfoData.MedienCenterLoginStatusValidated();
            }
            if ((flags & SystemStateMissingData.ServiceMD) != 0)
            {
                sysState.ServiceMD = m_cbPushinfoData.MeineDiensteLoginStatusValidated();
            }
            if ((flags & SystemStateMissingData.ServiceHS) != 0)
            {
                sysState.ServiceHS = m_cbPushinfoData.HotspotLoginDataExists();
            }
            if ((flags & SystemStateMissingData.ConTypWlan) != 0)
            {
                sysState.ConTypWlan = m_cbPushinfoData.UserCreatedWLanProfileExists();
            }
            if ((flags & SystemStateMissingData.ConTypHS) != 0)
            {
                sysState.ConTypHS = m_cbPushinfoData.UserCreatedHotspotProfileExists();
            }
            if ((flags & SystemStateMissingData.ConTypLAN) != 0)
            {
                sysState.ConTypLAN = m_cbPushinfoData.ActiveLANConnectionExists();
            }
            if ((flags & SystemStateMissingData.ShareNW) != 0)
            {
                sysState.ShareNW = m_cbPushinfoData.NetworkShareExists();
            }
            if ((flags & SystemStateMissingData.ShareLO) != 0)
            {
                sysState.ShareLO = m_cbPushinfoData.LocalShareExists();
            }
            if ((flags & SystemStateMissingData.ShareLOA) != 0)
            {
                sysState.ShareLOA = m_cbPushinfoData.UserCreatedLocalShareExists();
            }
            if ((flags & SystemStateMissingData.BookedBW) != 0)
            {
                sysState.BookedBW = m_cbPushinfoData.GetBookedBandwidth();
            }
            if ((flags & SystemStateMissingData.HWRouter) != 0)
            {
                sysState.HWRouter = m_cbPushinfoData.SpeedportRouterExists();
            }
            if ((flags & SystemStateMissingData.HWBridge) != 0)
            {
                sysState.HWBridge = m_cbPushinfoData.SpeedportBridgeExists();
            }
            if ((flags & SystemStateMissingData.HWPowerl) != 0)
            {
                sysState.HWPowerl = m_cbPushinfoData.SpeedportPowerlanExists();
            }
            if ((flags & SystemStateMissingData.HWPrint) != 0)
            {
                sysState.HWPrint = m_cbPushinfoData.NetworkPrinterExists();
            }
        }

        /// <summary>
        /// Converts a data pushinfo data structure into a push notification.
        /// </summary>
        /// <param name="dbData">Data structure</param>
        /// <returns>Push notification derived from database data</returns>
        private static PushNotification DBPushDataToPushNotif(PushInfoData dbData)
        {
            PushNotification notif = null;
            //convert data structure
            if (null != dbData)
            {
                // If the cast fails, priority stays at Int64.MaxValue, the lowest rank.
                long prio = Int64.MaxValue;
                try
                {
                    // This is an unchecked cast by default, so no exception occurs and ulong
                    // values above Int64.MaxValue wrap to negative. For example, 2^63 becomes
                    // Int64.MinValue.
                    prio = (long)dbData.Prio;
                }
                catch (Exception e)
                {
                    Debugout("DBPushDataToPushNotif; Exception on casting prio value:" + e.Message.ToString());
                }
                int delay = 0;
                try
                {
                    // This is also unchecked, so delay values above int.MaxValue wrap rather than
                    // hitting the catch.
                    delay = (int)dbData.Delay;
                }
                catch (Exception e)
                {
                    Debugout("DBPushDataToPushNotif; Exception on casting delay value:" + e.Message.ToString());
                }
                // The delay is taken as whole seconds, e.g. 90 gives 1 min 30 s.
                notif = new PushNotification(prio, new TimeSpan(0, 0, delay));
                StringBuilder rawText = new StringBuilder();
                // Txt1 is appended even when null, which adds nothing; Txt2 and Txt3 each get a
                // preceding newline only when they are present.
                rawText.Append(dbData.Txt1);
                if (null != dbData.Txt2)
                {
                    rawText.Append(System.Environment.NewLine);
                    rawText.Append(dbData.Txt2);
                }
                if (null != dbData.Txt3)
                {
                    rawText.Append(System.Environment.NewLine);
                    rawText.Append(dbData.Txt3);
                }
                notif.InfoString = rawText.ToString();
                // ID
                notif.ID = dbData.ID;
                // Name
                notif.InternalName = dbData.InternalName;
                // Comment
                notif.InternalComment = dbData.InternalComment;
                // Ico1
                notif.InfoImage = (NotificationIconType)(dbData.Ico1.HasValue ? dbData.Ico1.Value : ulong.MaxValue);
                // LnkTxt
                notif.CommandString = dbData.LnkTxt;
                // Lnk
                notif.CommandLink = dbData.Lnk;
                // CommandLinkInternal
                notif.CommandLinkInternal=dbData.LnkInt;
                // Ico2
                notif.CommandImage = (NotificationIconType)(dbData.Ico2.HasValue ? dbData.Ico2.Value : ulong.MaxValue);
            }
            return notif;
        }

        /// <summary>
        /// Debug output
        /// </summary>
        /// <param name="str">output</param>
        [System.Diagnostics.Conditional("DEBUG_OUT")]
        private static void Debugout(string str)
        {
            OutputHelper.WriteLine("NtfSys: PIGen " + str);
        }

        /// <summary>
        /// Extended debug output
        /// </summary>
        /// <param name="str">output</param>
        [System.Diagnostics.Conditional("EXT_DEBUG_OUT")]
        private static void ExtDebugout(string str)
        {
            OutputHelper.WriteLine("NtfSys: PIGen " + str);
        }
        #endregion Diag functions
    }
}
