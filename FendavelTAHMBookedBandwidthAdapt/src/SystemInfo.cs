/*
 * Answers online-state and WAN-address questions for the bandwidth analysis by delegating to the
 * application model.
 */
using Fendavel.BookedBandwidth;
using MVShared.Model;
using Fendavel.CommonUtils;

namespace Fendavel.TAHM.BookedBandwidthAdaptor
{
    public class SystemInfo : ISystemInfo
    {
        private ITAHMAppModelMain _tahmAppModelMain;
        private ITrace _tracer;

        private SystemInfo(ITrace tracer, ITAHMAppModelMain tahmAppModelMain)
        {
            ParameterTester.TestObjectArgumentsOnNull(tahmAppModelMain, tracer);
            _tracer = tracer;
            _tahmAppModelMain = tahmAppModelMain;
        }

        public static ISystemInfo Create(ITrace tracer, ITAHMAppModelMain tahmAppModelMain)
        {
            return new SystemInfo(tracer, tahmAppModelMain);
        }

        public OnlineState AreWeOnline()
        {
            // IsINetAvailable is compared with true, false and null, giving a three-valued answer,
            // and it is queried afresh in each comparison. Since && binds tighter than ||, the
            // cases are: false gives OFFLINE, null gives NEITHER, true without a default
            // connection gives NEITHER, and true with one gives ONLINE.
            if (_tahmAppModelMain.IsINetAvailable() == false)
            {
                return OnlineState.OFFLINE;
            }
            else if (_tahmAppModelMain.IsINetAvailable() == true && _tahmAppModelMain.GetDefaultInetConnection() == null
                || _tahmAppModelMain.IsINetAvailable() == null)
            {
                return OnlineState.NEITHER;
            }
            return OnlineState.ONLINE;
        }

        public string GetIpAddress()
        {
            // Returned exactly as the model gives it; no null or empty check is made here.
            return _tahmAppModelMain.GetCurrentWANIPAddress();
        }
    }
}
