/*
 * Checks the connection factory, the statistics adaptor, the app model and the configuration using
 * hand-built connection info objects. Model reports a fixed set of router R1, RAS entries phone
 * and dsl and one hotspot, plus whatever connections a test passes. The factory and the adaptor
 * read through that model, so the keys given to Ras and Wan must match those entries. Wan stands
 * for the WAN state: a key says which connection carries internet, and null says none. Session
 * timing is driven by advancing TestSystem.Now between signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp.Ras;
using Fendavel.Statistics.ConnectionsDatabase;
using Fendavel.Transferrate;
using TAHM.Model;
using TAHMNS.Adaptor;
using Xunit;

namespace TAHM.Tests
{
    public class AdaptorTests
    {
        private static CMIOB_Connection Ras(string key)
        {
            // The connection key, the hash key and the RAS entry key are all the same string, so
            // the connection finds the Model's RAS entry of that key. The entry name "lo" is what
            // GetName returns below.
            return new CMIOB_Connection { eConnectionType = ConnectionType.BDA_TYPE_RAS, eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = key, RASEntryName = "lo", RASGuidEntry_Key = key };
        }

        private static CMIOB_Connection Wan(string via, string router = null)
        {
            // via is the key of the connection carrying internet. Null gives a WAN object with
            // neither internet nor WANConnData, which the tests use to end a session.
            return new CMIOB_Connection
            {
                eConnectionType = ConnectionType.BDA_TYPE_WAN, eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = "WAN",
                bHttpINetAvailable = via != null, ReliableINetAvailable = via != null,
                WANConnData = via == null ? null : new CMIOB_WANConnData { HttpConnectionRef = via, BestConnectionRtrRef = router, WANIPAddress = "203.0.113.7" },
            };
        }

        private static TAHMAppModel Model(params CMIOB_Connection[] connections)
        {
            TAHMAppModel model = TAHMAppModel.Create(Trace.Factory);
            // Router R1 reports 300 up and 4000 down, the base that router counters add to. The
            // RAS entry types set the WAN type: Phone gives ISDN_Analog and Broadband gives DSL.
            model.GetMInfraISClientInfoMain().Report(connections,
                new[] { new CMIOB_TR64Router { Serialnumber = "R1", WANAccessMode = "Mobile", TR64Up = "300", TR64Down = 4000L } },
                new[] { new CMIOB_RASEntry { Key = "phone", dwType = RasEntryTypes.Phone }, new CMIOB_RASEntry { Key = "dsl", dwType = RasEntryTypes.Broadband } },
                new[] { new CMIOB_WLanBssid { SSID = "Cafe", IsHotspot = true } });
            return model;
        }

        [Fact]
        public void ConnectionObjectsAreMadeForEachKind()
        {
            IConnectionFactory factory = ConnectionFactory.Create(Trace.Factory, Model());

            IConnection phone = factory.CreateConnectionObject(Ras("phone"));
            IConnection dsl = factory.CreateConnectionObject(Ras("dsl"));

            Assert.Equal(new object[] { WideAreaNetworkType.ISDN_Analog, LocalAreaNetworkType.Undefined, "phone", "lo" },
                new object[] { phone.GetWideAreaConnectionType(), phone.GetLocalAreaConnectionType(), phone.GetConnectionKey(), phone.GetName() });
            Assert.Equal(WideAreaNetworkType.DSL, dsl.GetWideAreaConnectionType());
            Assert.True(dsl.GetNetworkInterfaceStatistics().GetReceivedBytes() >= 0);
            // A RAS connection with no matching entry in the model is refused with an
            // ApplicationException, and so is a WAN object.
            Assert.Throws<ApplicationException>(() => factory.CreateConnectionObject(Ras("unknown")));
            Assert.Throws<ApplicationException>(() => factory.CreateConnectionObject(Wan("dsl")));
        }

        [Fact]
        public void RouterConnectionsCountFromTheirBaseValuesAndFollowTheirRouter()
        {
            TAHMAppModel model = Model();
            IConnectionFactory factory = ConnectionFactory.Create(Trace.Factory, model);
            var wlan = new CMIOB_Connection { eConnectionType = ConnectionType.BDA_TYPE_WLAN, eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = "wlan" };

            IConnection routed = factory.CreateTR64Connection(wlan, 100, 1000, "R1");
            IGetBandwidthStatistics counters = routed.GetNetworkInterfaceStatistics();

            // The counters add the router's values to the base values given: 300 + 100 = 400 sent
            // and 4000 + 1000 = 5000 received. The WAN type Mobile comes from R1's access mode.
            Assert.Equal(new object[] { WideAreaNetworkType.Mobile, LocalAreaNetworkType.WLAN, 400L, 5000L },
                new object[] { routed.GetWideAreaConnectionType(), routed.GetLocalAreaConnectionType(), counters.GetSentBytes(), counters.GetReceivedBytes() });
            // The signal for R2 leaves these counters alone. The R1 signal moves them to 500 + 100
            // = 600 and 6000 + 1000 = 7000.
            model.GetMInfraISClientInfoCBImpl().Signal(new CMIOB_TR64Router { Serialnumber = "R2", TR64Up = "9", TR64Down = "9" });
            model.GetMInfraISClientInfoCBImpl().Signal(new CMIOB_TR64Router { Serialnumber = "R1", TR64Up = "500", TR64Down = "6000" });
            Assert.Equal(new[] { 600L, 7000L }, new[] { counters.GetSentBytes(), counters.GetReceivedBytes() });

            // The LAN type is taken from the connection's type when the object is made. A router
            // serial the model does not know is refused.
            wlan.eConnectionType = ConnectionType.BDA_TYPE_LAN;
            Assert.Equal(LocalAreaNetworkType.LAN, factory.CreateTR64Connection(wlan, 0, 0, "R1").GetLocalAreaConnectionType());
            Assert.Throws<ApplicationException>(() => factory.CreateTR64Connection(wlan, 0, 0, "R9"));
        }

        [Fact]
        public void WanSignalsStartSwitchAndEndSessions()
        {
            TAHMAppModel model = Model(Ras("phone"), Ras("dsl"));
            var system = new TestSystem();
            ConnectionTable table = ConnectionTable.Create(Trace.Factory);
            IStatisticsDatabase database = DatabaseManager.Create(Trace.Factory, system.User, system, table);
            var changes = new List<string>();
            database.ConnectionChanged += (s, e) => changes.Add(e.NewConnection.GetConnectionKey());
            TAHMStatisticsAdaptor adaptor = TAHMStatisticsAdaptor.Create(Trace.Factory, database, ConnectionFactory.Create(Trace.Factory, model), model);

            // A RAS signal on its own opens no session.
            adaptor.NewConnectionSignalled(Ras("phone"));
            Assert.Null(database.GetRecordForCurrentSession());
            adaptor.NewConnectionSignalled(Wan("phone"));
            // The repeated WAN signal for phone 5 ticks later starts no second session. Changes
            // holds phone once, and phone's recorded duration of 5 counts from the first signal to
            // the switch to dsl.
            system.Now += 5;
            adaptor.NewConnectionSignalled(Wan("phone"));
            Assert.Equal("phone", database.GetRecordForCurrentSession().ConnectionKey);

            adaptor.NewConnectionSignalled(Wan("dsl"));
            Assert.Equal("dsl", database.GetRecordForCurrentSession().ConnectionKey);
            system.Now += 5;
            // The first signal without internet ends dsl 5 ticks after it began. The second, 5
            // ticks later, changes nothing, so dsl also records 5 and not 10.
            adaptor.NewConnectionSignalled(Wan(null));
            system.Now += 5;
            adaptor.NewConnectionSignalled(Wan(null));

            Assert.Null(database.GetRecordForCurrentSession());
            Assert.Equal(new[] { "phone", "dsl" }, changes);
            Assert.Equal(new[] { "phone:5", "dsl:5" }, table.AsEnumerable().OrderBy(r => r.StartTime).Select(r => r.ConnectionKey + ":" + r.Duration));

            // A WAN signal after the session ended opens a new one and raises ConnectionChanged a
            // third time. The signal carrying router R1 and the no-internet signal that follow
            // leave no current session.
            adaptor.NewConnectionSignalled(Wan("phone"));
            Assert.Equal(3, changes.Count);
            adaptor.NewConnectionSignalled(Wan("phone", "R1"));
            adaptor.NewConnectionSignalled(Wan(null));
            Assert.Null(database.GetRecordForCurrentSession());
            // KeepAlive keeps the adaptor reachable up to this point, past its last direct use.
            GC.KeepAlive(adaptor);
        }

        [Fact]
        public void ModelAnswersFromTheWanObject()
        {
            // With no WAN object the model cannot tell, so the answer is null rather than false.
            Assert.Null(Model().IsINetAvailable());
            Assert.False(Model(Ras("dsl"), Wan(null)).IsINetAvailable());
            Assert.Null(Model(Ras("dsl"), Wan(null)).GetDefaultInetConnection());

            TAHMAppModel online = Model(Ras("dsl"), Wan("dsl"));
            Assert.True(online.IsINetAvailable());
            // The default connection is the reported one whose key matches the WAN object's
            // HttpConnectionRef, and the WAN IP comes from its WANConnData.
            Assert.Equal("dsl", online.GetDefaultInetConnection().eConnectionTypeSNrOrBSSIDOrMACOrRuidHash);
            Assert.Equal("203.0.113.7", online.GetCurrentWANIPAddress());
        }

        [Fact]
        public void ShutdownEndsTheDispatcherLoopWithItsCode()
        {
            int code = 0;
            var thread = new System.Threading.Thread(() =>
            {
                TAHMAppModel model = TAHMAppModel.Create(Trace.Factory);
                // ShutdownApp is called before Dispatcher.Run on this same thread, yet Run must
                // still return and leave ExitCode at 7. The 5 s Join turns a loop that never ends
                // into a failure instead of a hung test.
                model.ShutdownApp(7);
                System.Windows.Threading.Dispatcher.Run();
                code = model.ExitCode;
            });
            thread.Start();
            Assert.True(thread.Join(5000));
            Assert.Equal(7, code);
        }

        [Fact]
        public void ConfigurationCountsStartsAndKeepsItsValues()
        {
            // Each run of the test gets a fresh folder under the temp path, so the first run
            // starts from nothing and counts 1 start.
            string home = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tahm-tests", Guid.NewGuid().ToString("N"));
            EntryDomain.Run(() =>
            {
                MVShared.Model.IConfiguration configuration = TAHMConfiguration.Create();
                Assert.Equal(1UL, configuration.NumberOfNetzmanagerStarts);
                Assert.Equal(DateTime.MinValue, configuration.LastBandbreitenAnalyse);
                configuration.LastBandbreitenAnalyse = new DateTime(2026, 3, 4, 5, 6, 7);
                // 12345678901 is beyond the range of int, so reading it back checks that the whole
                // value is kept.
                configuration.LastUpstream = 12345678901;
                configuration.MeineDiensteLoginStatus = MVShared.Model.SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
            }, home);
            // The second run uses the same home folder, so it sees the count raised to 2 and the
            // values the first run set. MedienCenterUser was never set, so it stays null.
            EntryDomain.Run(() =>
            {
                MVShared.Model.IConfiguration configuration = TAHMConfiguration.Create();
                Assert.Equal(2UL, configuration.NumberOfNetzmanagerStarts);
                Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), configuration.LastBandbreitenAnalyse);
                Assert.Equal(12345678901, configuration.LastUpstream);
                Assert.Equal(MVShared.Model.SELROLIAServicesLoginVerificationStatus.SUCCESSFUL, configuration.MeineDiensteLoginStatus);
                Assert.Null(configuration.MedienCenterUser);
            }, home);
        }
    }
}
