/*
 * Looks for a working serial port on a background thread and reports state changes through
 * StatusChanged. Start launches the thread, which first tries the saved port and then loops: while
 * Searching it asks the scanner for a port every second, and while Connected it re-tests the port
 * every second, falling back to Searching on failure. Stop clears Running and waits, after which
 * the loop reports Disabled and ends.
 */
using System.Threading;

namespace Utilities
{
    class PortMonitor
    {
        /// <summary>
        /// Raised on the monitor thread, so a handler that touches a form has to marshal to that
        /// form's UI thread.
        /// </summary>
        public event PortStatusHandler StatusChanged;

        /// <summary>
        /// Passed unchanged to every scanner test and search; it is 100 by default.
        /// </summary>
        int pollingCount;

        public int PollingCount
        {
            get
            {
                return this.pollingCount;
            }
            set
            {
                this.pollingCount = value;
            }
        }

        PortState state;

        public PortState State
        {
            get
            {
                return this.state;
            }
            private set
            {
                this.state = value;
            }
        }

        string portName;

        public string PortName
        {
            get
            {
                return this.portName;
            }
            private set
            {
                this.portName = value;
            }
        }

        /// <summary>
        /// Cleared by Stop. The loop checks it before each search or test and exits once it is
        /// false.
        /// </summary>
        bool running;

        public bool Running
        {
            get
            {
                return this.running;
            }
            set
            {
                this.running = value;
            }
        }

        Thread monitorThread;

        public class PortStatusEventArgs
        {
            PortState state;

            public PortState State
            {
                get
                {
                    return this.state;
                }
                private set
                {
                    this.state = value;
                }
            }

            string portName;

            public string PortName
            {
                get
                {
                    return this.portName;
                }
                private set
                {
                    this.portName = value;
                }
            }

            public PortStatusEventArgs(PortState state, string portName)
            {
                this.State = state;
                this.PortName = portName;
            }
        }

        public enum PortState
        {
            Disabled,
            Searching,
            Connected,
        }

        public delegate void PortStatusHandler(PortMonitor sender, PortStatusEventArgs args);

        public PortMonitor()
        {
            this.State = PortState.Disabled;
            this.PortName = "";
            this.PollingCount = 100;
            this.Running = false;
        }

        public void ConnectSavedPort()
        {
            // Runs the whole monitoring loop on the calling thread until Running is false, reading
            // the saved port at that moment; Start uses it as the thread body.
            this.MonitorLoop(Protocol.AppSettings.Instance.comPort);
        }

        public void Start()
        {
            // A second Start while a thread exists does nothing; Stop resets the field so that
            // Start can run again.
            if (monitorThread != null)
            {
                return;
            }

            this.Running = true;
            monitorThread = new Thread(new ThreadStart(ConnectSavedPort));
            // A background thread does not keep the process alive after the main window closes.
            monitorThread.IsBackground = true;
            monitorThread.Name = "BackgroundPortMonitor";
            monitorThread.Start();
        }

        /// <summary>
        /// Blocks until the monitor thread has set Disabled and ended, polling every 100 ms, which
        /// can take up to a full port test plus a second.
        /// </summary>
        public void Stop()
        {
            this.Running = false;
            while (monitorThread != null && monitorThread.IsAlive)
            {
                System.Threading.Thread.Sleep(100);
            }
            monitorThread = null;
        }

        void SetState(PortState state, string portName)
        {
            // State is updated before handlers run, so a handler that reads State sees the new
            // value.
            this.State = state;
            if (this.StatusChanged != null)
            {
                this.StatusChanged(this, new PortStatusEventArgs(state, portName));
            }
        }

        void MonitorLoop(string savedPort)
        {
            this.PortName = "";
            Graphics.PortScanner scanner = new Graphics.PortScanner();
            this.SetState(PortState.Searching, "");
            // The saved port is tried once, before the loop, so a known port can connect without a
            // full search.
            if (savedPort != null && savedPort != "")
            {
                if (scanner.TestPort(savedPort, this.PollingCount))
                {
                    this.PortName = savedPort;
                    this.SetState(PortState.Connected, this.PortName);
                }
            }
            while (this.Running)
            {
                if (this.State == PortState.Searching)
                {
                    if (this.Running)
                    {
                        // A null result keeps the state Searching, with PortName null, for the
                        // next round after the one-second pause.
                        this.PortName = scanner.FindPort(this.PollingCount);
                        if (this.PortName != null)
                        {
                            this.SetState(PortState.Connected, this.PortName);
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                else if (this.State == PortState.Connected)
                {
                    if (this.Running)
                    {
                        // Sleeping first spaces the tests one second apart; a failed test reports
                        // Searching with an empty name.
                        System.Threading.Thread.Sleep(1000);
                        if (!scanner.TestPort(this.PortName, this.PollingCount))
                        {
                            this.SetState(PortState.Searching, "");
                        }
                    }
                }
            }

            // Reached only after Running turns false; this is the state Stop waits for.
            this.SetState(PortState.Disabled, "");
        }
    }
}
