/*
 * Shows the head of a notification queue as a tray balloon. The queue's head-change event is
 * passed to the creating thread's dispatcher, which shows the new head and starts a timer. When
 * the timer fires, the head is dequeued and reported closed if it is still in front, and the next
 * head is shown. The shown notification and the timer are touched only on that dispatcher thread.
 */
using System;
using System.Windows.Threading;
using Fendavel.CommonUtils;
using MWindowsFormsHlp.Systray;
using NotificationSystem;

namespace TAHM
{
    /// <summary>
    /// Shows the head of the notification queue as a tray balloon. When the balloon's time is over, a head
    /// still in front is taken off the queue and reported closed, and the next head is shown.
    /// </summary>
    public class Balloons
    {
        #region Members

        private static readonly TimeSpan BalloonTime = TimeSpan.FromSeconds(10);

        private readonly ITrace _tracer;
        private readonly ELBERENNotifyIcon _tray;
        private readonly INotificationQueueManager _queue;
        private readonly Dispatcher _dispatcher;
        private readonly DispatcherTimer _timer;
        private Notification _shown;

        #endregion

        #region Constructors

        private Balloons(ITraceFactory tFactory, ELBERENNotifyIcon tray, INotificationQueueManager queue)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory, tray, queue);
            _tracer = tFactory.GetDebugTracer("Balloons::");
            _tray = tray;
            _queue = queue;
            // Captured at construction, so Create must run on a thread whose dispatcher loop runs,
            // or neither the queued Show calls nor the timer ticks are processed.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _timer = new DispatcherTimer(DispatcherPriority.Normal, _dispatcher);
            _timer.Tick += (s, e) => TimeOver();
            // The event may fire on any thread; BeginInvoke moves Show onto the dispatcher thread.
            _queue.TopmostNotificationChanged += (s, e) => _dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action<Notification>)Show, e.Notif);
        }

        /// <summary>
        /// Follows the queue's heads on the current thread's dispatcher.
        /// </summary>
        public static Balloons Create(ITraceFactory tFactory, ELBERENNotifyIcon tray, INotificationQueueManager queue)
        {
            return new Balloons(tFactory, tray, queue);
        }

        #endregion

        #region Methods

        private void Show(Notification notification)
        {
            // Null means an empty queue; the same object again means the head is unchanged, so the
            // running balloon and timer are kept.
            if (notification == null || notification == _shown)
            {
                return;
            }
            _shown = notification;
            // The shorter of the notification's lifetime and 10 seconds; for example, a lifetime
            // of 4 s gives a 4000 ms balloon and timer.
            TimeSpan time = notification.Lifetime < BalloonTime ? notification.Lifetime : BalloonTime;
            _tray.ShowBalloonTip((int)time.TotalMilliseconds, notification.HeaderString ?? notification.MessageType.ToString(),
                                 notification.InfoString ?? string.Empty, ELBERENToolTipIcon.Info);
            // Stopping first restarts the countdown for the new head.
            _timer.Stop();
            _timer.Interval = time;
            _timer.Start();
        }

        private void TimeOver()
        {
            _timer.Stop();
            Notification shown = _shown;
            // Clearing this lets the Show call below display the head even if it is the same
            // object as before.
            _shown = null;
            // This is a reference comparison, so a head that has since been replaced is not
            // removed.
            if (_queue.PeekNotification() == shown)
            {
                _queue.DequeueNotification();
                _queue.NotificationClosed(shown);
            }
            else
            {
                _tracer.Writeline("{0} was withdrawn", shown.HeaderString ?? shown.MessageType.ToString());
            }
            Show(_queue.PeekNotification());
        }

        #endregion
    }
}
