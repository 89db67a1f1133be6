/*
 * Turns connection records from the client info model into IConnection objects for the statistics
 * database. CreateConnectionObject chooses the wide type, local type, statistics source and name
 * from the record's connection type, using the helpers to look up RAS entries, WLAN BSSIDs and
 * operating-system network interfaces. CreateTR64Connection instead pairs a LAN or WLAN record
 * with a TR-064 router found by serial number, and with a router-fed statistics source that is
 * given upload and download base values. Each lookup helper throws ApplicationException when it
 * finds nothing. The symbol defined on this line keeps the conditional type checks in the helpers
 * compiled in.
 */
#define EXTENDED_CONNECTION_TYPE_CHECK

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using Fendavel.CommonUtils;
using Fendavel.Transferrate;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp.Ras;
using MVShared.Model;


namespace TAHMNS.Adaptor
{

public class ConnectionFactory : IConnectionFactory
{
    #region Members & Fields & Properties

    protected ITrace _tracer;
    protected ITraceFactory _tFactory;
    protected ITAHMAppModelMain _tahmAppModelMain;
    protected DoWithLambdaCatch __catch;

    /// <summary>
    /// Guards only the actions passed to DoLocked.
    /// </summary>
    private object Lock = new object();

    #endregion

    #region Constructors

    private ConnectionFactory(ITraceFactory tFactory, ITAHMAppModelMain tahmAppModelMain)
    {
        ParameterTester.TestObjectArgumentsOnNull(tFactory, tahmAppModelMain);

        _tFactory = tFactory;
        _tracer = tFactory.GetDebugTracer();
        _tahmAppModelMain = tahmAppModelMain;

        // The default handler rethrows whatever reaches it as ApplicationException, with the
        // original exception as the inner one.
        __catch = LambdaCatchCreator.Create(
            ExceptionInfo.Default(
                (Exception e) =>
                {
                    throw new ApplicationException("Catched exception in ConnectionFactory.", e);
                }
                )
            );
    }

    #endregion

    #region Static Methods

