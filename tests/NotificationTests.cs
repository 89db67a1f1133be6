/*
 * Tests the push-info database, the notification queue and the push generator, all working on
 * files in one fixed folder under the common application-data directory. WriteDatabase replaces
 * that folder with the schema copied from beside the test assembly and an XML list built by Notif,
 * so each test starts from known entries. Queue tests pair NotificationQueueManager.Create with
 * Destroy in finally so the next test starts with its own queue. Generator tests run inside
 * EntryDomain, so the storage core sees the program as the entry assembly, and they poll the queue
 * because matches arrive asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp.OS;
using Microsoft.Win32;
using TAHM.Model;
using NotificationSystem;
using Xunit;

namespace TAHM.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Shared machine-wide folder; every test that writes here replaces its contents, so these
        /// tests must not run in parallel.
        /// </summary>
        private static readonly string BaseDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Netzmanager", "pushinfodb");

        private static string Notif(ulong id, ulong prio, string text, string conditions = "", string exp = "2099-01-01T00:00:00", ulong interval = 0)
        {
            // Conditions are appended as raw child elements after Delay, and the default expiry
            // lies far ahead, so only an entry given an earlier date counts as expired; Notif(2,
            // 5, "no router", ...) yields ID 2, Prio 5 and InternalName n2.
            return string.Format("<notif><ID>{0}</ID><Prio>{1}</Prio><InternalName>n{0}</InternalName><Txt1>{2}</Txt1><ExpDate>{3}</ExpDate><Interval>{4}</Interval><Delay>0</Delay>{5}</notif>",
                id, prio, text, exp, interval, conditions);
        }

        /// <summary>Writes the push-info database (schema and entries) where PushInfoDB reads it.</summary>
        private static void WriteDatabase(params string[] notifs)
        {
            // Deleting first drops any icons, ini file or entries left by an earlier test.
            if (Directory.Exists(BaseDir))
            {
                Directory.Delete(BaseDir, true);
            }
            Directory.CreateDirectory(BaseDir);
            // The schema is expected next to the test assembly; the list is written beside it as
            // PushInfos.xml.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(NotificationTests).Assembly.Location), "PushInfos.xsd"), Path.Combine(BaseDir, "PushInfos.xsd"));
            File.WriteAllText(Path.Combine(BaseDir, "PushInfos.xml"), "<PushInfos>" + string.Concat(notifs) + "</PushInfos>");
        }

        [Fact]
        public void MatchingAsksForMissingStateAndFiltersByIt()
        {
            // Entry 3 needs a router, entry 4 expired long ago and entry 5 needs version 2.0 while
            // the state reports 1.0, so with no router only entries 1 and 2 should match.
            WriteDatabase(Notif(1, 10, "always"), Notif(2, 5, "no router", "<HW_Router>false</HW_Router>"),
                          Notif(3, 1, "router", "<HW_Router>true</HW_Router>"), Notif(4, 0, "expired", "", "2001-01-01T00:00:00"),
                          Notif(5, 2, "new versions", "<MinVer>2.0</MinVer>"));
            Assert.Equal(SystemErrorCodes.Ok, PushInfoDB.Open("tester"));
            try
            {
                // The state starts without a router answer, so the first query stops with MoreData
                // and names HWRouter; the caller fills that field and asks again.
                var state = new SystemState(false) { NMVersion = 1.0m };
                SystemStateMissingData missing;
                List<PushInfoData> found;
                Assert.Equal(SystemErrorCodes.MoreData, PushInfoDB.GetAllMatchingPushInfos(state, out missing, out found));
                Assert.Equal(SystemStateMissingData.HWRouter, missing);

                state.HWRouter = false;
                Assert.Equal(SystemErrorCodes.Ok, PushInfoDB.GetAllMatchingPushInfos(state, out missing, out found));
                // Entry 2 is expected ahead of entry 1 even though its Prio value is lower.
                Assert.Equal(new ulong[] { 2, 1 }, found.Select(p => p.ID));
                Assert.Equal("no router", found[0].Txt1);
            }
            finally
            {
                PushInfoDB.Close();
            }
        }
    
        [Fact]
        public void QueueOrdersByPriorityAndAnnouncesOnlyNewHeads()
        {
            INotificationQueueManager queue = NotificationQueueManager.Create();
            try
            {
                var heads = new List<Notification>();
                // Records each new head; the expected list shows only the update and online
                // notifications changed the head, the hotspot one did not, and enqueuing null
                // raised nothing.
                queue.TopmostNotificationChanged += (s, e) => heads.Add(e.Notif);
                var update = new NMUpdateNotification();
                var hotspot = new HotSpotWithCredentialsNotification();
                var online = new OnlineNotification();

                queue.EnqueueNotification(update);
                queue.EnqueueNotification(hotspot);
                queue.EnqueueNotification(online);
                queue.EnqueueNotification(null);

                Assert.Equal(new Notification[] { update, online }, heads);
                Assert.Same(online, queue.PeekNotification());
                // The dequeue order online, update, hotspot shows the ranking, and once the three
                // are gone the fourth dequeue yields null.
                Assert.Equal(new Notification[] { online, update, hotspot, null },
                    new[] { queue.DequeueNotification(), queue.DequeueNotification(), queue.DequeueNotification(), queue.DequeueNotification() });
            }
            finally
            {
                NotificationQueueManager.Destroy();
            }
        }

        [Fact]
        public void NetworkNotificationsAreGroupedAndEachChangeIsAnnounced()
        {
            INotificationQueueManager queue = NotificationQueueManager.Create();
            try
            {
                var counts = new List<int>();
                // Each add and removal raises the event with the full current list, so the counts
                // trace its size: 1, 2, 3 after the adds, 1 after both printers go, 0 after
                // clearing.
                queue.NetworkNotificationChanged += (s, e) => counts.Add(e.NotifList.Count);
                var printer = new PrinterNotification(Guid.NewGuid(), "printer");
                queue.AddNetworkNotification(new DeviceNotification(Guid.NewGuid()));
                queue.AddNetworkNotification(printer);
                queue.AddNetworkNotification(new PrinterNotification(Guid.NewGuid(), "second"));

                var all = queue.GetAllNetworkNotifications();
                Assert.Equal(new[] { "printer", "second" }, all.GetList(NetworkNotificationType.Printer).Select(n => n.Name));
                // Returns the removed notifications in the order they were added.
                Assert.Equal(new[] { "printer", "second" }, queue.RemoveNetworkNotifications(NetworkNotificationType.Printer).Select(n => n.Name));
                // The collection fetched earlier is a snapshot: it still counts three entries
                // after the printers were removed.
                Assert.Equal(3, all.Count);
                queue.RemoveAllNetworkNotifications();

                Assert.Equal(new[] { 1, 2, 3, 1, 0 }, counts);
            }
            finally
            {
                NotificationQueueManager.Destroy();
            }
        }

        /// <summary>Runs the push generator with the program's callback over a model with one router.</summary>
        private static void WithGenerator(Action<INotificationQueueManager, List<Notification>> body)
        {
            INotificationQueueManager queue = NotificationQueueManager.Create();
            try
            {
                var heads = new List<Notification>();
                // Locked because the event may fire on the generator's thread while the test
                // thread reads the list.
                queue.TopmostNotificationChanged += (s, e) => { lock (heads) heads.Add(e.Notif); };
                TAHMAppModel model = TAHMAppModel.Create(Trace.Factory);
                // Reports one TR-64 router and nothing else, so entries conditioned on a router
                // can match.
                model.GetMInfraISClientInfoMain().Report(new CMIOB_Connection[0], new[] { new CMIOB_TR64Router { Serialnumber = "R1" } },
                                                         new CMIOB_RASEntry[0], new CMIOB_WLanBssid[0]);
                queue.StartPushNotificationGenerator(PushinfoData.Create(TAHMConfiguration.Create(), model), false);
                body(queue, heads);
            }
            finally
            {
                // Stopping before Destroy ends the generator's checks before its queue goes away.
                queue.StopPushNotificationGenerator();
                NotificationQueueManager.Destroy();
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 100 times every 50 ms, about five seconds, and returns quietly on
            // timeout; the assertions that follow then report the failure.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void GeneratorQueuesMatchesAndKeepsClicksAndClosesForTheNextCheck()
        {
            // Entry 1 needs first use and a router, entry 2 needs a LAN connection, entry 3 needs
            // first use only; the model reports no connections, so entry 2 is not expected.
            WriteDatabase(Notif(1, 20, "router", "<Usage_First>true</Usage_First><HW_Router>true</HW_Router>"),
                          Notif(2, 10, "lan", "<ConTyp_LAN>true</ConTyp_LAN>"), Notif(3, 5, "first", "<Usage_First>true</Usage_First>"));
            EntryDomain.Run(() =>
            {
                WithGenerator((queue, heads) =>
                {
                    // Waits for the first head, then sleeps so the second match is queued before
                    // anything is dequeued.
                    WaitFor(() => queue.PeekNotification() != null && heads.Count == 1);
                    Thread.Sleep(300);
                    PushNotification first = (PushNotification)queue.DequeueNotification();
                    PushNotification router = (PushNotification)queue.DequeueNotification();
                    // Entry 3 is expected before entry 1 although entry 1 has the higher Prio
                    // value, and nothing else is left in the queue.
                    Assert.Equal(new object[] { 3UL, "first", 1UL, "router", null }, new object[] { first.ID, first.InfoString, router.ID, router.InfoString, queue.PeekNotification() });

                    // After the click and the close, a generator restarted over a fresh model must
                    // queue nothing within the second it is given.
                    queue.NotificationClicked(first);
                    queue.NotificationClosed(router);
                    queue.StopPushNotificationGenerator();
                    queue.StartPushNotificationGenerator(PushinfoData.Create(TAHMConfiguration.Create(), TAHMAppModel.Create(Trace.Factory)), false);
                    Thread.Sleep(1000);
                    Assert.Null(queue.PeekNotification());
                });
            });
        }

        [Fact]
        public void GoingOfflineWithdrawsPushNotificationsOnly()
        {
            WriteDatabase(Notif(1, 20, "router", "<HW_Router>true</HW_Router>"));
            EntryDomain.Run(() =>
            {
                WithGenerator((queue, heads) =>
                {
                    WaitFor(() => queue.PeekNotification() != null);
                    var online = new OnlineNotification();
                    queue.EnqueueNotification(online);

                    // Going offline withdraws the generator's push notification but leaves the
                    // online notification that was queued by hand.
                    queue.SignalINetAvailabilityChange(false);

                    Assert.Same(online, queue.DequeueNotification());
                    Assert.Null(queue.PeekNotification());
                });
            });
        }

        [Fact]
        public void UpdateFromTheServerReplacesOlderFilesOnly()
        {
            WriteDatabase(Notif(1, 1, "old"));
            var served = new List<string>();
            var listener = new HttpListener();
            int port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var server = new Thread(() =>
            {
                // Serves the new list, the schema copied from the local database and a zip with
                // one icon, and answers 404 for any other name; each requested file name is
                // recorded so the test can check which downloads happened.
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener in finally makes GetContext throw, which ends this
                    // thread.
                    try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    string name = Path.GetFileName(context.Request.Url.AbsolutePath);
                    lock (served) served.Add(name);
                    byte[] body = name == "PushInfos.xml" ? System.Text.Encoding.UTF8.GetBytes("<PushInfos>" + Notif(7, 1, "new") + "</PushInfos>")
                                : name == "PushInfos.xsd" ? File.ReadAllBytes(Path.Combine(BaseDir, "PushInfos.xsd"))
                                : name == "icons.zip" ? Zip("500.png") : null;
                    context.Response.StatusCode = body == null ? 404 : 200;
                    context.Response.OutputStream.Write(body ?? new byte[0], 0, body == null ? 0 : body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true };
            server.Start();
            // Writing under HKLM needs administrator rights; the update reads the list's address
            // from this value and fetches the schema and icons by name beside it.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Fendavel\Netzmanager"))
            {
                key.SetValue("ServerPushinfoXmlURL", "http://127.0.0.1:" + port + "/pushinfodb/PushInfos.xml");
            }
            INotificationQueueManager queue = NotificationQueueManager.Create();
            try
            {
                // The arguments are the versions later found in pidb.ini as
                // PushNotificationVersion and PushNotificationIconsVersion; the assertions follow
                // at once, so the downloads must be complete when the call returns.
                queue.StartPushNotificationUpdate("2", "3");
                Assert.Contains("<ID>7</ID>", File.ReadAllText(Path.Combine(BaseDir, "PushInfos.xml")));
                Assert.True(File.Exists(Path.Combine(BaseDir, "icons", "500.png")));
                Assert.Equal(new[] { "PushInfos.xml", "PushInfos.xsd", "icons.zip" }, served);
                string ini = File.ReadAllText(Path.Combine(BaseDir, "pidb.ini"));
                Assert.Contains("PushNotificationVersion=2", ini);
                Assert.Contains("PushNotificationIconsVersion=3", ini);

                // List version 1 is below the stored 2 and the icon version is unchanged, so
                // nothing is fetched and the served count stays at three.
                queue.StartPushNotificationUpdate("1", "3");
                Assert.Equal(3, served.Count);
            }
            finally
            {
                NotificationQueueManager.Destroy();
                listener.Close();
            }
        }

        /// <summary>
        /// Builds an in-memory zip with one text entry; the archive is disposed before ToArray so
        /// its central directory is written into the stream.
        /// </summary>
        private static byte[] Zip(string entry)
        {
            using (var stream = new MemoryStream())
            {
                using (var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry(entry).Open()))
                {
                    writer.Write("icon");
                }
                return stream.ToArray();
            }
        }

        [Fact]
        public void ValidationListsEveryViolation()
        {
            WriteDatabase(Notif(1, 1, "valid"));
            string xsd = Path.Combine(BaseDir, "PushInfos.xsd");
            List<string> errors;
            // Uses the schema WriteDatabase copied in; a valid file gives NO_ERROR and an empty
            // error list.
            Assert.Equal(SystemErrorCodes.NO_ERROR, PushInfoDB.ValidateXML(Path.Combine(BaseDir, "PushInfos.xml"), xsd, out errors));
            Assert.Empty(errors);

            string bad = Path.Combine(BaseDir, "bad.xml");
            File.WriteAllText(bad, "<PushInfos><notif><ID>x</ID><Prio>1</Prio></notif></PushInfos>");
            Assert.Equal(SystemErrorCodes.ERROR_INVALID_DATA, PushInfoDB.ValidateXML(bad, xsd, out errors));
            // Two errors are expected for this entry, so validation keeps collecting violations
            // after the first.
            Assert.Equal(2, errors.Count);
        }
    }
}
