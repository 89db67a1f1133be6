/*
 * Locates the TR-064 capable router behind the current default internet connection and reports its
 * line bit rates. FindRouter first picks a router-type connection that matches the default
 * connection's device ID. It then picks the router object whose serial number matches that
 * connection. The match is cached in _tr64Router at construction and refreshed on each
 * ConnectedToTR64Router call. The bit-rate getters read only the cached router and throw when it
 * is null.
 */
using System;
using System.Collections.Generic;

using Fendavel.BookedBandwidth;
using Fendavel.CommonUtils;
using Fendavel.MInfraIS2.Info;

using MVShared.Model;

namespace Fendavel.TAHM.BookedBandwidthAdaptor
{
    public class TR64Info : ITR64RouterInformation
    {
        private ITAHMAppModelMain _tahmAppModelMain;
        private ITrace _tracer;
        private MInfraISClientInfoMain _modelMain;
        /// <summary>
        /// Null whenever the last lookup found no matching router.
        /// </summary>
        private CMIOB_TR64Router _tr64Router;

        private TR64Info(ITrace tracer, ITAHMAppModelMain tahmAppModelMain)
        {
            ParameterTester.TestObjectArgumentsOnNull(tahmAppModelMain, tracer);
            _tracer = tracer;
            _tahmAppModelMain = tahmAppModelMain;
            _modelMain = _tahmAppModelMain.GetMInfraISClientInfoMain();
            _tr64Router = FindRouter();
        }

        public static ITR64RouterInformation Create(ITrace tracer, ITAHMAppModelMain tahmAppModelMain)
        {
            return new TR64Info(tracer, tahmAppModelMain);
        }

        public Boolean ConnectedToTR64Router()
        {
            // Refreshes the cache, so the getters afterwards reflect this lookup.
            _tr64Router = FindRouter();
            if (_tr64Router == null)
                return false;
            return true;
        }

        private CMIOB_TR64Router FindRouter()
        {
            CMIOB_Connection defaultCon = _tahmAppModelMain.GetDefaultInetConnection();
            List<CMIOB_Connection> connections = new List<CMIOB_Connection>(_modelMain.GetConnectionObjects());

            // Without a default connection, or with no known connections, there is nothing to
            // match.
            if (defaultCon == null || connections.Count == 0)
                return null;

            CMIOB_Connection associatedRouterConnection = connections.Find((con) =>
                {
                    // All five conditions must hold, and the device ID ties the router connection
                    // to the default connection. Find returns the first match in list order.
                    return (con.eConnectionType == ConnectionType.INETandROUTER 
                    && !string.IsNullOrEmpty(con.RtrSerialnumber_Key) 
                    && con.isSignaled && con.RtrIsWANConnected 
                    && con.WLANorRtrDeviceID == defaultCon.WLANorRtrDeviceID);
                });

            if (associatedRouterConnection == null)
                return null;

            List<CMIOB_TR64Router> routers = new List<CMIOB_TR64Router>(_modelMain.GetTR64RouterObjects());
            CMIOB_TR64Router resultRouter = routers.Find((router) =>
                {
                    // Serial numbers are compared with ordinal, case-sensitive equality.
                    return (router.IsTR064 && router.IsWANConnected
                    && string.Equals(router.Serialnumber, associatedRouterConnection.RtrSerialnumber_Key));
                });

            return resultRouter;
        }

        public Int64 GetUpstreamBitRate()
        {
            if (_tr64Router == null)
            {
                throw new InvalidOperationException("GetUpstreamBitRate() can only be used when connected to a TR64 Router!");
            }
            // The value comes from the router object captured at the last lookup, not from a fresh
            // query.
            return _tr64Router.UpstreamBitRate;
        }

        public Int64 GetDownstreamBitRate()
        {
            if (_tr64Router == null)
            {
                throw new InvalidOperationException("GetDownstreamBitRate() can only be used when connected to a TR64 Router!");
            }
            return _tr64Router.DownstreamBitRate;
        }
    }
}
