using System;
using System.Linq;
using System.Windows.Threading;
using Fendavel.CommonUtils;
using Fendavel.MInfraIS2.Info;
using MVShared.Model;

namespace TAHM.Model
{
    /// <summary>
    /// The program's model: holds the client classes of the connection-information service and answers the
    /// online state, the default connection and the WAN address from the WAN object they hold.
    /// </summary>
    public class TAHMAppModel : ITAHMAppModelMain
    {
        #region Members

        private readonly MInfraISClientInfoMain _clientInfoMain = new MInfraISClientInfoMain();
        private readonly MInfraISClientInfoCBImpl _clientInfoCB = new MInfraISClientInfoCBImpl();
        private readonly Dispatcher _dispatcher;
        private readonly ITrace _tracer;

        public int ExitCode { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Takes the current thread's dispatcher as the one the program runs on.
        /// </summary>
        private TAHMAppModel(ITraceFactory tFactory)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory);
            _tracer = tFactory.GetDebugTracer();
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public static TAHMAppModel Create(ITraceFactory tFactory)
        {
            return new TAHMAppModel(tFactory);
        }

        #endregion

        #region ITAHMAppModelMain

        public MInfraISClientInfoMain GetMInfraISClientInfoMain()
        {
            return _clientInfoMain;
        }

        public MInfraISClientInfoCBImpl GetMInfraISClientInfoCBImpl()
        {
            return _clientInfoCB;
        }

        public bool? IsINetAvailable()
        {
            CMIOB_Connection wan = GetWANObject();
            return wan == null ? (bool?)null : wan.bHttpINetAvailable && wan.ReliableINetAvailable;
        }

        public CMIOB_Connection GetDefaultInetConnection()
        {
            CMIOB_WANConnData data = GetOnlineWANData();
            return data == null ? null : _clientInfoMain.GetConnectionObjects().FirstOrDefault(c => c.eConnectionType != ConnectionType.BDA_TYPE_WAN
                && c.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash == data.GetHttpConnectionRef());
        }

        public string GetCurrentWANIPAddress()
        {
            return GetOnlineWANData()?.WANIPAddress;
        }

        /// <summary>
        /// Ends the dispatcher loop of the program's thread; the start returns the exit code.
        /// </summary>
        public void ShutdownApp(int exitCode)
        {
            _tracer.Writeline("Shutdown with exit code {0}", exitCode);
            ExitCode = exitCode;
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => _dispatcher.InvokeShutdown()));
        }

        #endregion

        #region Methods

        private CMIOB_Connection GetWANObject()
        {
            return _clientInfoMain.GetConnectionObjects().FirstOrDefault(c => c.eConnectionType == ConnectionType.BDA_TYPE_WAN);
        }

        /// <summary>
        /// Where the internet runs while it is available, else null.
        /// </summary>
        private CMIOB_WANConnData GetOnlineWANData()
        {
            return IsINetAvailable() == true ? GetWANObject().WANConnData : null;
        }

        #endregion
    }
}
