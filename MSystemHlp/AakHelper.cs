/*
 * Checks with an HTTP request whether a page answers within a time limit, the page being the
 * "AakUrl" application setting or else the default gateway's web root. IsAakAvailable starts the
 * request on a thread-pool task and waits on both the task and a stop event;
 * StopAakAvailabilityCheck sets that event from another thread or from a dispatcher callback. The
 * event is reset at the start of each check, so one instance serves one check at a time.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Fendavel.MSystemHlp
{
    /// <summary>
    /// Checks whether the router's auto-configuration page answers.
    /// </summary>
    public class AakHelper
    {
        public enum AakAvailabilityResult
        {
            AakCheckUnsuccessfullyDone,
            NotReachable,
            Reachable,
        }

        /// <summary>
        /// The page's address: the setting "AakUrl" of the program's configuration, else the web page of the
        /// default gateway.
        /// </summary>
        public static string AakPageUrl = ConfigurationManager.AppSettings["AakUrl"] ?? GatewayPage();

        /// <summary>
        /// Manual reset, so a stop stays signalled until the next check resets it.
        /// </summary>
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);

        /// <summary>
        /// Waits at most maxTimeoutSec for a successful answer; a stop request ends the wait. Called on the
        /// dialog's thread, the wait keeps that thread's dispatcher working.
        /// </summary>
        public AakAvailabilityResult IsAakAvailable(bool calledFromDlgThread, int maxTimeoutSec)
        {
            _stop.Reset();
            // Null when there is no setting and no IPv4 gateway was found when the type was
            // initialised.
            if (AakPageUrl == null)
            {
                return AakAvailabilityResult.NotReachable;
            }
            var request = (HttpWebRequest)WebRequest.Create(AakPageUrl);
            // Seconds to milliseconds, for example 5 seconds becomes 5000.
            request.Timeout = maxTimeoutSec * 1000;
            Task<AakAvailabilityResult> check = Task.Run(() =>
            {
                try
                {
                    // Any response counts as reachable; an error status or a failed connection
                    // raises WebException and counts as not reachable.
                    using (request.GetResponse())
                    {
                        return AakAvailabilityResult.Reachable;
                    }
                }
                catch (WebException)
                {
                    return AakAvailabilityResult.NotReachable;
                }
            });
            WaitHandle[] handles = { ((IAsyncResult)check).AsyncWaitHandle, _stop };
            DateTime end = DateTime.Now.AddSeconds(maxTimeoutSec);
            while (true)
            {
                TimeSpan left = end - DateTime.Now;
                // On the dialog thread the wait runs in 50 ms slices so the dispatcher can be
                // pumped between them; otherwise one wait covers all the time left.
                int signalled = WaitHandle.WaitAny(handles, calledFromDlgThread ? TimeSpan.FromMilliseconds(50) : (left > TimeSpan.Zero ? left : TimeSpan.Zero));
                if (signalled == 0)
                {
                    return check.Result;
                }
                // A stop gives AakCheckUnsuccessfullyDone and an expired deadline gives
                // NotReachable; the request is aborted in both cases.
                if (signalled == 1 || DateTime.Now >= end)
                {
                    request.Abort();
                    return signalled == 1 ? AakAvailabilityResult.AakCheckUnsuccessfullyDone : AakAvailabilityResult.NotReachable;
                }
                // The nested frame runs the dispatcher's pending work and ends once the
                // Background-priority item runs, which is after higher-priority work, and then the
                // loop waits again.
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
        }

        public void StopAakAvailabilityCheck()
        {
            _stop.Set();
        }

        private static string GatewayPage()
        {
            // The first IPv4 gateway of an interface that is up, skipping the unspecified address.
            IPAddress gateway = NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up)
                .SelectMany(i => i.GetIPProperties().GatewayAddresses)
                .Select(g => g.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !a.Equals(IPAddress.Any));
            return gateway == null ? null : "http://" + gateway + "/";
        }
    }
}