    public static IConnectionFactory Create(ITraceFactory tFactory, ITAHMAppModelMain tahmAppModelMain)
    {
        return new ConnectionFactory(tFactory, tahmAppModelMain);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Builds a connection from a RAS, WLAN or LAN record. Any other type, WAN included, throws
    /// ArgumentOutOfRangeException inside the catch wrapper.
    /// </summary>
    public virtual IConnection CreateConnectionObject(CMIOB_Connection cmiob)
    {
        IConnection retVal = null;

        __catch.Invoke(
            () =>
            {
                switch (cmiob.eConnectionType)
                {
                    case ConnectionType.BDA_TYPE_RAS:
                        // Arguments are evaluated left to right, so the RAS entry lookup runs
                        // before the interface lookup, and a failure in either throws before any
                        // adapter exists. The wide type follows the RAS entry type, the interface
                        // is matched by RAS entry name, and that name also becomes the connection
                        // name.
                        retVal = ConnectionAdapter.Create(_tFactory,
                                                          GetWideForRAS(FindRASEntryForCMIOB(cmiob)),
                                                          LocalAreaNetworkType.Undefined,
                                                          NetworkStatisticsAdaptor.Create(FindRASNetworkInterfaceForCMIOB(cmiob), _tracer),
                                                          cmiob.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash,
                                                          "0.0.0.0",
                                                          "00-00-00-00-00-00",
                                                          cmiob.RASEntryName);
                        break;

                    case ConnectionType.BDA_TYPE_WLAN:
                        // The hotspot flag of the matching BSSID decides between HOTSPOT and
                        // Undefined, and the WLAN profile becomes the name.
                        retVal = ConnectionAdapter.Create(_tFactory,
                                                          IsHotspotConnection(cmiob) ? WideAreaNetworkType.HOTSPOT : WideAreaNetworkType.Undefined,
                                                          LocalAreaNetworkType.WLAN,
                                                          NetworkStatisticsAdaptor.Create(FindLANWLANInterfaceForCMIOB(cmiob), _tracer),
                                                          cmiob.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash,
                                                          "0.0.0.0",
                                                          "00-00-00-00-00-00",
                                                          cmiob.WLANProfile);
                        break;

                    case ConnectionType.BDA_TYPE_LAN:
                        // A wired connection gets no wide type and an empty name;
                        // ConnectionAdapter accepts this because only the key, IP and MAC must be
                        // non-empty.
                        retVal = ConnectionAdapter.Create(_tFactory,
                                                          WideAreaNetworkType.Undefined,
                                                          LocalAreaNetworkType.LAN,
                                                          NetworkStatisticsAdaptor.Create(FindLANWLANInterfaceForCMIOB(cmiob), _tracer),
                                                          cmiob.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash,
                                                          "0.0.0.0",
                                                          "00-00-00-00-00-00",
                                                          "");
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(
                            string.Format("Cannot create IConnection for connection type: {0}", cmiob.eConnectionType));
                }
            },
            new ExceptionInfo[0]);

        return retVal;
    }

    /// <summary>
    /// Unlike CreateConnectionObject, this runs outside the catch wrapper, so lookup failures reach
    /// the caller as they were thrown. routerKey is matched against router serial numbers, and the
    /// two base values go to the router statistics source.
    /// </summary>
    public IConnection CreateTR64Connection(CMIOB_Connection cmiob, long uploadBaseValue, long downloadBaseValue, string routerKey)
    {
        CMIOB_TR64Router router = GetAssociatedTR64Router(routerKey);

        IConnection connection = ConnectionAdapter.Create(_tFactory,
                                                          ExtractWideConnectionType(router),
                                                          DetermineLocalType(cmiob),
                                                          TR64RouterStatisticsAdaptor.Create(_tracer,
                                                                                             router,
                                                                                             _tahmAppModelMain.GetMInfraISClientInfoCBImpl(),
                                                                                             uploadBaseValue,
                                                                                             downloadBaseValue),
                                                          cmiob.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash,
                                                          "0.0.0.0",
                                                          "00-00-00-00-00-00",
                                                          "");
        return connection;
    }

    private WideAreaNetworkType ExtractWideConnectionType(CMIOB_TR64Router router)
    {
        // The router's model, address, type and raw access mode are traced before mapping, so an
        // Undefined result can be matched to its input. For example, "POTS" yields ISDN_Analog.
        _tracer.Writeline("Determining wide connection type for router: {0}::{1}::{2} from value: {3}",
                          router.Modelname, router.LocalIPAddr, router.RouterType, router.WANAccessMode);

        // Access mode strings are compared exactly; any other value, including a different casing,
        // maps to Undefined.
        switch (router.WANAccessMode)
        {
            case "Mobile":
                return WideAreaNetworkType.Mobile;
            case "POTS":
                return WideAreaNetworkType.ISDN_Analog;
            case "DSL":
                return WideAreaNetworkType.DSL;
            default:
                return WideAreaNetworkType.Undefined;
        }
    }

    /// <summary>
    /// Only LAN and WLAN records can be paired with a router here. RAS or any other type throws, so
    /// CreateTR64Connection fails for them.
    /// </summary>
    private LocalAreaNetworkType DetermineLocalType(CMIOB_Connection cmiob)
    {
        switch (cmiob.eConnectionType)
        {
            case ConnectionType.BDA_TYPE_LAN:
                return LocalAreaNetworkType.LAN;
            case ConnectionType.BDA_TYPE_WLAN:
                return LocalAreaNetworkType.WLAN;
            default:
                throw new ApplicationException("Could determine local connection type for cmiob.");
        }
    }

    /// <summary>
    /// Looks the router up by serial number through the client info model and turns a miss into
    /// ApplicationException, so callers never receive null.
    /// </summary>
    private CMIOB_TR64Router GetAssociatedTR64Router(string routerKey)
    {
        CMIOB_TR64Router router = _tahmAppModelMain.GetMInfraISClientInfoMain().GetTR64Router4SerialNumber(routerKey);

        if (router == null)
        {
            throw new ApplicationException("Did not find any TR64 Router for given key!");
        }

        return router;
    }

    /// <summary>
    /// Calls to this method are compiled only where EXTENDED_CONNECTION_TYPE_CHECK is defined at
    /// the call site, as it is at the top of this file. Without the symbol, records of the wrong
    /// type reach the lookups unchecked.
    /// </summary>
    [Conditional("EXTENDED_CONNECTION_TYPE_CHECK")]
    protected void CheckOnConnectionType(CMIOB_Connection cmiob, params ConnectionType[] types)
    {
        // A record whose type is not among the allowed ones throws ArgumentException naming its
        // actual type; for example, a RAS record passed to FindLANWLANInterfaceForCMIOB throws.
        if (!types.Contains(cmiob.eConnectionType))
        {
            throw new ArgumentException(string.Format("CMIOB_Connection is of type: {0}!", cmiob.eConnectionType));
        }
    }

    /// <summary>
    /// Runs act while holding Lock, so actions passed here from different threads never overlap.
    /// </summary>
    protected void DoLocked(Action act)
    {
        lock (Lock)
        {
            act();
        }
    }

    /// <summary>
    /// Phone entries map to ISDN_Analog and Broadband entries to DSL; every other RAS entry type
    /// gives Undefined rather than failing.
    /// </summary>
    protected WideAreaNetworkType GetWideForRAS(CMIOB_RASEntry entry)
    {
        switch (entry.dwType)
        {
            case RasEntryTypes.Phone:
                return WideAreaNetworkType.ISDN_Analog;
            case RasEntryTypes.Broadband:
                return WideAreaNetworkType.DSL;
            default:
                return WideAreaNetworkType.Undefined;
        }
    }

    protected bool IsHotspotConnection(CMIOB_Connection cmiob)
    {
        CheckOnConnectionType(cmiob, ConnectionType.BDA_TYPE_WLAN);

        // The BSSID is found by adapter GUID and SSID. A missing entry throws instead of treating
        // the connection as a non-hotspot.
        CMIOB_WLanBssid bssid = _tahmAppModelMain.GetMInfraISClientInfoMain().GetWLanBssid(cmiob.AdapterGUID, cmiob.WLANSSID);

        if (bssid == null)
        {
            throw new ApplicationException("Could not find signalled WLAN connection");
        }

        return bssid.IsHotspot;
    }

    protected CMIOB_RASEntry FindRASEntryForCMIOB(CMIOB_Connection cmiob)
    {
        CheckOnConnectionType(cmiob, ConnectionType.BDA_TYPE_RAS);

        // A null result throws with the record's RAS GUID key in the message.
        CMIOB_RASEntry entry = _tahmAppModelMain.GetMInfraISClientInfoMain().GetRASEntry(cmiob.RASGuidEntry_Key, true);

        if (entry == null)
        {
            throw new ApplicationException(string.Format("Did not find any RAS entry corresponding to: [{0}]", cmiob.RASGuidEntry_Key));
        }

        return entry;
    }

    protected NetworkInterface FindRASNetworkInterfaceForCMIOB(CMIOB_Connection cmiob)
    {
        CheckOnConnectionType(cmiob, ConnectionType.BDA_TYPE_RAS);

        // An interface matches when either its description or its name equals the RAS entry name.
        return FindNetworkInterface(i => i.Description == cmiob.RASEntryName || i.Name == cmiob.RASEntryName);
    }

    protected NetworkInterface FindLANWLANInterfaceForCMIOB(CMIOB_Connection cmiob)
    {
        CheckOnConnectionType(cmiob, ConnectionType.BDA_TYPE_WLAN, ConnectionType.BDA_TYPE_LAN);

        // LAN and WLAN records are matched by adapter GUID, comparing it with each interface Id
        // parsed as a Guid; a CompareTo result of 0 means the two are equal.
        return FindNetworkInterface(i => 0 == cmiob.AdapterGUID.CompareTo(new Guid(i.Id)));
    }

    private NetworkInterface FindNetworkInterface(Predicate<NetworkInterface> predicate)
    {
        // The interface list is read from the operating system on every call, so it reflects the
        // adapters present at that moment. Find returns the first match in that order.
        List<NetworkInterface> interfaces = new List<NetworkInterface>(NetworkInterface.GetAllNetworkInterfaces());

        NetworkInterface found = interfaces.Find(predicate);

        // No match throws ApplicationException, so NetworkStatisticsAdaptor.Create is never given
        // null from here.
        if (found == null)
        {
            throw new ApplicationException("Could not find interface for Connection!");
        }

        return found;
    }

    #endregion
}

}
