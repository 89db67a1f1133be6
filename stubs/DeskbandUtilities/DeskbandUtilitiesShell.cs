// Stand-in of the bridge to the taskbar band (the band lives in Explorer's taskbar, a host this machine lacks).
// It prints what the band would show and passes each line typed on standard input that names a band command to
// the registered callback, as a click on the band would.
using System;
using System.Threading;

namespace Fendavel.DeskbandUtilities
{
    public delegate void SIMPLE_MESSAGE_CALLBACK(NMDeskbandCommands command);

    public enum NMDeskbandCommands
    {
        OpenNM,
        Statistics,
        Diagnosis,
        NewConnection,
        Help,
        CloseNM,
        Unloaded,
    }

    public enum NMStati
    {
        Initialized,
        Online,
        Offline,
    }

    public enum DeskbandStatus
    {
        Loaded,
        Unloaded,
    }

    public class DeskbandUtilitiesShell : IDisposable
    {
        private volatile SIMPLE_MESSAGE_CALLBACK _callback;
        private Thread _reader;
        private bool _visible = true;

        /// <summary>
        /// The band starts shown, as it is on a taskbar it was added to before.
        /// </summary>
        public bool IsVisible()
        {
            return _visible;
        }

        public void ShowDeskband()
        {
            _visible = true;
            Console.WriteLine("[band] shown");
        }

        public void HideDeskband()
        {
            _visible = false;
            Console.WriteLine("[band] hidden");
            _callback?.Invoke(NMDeskbandCommands.Unloaded);
        }

        /// <summary>
        /// Takes the callback for the band's commands and starts reading them from standard input.
        /// </summary>
        public void StartDeskbandLiveDisplay(SIMPLE_MESSAGE_CALLBACK callback)
        {
            _callback = callback;
            if (_reader == null)
            {
                _reader = new Thread(ReadCommands) { IsBackground = true, Name = "band" };
                _reader.Start();
            }
        }

        public void UpdateBandwidthInfo(string upload, string download, string uploadUnit, string downloadUnit)
        {
            Console.WriteLine("[band] up {0} {1} down {2} {3}", upload, uploadUnit, download, downloadUnit);
        }

        public void SendNMStatusToDeskband(NMStati status, IntPtr mainWindow)
        {
            Console.WriteLine("[band] status {0}", status);
        }

        public void Dispose()
        {
            _callback = null;
            Console.WriteLine("[band] closed");
        }

        private void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                NMDeskbandCommands command;
                if (Enum.TryParse(line.Trim(), true, out command) && Enum.IsDefined(typeof(NMDeskbandCommands), command))
                {
                    _callback?.Invoke(command);
                }
                else if (line.Trim().Length > 0)
                {
                    Console.WriteLine("[band] no such command: {0} (one of {1})", line.Trim(), string.Join(", ", Enum.GetNames(typeof(NMDeskbandCommands))));
                }
            }
        }
    }
}
