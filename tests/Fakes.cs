/*
 * Supplies hand-set test doubles for the byte-counter, connection and system interfaces, plus a
 * shared trace sink and a dispatcher pump. A TestConnection hands out its own Counters object, so
 * setting Received, Sent or Fail on connection.Counters changes what the statistics interface
 * reports. Trace.Factory appends every formatted trace line to the static Trace.Lines under a
 * lock, so lines written from other threads land in one list. Pump lets a test on a dispatcher
 * thread wait for asynchronous work without blocking that dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Fendavel.CommonUtils;
using Fendavel.Statistics.ConnectionsDatabase;
using Fendavel.Transferrate;

namespace TAHM.Tests
{
    /// <summary>Byte counters a test sets; throws when Fail is set.</summary>
    public class Counters : IGetBandwidthStatistics
    {
        public long Received;
        public long Sent;
        /// <summary>
        /// When true, both getters throw InvalidOperationException instead of returning a count, so
        /// a caller's handling of a counter that has disappeared can be exercised.
        /// </summary>
        public bool Fail;

        public long GetReceivedBytes()
        {
            if (Fail) throw new InvalidOperationException("counter gone");
            return Received;
        }

        public long GetSentBytes()
        {
            if (Fail) throw new InvalidOperationException("counter gone");
            return Sent;
        }
    }

    /// <summary>A connection as the program's adaptors hand it in.</summary>
    public class TestConnection : IConnection
    {
        public string Key = "key";
        public string Name = "name";
        public WideAreaNetworkType Wide;
        public LocalAreaNetworkType Local = LocalAreaNetworkType.LAN;
        public Counters Counters = new Counters();

        public IGetBandwidthStatistics GetNetworkInterfaceStatistics() { return Counters; }
        public WideAreaNetworkType GetWideAreaConnectionType() { return Wide; }
        public LocalAreaNetworkType GetLocalAreaConnectionType() { return Local; }
        public string GetConnectionKey() { return Key; }
        public string GetGateWayIPAddress() { return "0.0.0.0"; }
        public string GateWayMACAddress() { return "00-00-00-00-00-00"; }
        public string GetName() { return Name; }
    }

    /// <summary>A system whose clock the test sets, in DateTime ticks.</summary>
    public class TestSystem : ISystem
    {
        /// <summary>
        /// Starting instant in DateTime ticks; a test moves the clock by assigning a new ticks
        /// value, for example adding TimeSpan.TicksPerSecond for one second.
        /// </summary>
        public long Now = new DateTime(2026, 1, 1).Ticks;
        public string User = "user";
        /// <summary>
        /// A fresh file name under the temp folder for each instance, so every TestSystem points at
        /// its own database path.
        /// </summary>
        public string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");

        public long GetCurrentTime() { return Now; }
        public ulong GetSessionNo() { return 1; }
        public string GetUserName() { return User; }
        public Guid CreateGUID() { return Guid.NewGuid(); }
        public string GetDataBasePath() { return Path; }
    }

    public static class Trace
    {
        public static readonly List<string> Lines = new List<string>();

        public static ITraceFactory Factory = TraceFactory.Create((m, a) =>
        {
            lock (Lines)
            {
                // A message without arguments is stored as is, so braces in it never reach
                // string.Format and cannot raise a FormatException.
                Lines.Add(a == null || a.Length == 0 ? m : string.Format(m, a));
            }
        });

        /// <summary>Runs the current thread's dispatcher until done() holds or the time is over.</summary>
        public static bool Pump(Func<bool> done, int milliseconds)
        {
            var frame = new DispatcherFrame();
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // Every 20 ms the tick re-evaluates the condition and the deadline, and setting
            // Continue to false ends PushFrame; because the check runs only on ticks, the wait can
            // overrun the limit by up to one interval.
            var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(20), DispatcherPriority.Normal,
                (s, e) => frame.Continue = !done() && DateTime.Now < end, Dispatcher.CurrentDispatcher);
            timer.Start();
            Dispatcher.PushFrame(frame);
            timer.Stop();
            // Evaluated once more after the frame exits, so the result says whether the condition
            // holds rather than whether the time ran out.
            return done();
        }
    }
}
