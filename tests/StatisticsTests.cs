/*
 * Exercises the connection statistics database through its interface. Repeated SignalConnection
 * calls open and extend a session, and SignalConnectionEnd or a switch to another key closes it.
 * SaveDatabase persists the sessions, and a second instance built over the same test system reads
 * them back. The only clock is the test system's Now, which the tests move by hand, so start times
 * and durations can be checked exactly. The helpers build the database for the system's current
 * user, collect query results, and drive one complete session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fendavel.Statistics.ConnectionsDatabase;
using Fendavel.Transferrate;
using Xunit;

namespace TAHM.Tests
{
    public class StatisticsTests
    {
        /// <summary>
        /// Each call builds a fresh database over the same TestSystem, so a later instance sees
        /// what an earlier one saved, and the system's User decides whose records are visible.
        /// </summary>
        private static IStatisticsDatabase Manager(TestSystem system)
        {
            return DatabaseManager.Create(Trace.Factory, system.User, system, ConnectionTable.Create(Trace.Factory));
        }

        /// <summary>
        /// The four flags select wired, wireless, ISDN and hotspot records; results arrive through
        /// a callback, possibly in several batches, and are appended in arrival order.
        /// </summary>
        private static List<ConnectionRecord> Query(IStatisticsDatabase db, bool wired, bool wireless, bool isdn, bool hotspot)
        {
            var result = new List<ConnectionRecord>();
            db.DoQuery(wired, wireless, isdn, hotspot, records => result.AddRange(records));
            return result;
        }

        /// <summary>
        /// The first signal opens the session at the current clock and the second, after the clock
        /// moves and the counters grow by 100 sent and 1000 received, updates end time and volumes
        /// before the end signal closes it; five calls of ten minutes give back-to-back sessions at
        /// minutes 0–10, 10–20, 20–30, 30–40 and 40–50 from the clock's start.
        /// </summary>
        private static void Session(IStatisticsDatabase db, TestSystem system, TestConnection connection, long minutes)
        {
            db.SignalConnection(connection);
            system.Now += TimeSpan.FromMinutes(minutes).Ticks;
            connection.Counters.Sent += 100;
            connection.Counters.Received += 1000;
            db.SignalConnection(connection);
            db.SignalConnectionEnd();
        }

        [Fact]
        public void SessionsAreRecordedClosedAndSaved()
        {
            var system = new TestSystem();
            var changes = new List<string>();
            using (IStatisticsDatabase db = Manager(system))
            {
                // The expected list later shows one event for the first signal and one for the
                // switch to wlan, while repeating the lan signal raises none.
                db.ConnectionChanged += (s, e) => changes.Add(e.NewConnection.GetName());
                var lan = new TestConnection { Key = "lan", Name = "Ethernet" };
                var wlan = new TestConnection { Key = "wlan", Name = "Home", Local = LocalAreaNetworkType.WLAN };

                db.SignalConnection(lan);
                // Read after the first signal, since that call stamps the session with the clock's
                // current value.
                long start = system.Now;
                system.Now += 10;
                lan.Counters.Sent = 300;
                lan.Counters.Received = 5000;
                db.SignalConnection(lan);
                // The open session already reflects the second signal: its end is start + 10 and
                // its volumes are the counters as last seen.
                ConnectionRecord current = db.GetRecordForCurrentSession();
                Assert.Equal(new object[] { "lan", start, start + 10, 300L, 5000L },
                    new object[] { current.ConnectionKey, current.StartTime, current.EndTime, current.UploadedVolumeInBytes, current.DownloadVolumeInBytes });

                system.Now += 10;
                // Signalling a different key closes the lan session at this clock value, 20 ticks
                // after its start, and opens one for wlan.
                db.SignalConnection(wlan);
                system.Now += 10;
                // Received changes before the end signal, and the reloaded wlan record holds 70,
                // so the closing call reads the counters one last time.
                wlan.Counters.Received = 70;
                db.SignalConnectionEnd();
                Assert.Null(db.GetRecordForCurrentSession());
                db.SaveDatabase();
            }

            Assert.Equal(new[] { "Ethernet", "Home" }, changes);
            using (IStatisticsDatabase reloaded = Manager(system))
            {
                // Sorting by start time keeps the assertions independent of the order in which
                // records come back.
                var records = Query(reloaded, true, true, true, true).OrderBy(r => r.StartTime).ToList();
                Assert.Equal(new[] { "lan", "wlan" }, records.Select(r => r.ConnectionKey));
                // lan ran from start to start + 20 and was closed by the switch; wlan ran from
                // start + 20 to start + 30.
                Assert.Equal(20, records[0].Duration);
                Assert.Equal(70, records[1].DownloadVolumeInBytes);
                Assert.Equal(10, records[1].Duration);
            }
        }

        [Fact]
        public void ChangedLocalTypeOnTheSameKeyIsSignalledAndRecorded()
        {
            var system = new TestSystem();
            var changes = 0;
            using (IStatisticsDatabase db = Manager(system))
            {
                db.ConnectionChanged += (s, e) => changes++;
                var connection = new TestConnection { Key = "router" };
                db.SignalConnection(connection);
                // Same key with different local and wide types counts as a change, giving the
                // second event, and the open record takes the new types.
                db.SignalConnection(new TestConnection { Key = "router", Local = LocalAreaNetworkType.WLAN, Wide = WideAreaNetworkType.DSL });

                Assert.Equal(2, changes);
                Assert.Equal(LocalAreaNetworkType.WLAN, db.GetRecordForCurrentSession().LocalConnectionType);
                Assert.Equal(WideAreaNetworkType.DSL, db.GetRecordForCurrentSession().WideConnectionType);
            }
        }

        [Fact]
        public void QueriesFilterByKindTimeAndUserAndOldRecordsAreCleared()
        {
            var system = new TestSystem();
            using (IStatisticsDatabase db = Manager(system))
            {
                Session(db, system, new TestConnection { Key = "wired" }, 10);
                Session(db, system, new TestConnection { Key = "wireless", Local = LocalAreaNetworkType.WLAN }, 10);
                Session(db, system, new TestConnection { Key = "isdn", Local = LocalAreaNetworkType.Undefined, Wide = WideAreaNetworkType.ISDN_Analog }, 10);
                Session(db, system, new TestConnection { Key = "hotspot", Local = LocalAreaNetworkType.WLAN, Wide = WideAreaNetworkType.HOTSPOT }, 10);
                Session(db, system, new TestConnection { Key = "routed", Local = LocalAreaNetworkType.WLAN, Wide = WideAreaNetworkType.DSL }, 10);

                // The single-flag results show that a HOTSPOT wide type outweighs a WLAN local
                // type, and that WLAN with DSL ("routed") matches none of the four flags.
                Func<bool, bool, bool, bool, IEnumerable<string>> keys = (a, b, c, d) => Query(db, a, b, c, d).Select(r => r.ConnectionKey).OrderBy(k => k);
                Assert.Equal(new[] { "wired" }, keys(true, false, false, false));
                Assert.Equal(new[] { "wireless" }, keys(false, true, false, false));
                Assert.Equal(new[] { "isdn" }, keys(false, false, true, false));
                Assert.Equal(new[] { "hotspot" }, keys(false, false, false, true));
                Assert.Empty(keys(false, false, false, false));

                // Minutes 15 to 35 contain only the isdn session (20–30) in full; wireless (10–20)
                // and hotspot (30–40) merely overlap the span and are left out.
                var from = new DateTime(2026, 1, 1).AddMinutes(15);
                var inSpan = new List<ConnectionRecord>();
                db.DoQuery(true, true, true, true, from, from.AddMinutes(20), records => inSpan.AddRange(records));
                Assert.Equal(new[] { "isdn" }, inSpan.Select(r => r.ConnectionKey));

                // Records starting before the cutoff are removed, including wireless, which ended
                // after it; routed is missing afterwards only because no flag selects it.
                db.ClearOldRecords(from);
                Assert.Equal(new[] { "hotspot", "isdn" }, keys(true, true, true, true));
            }

            // The same system with another user yields a database that sees none of the first
            // user's records.
            system.User = "other";
            using (IStatisticsDatabase other = Manager(system))
            {
                Assert.Empty(Query(other, true, true, true, true));
            }
        }
    }
}
