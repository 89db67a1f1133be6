/*
 * Checks AakHelper's availability check against a one-request local HTTP endpoint that either
 * answers with a fixed status or stays silent. Each case points the static AakPageUrl at that
 * endpoint before calling IsAakAvailable. It then checks the result and, for silent pages, how
 * long the check takes to give up or to end after a stop request.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Fendavel.MSystemHlp;
using Xunit;

namespace TAHM.Tests
{
    public class AakTests
    {
        /// <summary>A local page that answers with the given status, or never when status is 0.</summary>
        private static void WithPage(int status, Action<string> body)
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint
            // when the URL is built. The listener accepts one connection only, so each page serves
            // a single request.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Thread(() =>
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        byte[] request = new byte[4096];
                        // One read is enough to take in the request before answering; its content
                        // is never looked at.
                        client.GetStream().Read(request, 0, request.Length);
                        if (status == 0)
                        {
                            // A silent page holds the connection for 5 s without sending a byte,
                            // which is longer than any wait the tests allow, and then closes it.
                            Thread.Sleep(5000);
                            return;
                        }
                        byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " X\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        client.GetStream().Write(answer, 0, answer.Length);
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true };
            server.Start();
            try
            {
                body("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
            }
            finally
            {
                // If the helper never connected, stopping the listener makes the pending
                // AcceptTcpClient throw a SocketException, which the page thread swallows.
                listener.Stop();
            }
        }

        [Fact]
        public void AnsweringPageIsReachableAndAnErrorPageIsNot()
        {
            WithPage(200, url =>
            {
                AakHelper.AakPageUrl = url;
                Assert.Equal(AakHelper.AakAvailabilityResult.Reachable, new AakHelper().IsAakAvailable(false, 5));
            });
            WithPage(404, url =>
            {
                AakHelper.AakPageUrl = url;
                Assert.Equal(AakHelper.AakAvailabilityResult.NotReachable, new AakHelper().IsAakAvailable(true, 5));
            });
        }

        [Fact]
        public void SilentPageTimesOutAndAStopEndsTheWait()
        {
            WithPage(0, url =>
            {
                AakHelper.AakPageUrl = url;
                var watch = Stopwatch.StartNew();
                // With 1 as its second argument the check must give up after about a second: at
                // least 900 ms, and well before the page would close at 5 s.
                Assert.Equal(AakHelper.AakAvailabilityResult.NotReachable, new AakHelper().IsAakAvailable(false, 1));
                Assert.InRange(watch.ElapsedMilliseconds, 900, 4000);
            });
            WithPage(0, url =>
            {
                AakHelper.AakPageUrl = url;
                var helper = new AakHelper();
                // The timer requests a stop after 300 ms, while the check, given 10, would still
                // be waiting. The result must therefore be AakCheckUnsuccessfullyDone, between 200
                // ms and 4 s.
                new Timer(o => helper.StopAakAvailabilityCheck(), null, 300, Timeout.Infinite);
                var watch = Stopwatch.StartNew();
                Assert.Equal(AakHelper.AakAvailabilityResult.AakCheckUnsuccessfullyDone, helper.IsAakAvailable(true, 10));
                Assert.InRange(watch.ElapsedMilliseconds, 200, 4000);
            });
        }
    }
}
