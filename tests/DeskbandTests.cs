/*
 * Checks DeskbandManager by swapping the console streams. Status lines appear on standard output
 * as "[band] ...", and command words on standard input reach the IDeskbandCommands given to
 * DeskbandManager.Create. WithBand restores the console afterwards. The last test starts the built
 * program under mono with a file that describes a RAS entry and a WAN using it. It then drops the
 * WAN, sends commands, and checks the band, session and tray output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Fendavel.Deskband;
using Fendavel.DeskbandUtilities;
using Fendavel.Transferrate;
using Xunit;

namespace TAHM.Tests
{
    public class DeskbandTests
    {
        /// <summary>
        /// Records each command's name in the order it is called.
        /// </summary>
        private class Recorder : IDeskbandCommands
        {
            public readonly List<string> Calls = new List<string>();
            public void OpenNM() { Calls.Add("OpenNM"); }
            public void ShowStatistics() { Calls.Add("ShowStatistics"); }
            public void ShowErrorAssistant() { Calls.Add("ShowErrorAssistant"); }
            public void NewConnection() { Calls.Add("NewConnection"); }
            public void ShowInfo() { Calls.Add("ShowInfo"); }
            public void CloseNM() { Calls.Add("CloseNM"); }
        }

        /// <summary>Runs the band with the given standard input and returns what it printed.</summary>
        private static string WithBand(string input, Action<DeskbandManager, Recorder, Func<string>> body)
        {
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            var output = new StringWriter();
            // The writer is synchronized so the band's writes do not interleave with the snapshots
            // that the body's output() takes.
            Console.SetOut(TextWriter.Synchronized(output));
            Console.SetIn(new StringReader(input));
            try
            {
                var recorder = new Recorder();
                DeskbandManager band = DeskbandManager.Create(Trace.Factory, new DeskbandUtilitiesShell(), recorder, InformationSource.GetInstance(Trace.Factory));
                body(band, recorder, () => output.ToString());
                // Unloaded is sent before the console is restored, so the band stops while the
                // redirected streams are still in place.
                band.DeskbandCallback(NMDeskbandCommands.Unloaded);
                return output.ToString();
            }
            finally
            {
                // Restores the console even when the body throws.
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
            }
        }

        [Fact]
        public void RatesReachTheBandInKbitPerSecond()
        {
            WithBand("", (band, recorder, output) =>
            {
                var connection = new TestConnection();
                InformationSource.GetInstance(Trace.Factory).ConnectionChanged(connection);
                // The counter is raised after the connection is registered. 2048 bytes are 16384
                // bits, which is 16.4 kBit counted over one second; the range 10.0 to 16.5 allows
                // for that.
                connection.Counters.Received = 2048;
                var shown = new System.Text.RegularExpressions.Regex(@"down (\d+\.\d) kBit/s");
                // Waits up to 3000 ms for a rate line; on failure the captured output is shown.
                Assert.True(Trace.Pump(() => shown.IsMatch(output()), 3000), output());
                InformationSource.GetInstance(Trace.Factory).NoConnection();
                Assert.InRange(double.Parse(shown.Match(output()).Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 10.0, 16.5);
            });
        }

        [Fact]
        public void StatusReachesTheBandAndIsResentOnStart()
        {
            string output = WithBand("", (band, recorder, text) =>
            {
                band.SignalStatus(NMStati.Online);
                // Offline is signalled while the band is unloaded and is not printed.
                band.DeskbandCallback(NMDeskbandCommands.Unloaded);
                band.SignalStatus(NMStati.Offline);
                Assert.DoesNotContain("status Offline", text());
                // Start prints Initialized and then the statuses signalled before it, in order,
                // Offline included.
                band.StartCommunication();
            });

            Assert.Contains("[band] status Initialized\n[band] status Online\n[band] status Offline", output.Replace("\r", ""));
        }

        [Fact]
        public void BandCommandsReachTheMatchingCommandAndUnloadedHidesTheBand()
        {
            // Statistics, Diagnosis, Help and CloseNM map to ShowStatistics, ShowErrorAssistant,
            // ShowInfo and CloseNM, as the assertion below shows.
            WithBand("Statistics\nDiagnosis\nHelp\nCloseNM\n", (band, recorder, output) =>
            {
                var visibility = new List<bool>();
                band.DeskbandVisibilityChanged += (s, e) => visibility.Add(e.IsVisible);
                Assert.True(Trace.Pump(() => recorder.Calls.Count == 4, 3000));
                Assert.Equal(new[] { "ShowStatistics", "ShowErrorAssistant", "ShowInfo", "CloseNM" }, recorder.Calls);

                // Unloading raises the visibility event with false; the band's hello callback
                // raises it again with true.
                band.UnloadDeskband();
                Assert.Equal(new[] { false }, visibility);
                Assert.False(band.IsDeskbandVisible());
                band.DeskbandSaysHelloCallback();
                Assert.Equal(new[] { false, true }, visibility);
            });
        }

        [Fact]
        public void TheProgramRecordsASessionShowsLightAndBalloonAndEndsOnCloseNM()
        {
            string file = Path.GetTempFileName();
            // Declares one RAS entry, lo, and a WAN that goes through it; the program reports
            // Online once it has read this file.
            File.WriteAllText(file, "ras key=test-lo name=lo entry=Phone\nwan via=test-lo\n");
            var start = new ProcessStartInfo("mono", "\"" + typeof(TAHM.Program).Assembly.Location + "\" \"" + file + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            };
            // MONO_IOMAP is set to all for the started process.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process program = Process.Start(start))
            {
                var lines = new List<string>();
                program.OutputDataReceived += (s, e) => { lock (lines) { if (e.Data != null) lines.Add(e.Data); } };
                program.BeginOutputReadLine();
                Func<string, bool> seen = text => { lock (lines) { return lines.Exists(l => l.Contains(text)); } };
                Assert.True(Trace.Pump(() => seen("[band] status Online"), 20000));

                File.WriteAllText(file, "ras key=test-lo name=lo entry=Phone\n");
                // Removing the wan line takes the connection offline. The write time is moved five
                // seconds ahead, so the change counts as newer than the previous write.
                File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddSeconds(5));
                Assert.True(Trace.Pump(() => seen("[band] status Offline"), 5000));
                program.StandardInput.WriteLine("Statistics");
                // CloseNM ends the program, which must exit with code 0 within 20 seconds.
                program.StandardInput.WriteLine("CloseNM");

                Assert.True(program.WaitForExit(20000));
                Assert.Equal(0, program.ExitCode);
                // The session for lo was recorded.
                Assert.True(seen("::Commands::Session lo (ISDN_Analog/Undefined)"));
                // The tray lines must appear in exactly this order: icon added, icon on going
                // online, the Online balloon, icon on going offline, icon deleted.
                Assert.Equal(new[] { "[tray] added: icon #FFFF00, tooltip \"\"", "[tray] icon #00FF00", "[tray] balloon \"Online\": Die Internetverbindung steht. (10000 ms)",
                                     "[tray] icon #FF0000", "[tray] deleted" },
                    lines.FindAll(l => l.StartsWith("[tray]")));
            }
        }
    }
}
