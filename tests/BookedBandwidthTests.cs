/*
 * Checks the booked-bandwidth adaptor two ways: against an in-memory TAHMAppModel, and against
 * fake token and access servers. Model reports connection and router records into the model's info
 * component, and Wan, Home and Router build the records that the checks combine. The online-state
 * and router checks only read the model. The login check runs inside EntryDomain.Run and reads
 * values back through a second TAHMConfiguration. The analysis check starts StsServer and
 * Soap2AccessServer, writes their URLs into a temporary config file passed to EntryDomain.Run, and
 * then checks successful, missing-line, refused and denied results.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Fendavel.BookedBandwidth;
using Fendavel.MInfraIS2.Info;
using Fendavel.TAHM.BookedBandwidthAdaptor;
using MVShared.Model;
using TAHM.Model;
using Xunit;

namespace TAHM.Tests
{
    public class BookedBandwidthTests
    {
        /// <summary>
        /// Builds a fresh model and reports the given connections with one TR-064 router, serial
        /// "R1", 2500 up and 16000 down. RAS entries and WLAN BSSIDs are empty. routerConnected
        /// sets only the router's WAN flag, so the same connections can be tested with the router's
        /// line up or down.
        /// </summary>
        private static TAHMAppModel Model(bool routerConnected, params CMIOB_Connection[] connections)
        {
            TAHMAppModel model = TAHMAppModel.Create(Trace.Factory);
            model.GetMInfraISClientInfoMain().Report(connections,
                new[] { new CMIOB_TR64Router { Serialnumber = "R1", IsTR064 = true, IsWANConnected = routerConnected, UpstreamBitRate = 2500, DownstreamBitRate = 16000 } },
                new CMIOB_RASEntry[0], new CMIOB_WLanBssid[0]);
            return model;
        }

        /// <summary>
        /// Both the http and reliable internet flags follow up. HttpConnectionRef "home" matches
        /// Home's hash key, and BestConnectionRtrRef "R1" matches the router serial, which is how
        /// this record links to the other two.
        /// </summary>
        private static CMIOB_Connection Wan(bool up)
        {
            return new CMIOB_Connection { eConnectionType = ConnectionType.BDA_TYPE_WAN, bHttpINetAvailable = up, ReliableINetAvailable = up,
                                          WANConnData = new CMIOB_WANConnData { HttpConnectionRef = "home", BestConnectionRtrRef = "R1", WANIPAddress = "198.51.100.4" } };
        }

        /// <summary>
        /// WLAN record keyed "home" on device "box"; Wan refers to it through HttpConnectionRef.
        /// </summary>
        private static readonly CMIOB_Connection Home = new CMIOB_Connection { eConnectionType = ConnectionType.BDA_TYPE_WLAN, eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = "home", WLANorRtrDeviceID = "box" };
        private static readonly CMIOB_Connection Router = new CMIOB_Connection { eConnectionType = ConnectionType.INETandROUTER, RtrSerialnumber_Key = "R1", isSignaled = true, RtrIsWANConnected = true, WLANorRtrDeviceID = "box" };

        [Fact]
        public void SystemInfoTellsTheOnlineStateAndAddress()
        {
            // With no connections at all the state is NEITHER, not OFFLINE. OFFLINE needs a WAN
            // record whose internet flags are false.
            Assert.Equal(OnlineState.NEITHER, SystemInfo.Create(Trace.Factory.GetDebugTracer(), Model(true)).AreWeOnline());
            Assert.Equal(OnlineState.OFFLINE, SystemInfo.Create(Trace.Factory.GetDebugTracer(), Model(true, Home, Wan(false))).AreWeOnline());
            ISystemInfo online = SystemInfo.Create(Trace.Factory.GetDebugTracer(), Model(true, Home, Wan(true)));
            Assert.Equal(OnlineState.ONLINE, online.AreWeOnline());
            // The address returned is the WANIPAddress from Wan's data.
            Assert.Equal("198.51.100.4", online.GetIpAddress());
        }

        [Fact]
        public void RouterBitRatesComeFromTheRouterBehindTheDefaultConnection()
        {
            ITR64RouterInformation info = TR64Info.Create(Trace.Factory.GetDebugTracer(), Model(true, Home, Router, Wan(true)));
            Assert.True(info.ConnectedToTR64Router());
            // Both rates come straight from the router report in Model: 2500 up and 16000 down,
            // read as longs.
            Assert.Equal(new[] { 2500L, 16000L }, new[] { info.GetUpstreamBitRate(), info.GetDownstreamBitRate() });

            // Same records, but the router's own WAN flag is false. The router then counts as not
            // connected, and asking it for a rate throws InvalidOperationException.
            ITR64RouterInformation offline = TR64Info.Create(Trace.Factory.GetDebugTracer(), Model(false, Home, Router, Wan(true)));
            Assert.False(offline.ConnectedToTR64Router());
            Assert.Throws<InvalidOperationException>(() => offline.GetUpstreamBitRate());
            // Without the Router record the router report is not matched, so the answer is false
            // even though routerConnected is true.
            Assert.False(TR64Info.Create(Trace.Factory.GetDebugTracer(), Model(true, Home, Wan(true))).ConnectedToTR64Router());
        }

        [Fact]
        public void LoginsAndTheLastAnalysisAreKeptInTheConfiguration()
        {
            EntryDomain.Run(() =>
            {
                IConfiguration configuration = TAHMConfiguration.Create();
                IBookedBandwidthLogin logins = BandwidthLoginData.Create(Trace.Factory.GetDebugTracer(), configuration);
                IDataPersistence persistence = DataPersistence.Create(Trace.Factory.GetDebugTracer(), configuration);
                // A freshly created configuration has no bandwidth login, no other logins and no
                // stored analysis.
                Assert.False(logins.DoWeHaveLoginData());
                Assert.False(logins.DoOtherSELROLIALoginsExist());
                Assert.False(persistence.DoWeHaveOldData());

                configuration.MedienCenterUser = "mc";
                configuration.MedienCenterLoginStatus = SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
                configuration.MeineDiensteUser = "md";
                configuration.MeineDiensteLoginStatus = SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
                // MeineDienste ("md") is listed before MedienCenter ("mc") even though it was set
                // second, so index 1 below picks "mc".
                Assert.Equal(new[] { "md", "mc" }, logins.GetListOfPossibleUserData().Select(l => l.UserName));
                logins.SaveUserLoginDataForBandwidthAnalysis(logins.GetListOfPossibleUserData()[1]);
                Assert.True(logins.DoWeHaveLoginData());
                Assert.Equal("mc", logins.GetLoginPair().UserName);

                // A new configuration and a new DataPersistence read the analysis back, so the
                // values must have gone through the configuration rather than this persistence
                // object. Result supplies VDSL, 40000, 100000 and true.
                persistence.SaveNewAnalysis(new Result());
                IConfiguration reread = TAHMConfiguration.Create();
                IAnalysisResultVector old = DataPersistence.Create(Trace.Factory.GetDebugTracer(), reread).GetOldAnalysisData();
                Assert.Equal(new object[] { "VDSL", 40000L, 100000L, true }, new object[] { old.AccessMediumType, old.UpstreamSpeed, old.DownStreamSpeed, old.FastPathEnabled });
                // LastCheckDate is set when the analysis is saved; up to 60 seconds of delay is
                // allowed.
                Assert.InRange((DateTime.Now - persistence.LastCheckDate()).TotalSeconds, 0, 60);
            });
        }

        /// <summary>
        /// Fixed analysis result: successful, NO_ERROR, VDSL, 40000 up, 100000 down, fast path on.
        /// </summary>
        [Serializable]
        private class Result : IAnalysisResultVector
        {
            public bool WasAnalysisSuccessful() { return true; }
            public BandwidthAnalysisError GetAnalysisError() { return BandwidthAnalysisError.NO_ERROR; }
            public string AccessMediumType { get { return "VDSL"; } }
            public long UpstreamSpeed { get { return 40000; } }
            public long DownStreamSpeed { get { return 100000; } }
            public bool FastPathEnabled { get { return true; } }
        }

        [Fact]
        public void AnalysisFetchesTheBookedLineThroughTheSignOn()
        {
            // Reads a private static string field of Soap2AccessLoginManager by reflection, so the
            // fake servers use the same service ID and domain as the client. If the field is
            // missing, GetField returns null and the GetValue call throws NullReferenceException.
            Func<string, string> secret = name => (string)typeof(Soap2AccessLoginManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string serviceId = secret("_serviceID");
            var sts = new StsServer.StsServer(0);
            // The token server accepts this account and password for the registered service;
            // sts.Url goes into the config file below.
            sts.Passwords["anna@" + secret("_domain")] = "geheim";
            sts.Services.Add(serviceId);
            // The access server shares the token server's password table and service ID.
            var access = new Soap2AccessServer.Soap2AccessServer(0, serviceId, sts.Passwords);
            // Lines are keyed by address. The assertions below expect the row ending in "0" to
            // report fast path on, and the row ending in "1" to report it off.
            access.Line("198.51.100.4", "ADSL2+", "1024", "16000", "0");
            access.Line("198.51.100.5", "ADSL", "512", "6000", "1");
            // The appSettings keys Soap2AccessTokenServiceURL and Soap2AccessServiceURL point the
            // client at the two fakes. The file is passed as the third argument to each
            // EntryDomain.Run.
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><appSettings><add key='Soap2AccessTokenServiceURL' value='" + sts.Url + "' />"
                + "<add key='Soap2AccessServiceURL' value='" + access.Url + "' /></appSettings></configuration>");
            try
            {
                EntryDomain.Run(() =>
                {
                    IConfiguration configuration = TAHMConfiguration.Create();
                    configuration.BandbreitenAnalyseUser = "anna@example.org";
                    configuration.BandbreitenAnalysePassword = "geheim";
                    ILoginData login = BandwidthLoginData.Create(Trace.Factory.GetDebugTracer(), configuration).GetLoginPair();
                    IBrirenixServices services = Soap2AccessLoginManager.Create(Trace.Factory);

                    // Logging in for the first line's address gives NO_ERROR, and collecting
                    // returns that line: ADSL2+, 1024 up, 16000 down, fast path on.
                    IBrirenixBandwidthService service = services.LoginToBrirenixBandwidthService(login, "198.51.100.4");
                    Assert.Equal(BandwidthLoginResultError.NO_ERROR, service.GetLoginResult());
                    IAnalysisResultVector line = service.CollectBandwidthInformationFromBrirenixService();
                    Assert.Equal(new object[] { true, "ADSL2+", 1024L, 16000L, true },
                        new object[] { line.WasAnalysisSuccessful(), line.AccessMediumType, line.UpstreamSpeed, line.DownStreamSpeed, line.FastPathEnabled });
                    Assert.False(services.LoginToBrirenixBandwidthService(login, "198.51.100.5").CollectBandwidthInformationFromBrirenixService().FastPathEnabled);

                    // No line is registered for this address, so the login still works but
                    // collecting reports SOAP_ApplicationError.
                    Assert.Equal(BandwidthAnalysisError.SOAP_ApplicationError,
                        services.LoginToBrirenixBandwidthService(login, "198.51.100.9").CollectBandwidthInformationFromBrirenixService().GetAnalysisError());
                    // A new login pair is built after the password changes. The refused service
                    // still answers the collect call, with XML_SomeKindOfError instead of an
                    // exception.
                    configuration.BandbreitenAnalysePassword = "falsch";
                    IBrirenixBandwidthService refused = services.LoginToBrirenixBandwidthService(
                        BandwidthLoginData.Create(Trace.Factory.GetDebugTracer(), configuration).GetLoginPair(), "198.51.100.4");
                    Assert.Equal(BandwidthLoginResultError.AUTH_FAILURE, refused.GetLoginResult());
                    Assert.Equal(BandwidthAnalysisError.XML_SomeKindOfError, refused.CollectBandwidthInformationFromBrirenixService().GetAnalysisError());
                }, null, config);

                // With the access server's Profile changed and Login's bare user name, the request
                // is answered with SOAP_UserDeniesRequest.
                access.Profile = "other";
                EntryDomain.Run(() =>
                {
                    ILoginData login = new Login();
                    IAnalysisResultVector denied = Soap2AccessLoginManager.Create(Trace.Factory).LoginToBrirenixBandwidthService(login, "198.51.100.4")
                        .CollectBandwidthInformationFromBrirenixService();
                    Assert.Equal(BandwidthAnalysisError.SOAP_UserDeniesRequest, denied.GetAnalysisError());
                }, null, config);
            }
            finally
            {
                // Runs even when an assertion fails, so both servers are always disposed.
                sts.Dispose();
                access.Dispose();
            }
        }

        /// <summary>
        /// Fixed login pair with a user name that has no domain part.
        /// </summary>
        [Serializable]
        private class Login : ILoginData
        {
            public string UserName { get { return "anna"; } }
            public string Password { get { return "geheim"; } }
        }
    }
}
