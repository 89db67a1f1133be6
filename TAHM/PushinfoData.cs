/*
 * Answers the system-state questions that the push notification generator asks when it matches
 * notifications. Counts, login states and the last downstream rate come from the configuration on
 * every call. Connection and router answers query the model's current connection objects each
 * time, so nothing is cached. Several answers are constant false.
 */
using System;
using System.Linq;
using Fendavel.CommonUtils;
using Fendavel.MInfraIS2.Info;
using MVShared.Model;
using NotificationSystem;

namespace TAHM
{
    /// <summary>
    /// The system state the push-info generator matches notifications on, answered from the configuration
    /// and from the connection objects the model holds. What the program does not know of (shares,
    /// printers, hotspot logins, bridges, powerline adapters) is answered as absent.
    /// </summary>
    public class PushinfoData : IPushinfoDataCallback
    {
        #region Members

        /// <summary>
        /// Source of the start count, the login states and the last downstream rate.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Provides the MInfraIS client info whose connection and router objects are queried.
        /// </summary>
        private readonly ITAHMAppModelMain _model;

        #endregion

        #region Constructors

        private PushinfoData(IConfiguration configuration, ITAHMAppModelMain model)
        {
            // Both dependencies are checked once here, so the methods below use them without
            // further checks.
            ParameterTester.TestObjectArgumentsOnNull(configuration, model);
            _configuration = configuration;
            _model = model;
        }

        public static IPushinfoDataCallback Create(IConfiguration configuration, ITAHMAppModelMain model)
        {
            return new PushinfoData(configuration, model);
        }

        #endregion

        #region IPushinfoDataCallback

        public SystemStateOS GetOS()
        {
            Version version = Environment.OSVersion.Version;
            // Any non-NT platform, or any version above 6.1, maps to WinFut; 6.2 gives WinFut,
            // while 6.1 passes through to Win7.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || version.Major > 6 || (version.Major == 6 && version.Minor > 1))
            {
                return SystemStateOS.WinFut;
            }
            // 5.x gives WinXP, 6.0 gives WinVista and 6.1 gives Win7.
            return version.Major == 5 ? SystemStateOS.WinXP : version.Minor == 0 ? SystemStateOS.WinVista : SystemStateOS.Win7;
        }

        public decimal GetNetzmanagerVersion()
        {
            Version version = typeof(PushinfoData).Assembly.GetName().Version;
            // Uses only major and minor, as major plus minor tenths; assembly version 3.2 gives
            // 3.2m.
            return version.Major + version.Minor / 10m;
        }

        public string GetCurrentUser()
        {
            return Environment.UserName;
        }

        public bool ShowMasterNotifOnly()
        {
            return false;
        }

        public bool MedienCenterLoginStatusValidated()
        {
            // Only SUCCESSFUL counts; NOT_VERIFIED and every other status give false.
            return _configuration.MedienCenterLoginStatus == SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
        }

        public bool MeineDiensteLoginStatusValidated()
        {
            return _configuration.MeineDiensteLoginStatus == SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
        }

        public bool HotspotLoginDataExists()
        {
            return false;
        }

        public ulong NumberOfNetzmanagerStarts()
        {
            return _configuration.NumberOfNetzmanagerStarts;
        }

        public bool IsFirstUse()
        {
            // The configuration's Create has already counted this start, so the first start reads
            // 1 and gives true; 0, when nothing is stored, also gives true.
            return _configuration.NumberOfNetzmanagerStarts <= 1;
        }

        public bool UserCreatedWLanProfileExists()
        {
            // True for any WLAN connection object that the model holds.
            return Connections(ConnectionType.BDA_TYPE_WLAN).Any();
        }

        public bool UserCreatedHotspotProfileExists()
        {
            MInfraISClientInfoMain info = _model.GetMInfraISClientInfoMain();
            // Looks up each WLAN connection's BSSID by adapter GUID and SSID; a null lookup counts
            // as not a hotspot.
            return Connections(ConnectionType.BDA_TYPE_WLAN).Any(c => info.GetWLanBssid(c.AdapterGUID, c.WLANSSID)?.IsHotspot == true);
        }

        public bool ActiveLANConnectionExists()
        {
            return Connections(ConnectionType.BDA_TYPE_LAN).Any();
        }

        public bool NetworkShareExists()
        {
            return false;
        }

        public bool LocalShareExists()
        {
            return false;
        }

        public bool UserCreatedLocalShareExists()
        {
            return false;
        }

        public bool SpeedportRouterExists()
        {
            // True as soon as the model holds any TR64 router object.
            return _model.GetMInfraISClientInfoMain().GetTR64RouterObjects().Any();
        }

        public bool SpeedportBridgeExists()
        {
            return false;
        }

        public bool SpeedportPowerlanExists()
        {
            return false;
        }

        public bool NetworkPrinterExists()
        {
            return false;
        }

        /// <summary>
        /// The class of the last analysed downstream rate in kbit/s; undefined before any analysis.
        /// </summary>
        public SystemStateBandwidth GetBookedBandwidth()
        {
            long down = _configuration.LastDownstream;
            // Upper bounds are inclusive: 16000 gives _16M, 16001 gives _25M, above 50000 gives
            // _Hi, and 0 or a negative value gives _Undef.
            return down <= 0 ? SystemStateBandwidth._Undef : down <= 1000 ? SystemStateBandwidth._1M : down <= 6000 ? SystemStateBandwidth._6M
                 : down <= 16000 ? SystemStateBandwidth._16M : down <= 25000 ? SystemStateBandwidth._25M : down <= 50000 ? SystemStateBandwidth._50M
                 : SystemStateBandwidth._Hi;
        }

        #endregion

        #region Methods

        private System.Collections.Generic.IEnumerable<CMIOB_Connection> Connections(ConnectionType type)
        {
            // The filter runs lazily, each time a caller enumerates it, against the model's
            // connection objects at that moment.
            return _model.GetMInfraISClientInfoMain().GetConnectionObjects().Where(c => c.eConnectionType == type);
        }

        #endregion
    }
}
