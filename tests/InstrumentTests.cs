/*
 * Runs the serial classes against a Python script that serves a pseudo-terminal under a fixed
 * device path. xUnit builds a new instance for each test, so each test starts the script in the
 * constructor, waits for its link and kills it in Dispose. The tests cover port scanning, the port
 * monitor's event order and stopping, a full measurement with every frame kind, and closing a
 * connection whose device stops partway through a frame. Stop and Close run on background threads
 * joined with a time limit, so a hang fails the test instead of blocking the run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Chronoport.Tests
{
    /// <summary>
    /// Runs against the instrument stand-in (stubs/instrument.py); Mono opens its pseudo-terminal
    /// with stubs/ptyioctl.so preloaded, as the README's test command does.
    /// </summary>
    public class InstrumentTests : IDisposable
    {
        const string PortName = "/dev/ttyUSB7";
        readonly Process instrument;

        public InstrumentTests()
        {
            string script = Path.Combine(LocalizationTests.SourceFolder(), "stubs", "instrument.py");
            this.instrument = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" --port " + PortName) { UseShellExecute = false });
            // Polls up to 100 times at 50 ms, about 5 seconds, for the script to create its link;
            // the assert fails the test if the link never appears.
            for (int i = 0; i < 100 && !File.Exists(PortName); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(File.Exists(PortName));
        }

        public void Dispose()
        {
            // SIGTERM lets the stand-in remove its link.
            Process.Start("kill", this.instrument.Id.ToString()).WaitForExit();
            // Waits for the script to end so that its link is gone before the next test starts
            // another one on the same path.
            this.instrument.WaitForExit();
        }

        [Fact]
        public void PortScannerFindsTheInstrumentAndNoneWhereThereIsNone()
        {
            Graphics.PortScanner scanner = new Graphics.PortScanner();

            Assert.True(scanner.TestPort(PortName, 100));
            // No device answers on the second path, so TestPort must report false within the same
            // timeout.
            Assert.False(scanner.TestPort("/dev/ttyUSB8", 100));
            Assert.Equal(PortName, scanner.FindPort(100));
        }

        [Fact]
        public void MonitorSearchesThenReportsTheInstrumentsPort()
        {
            List<Utilities.PortMonitor.PortStatusEventArgs> states = new List<Utilities.PortMonitor.PortStatusEventArgs>();
            Utilities.PortMonitor monitor = new Utilities.PortMonitor();
            monitor.StatusChanged += delegate(Utilities.PortMonitor sender, Utilities.PortMonitor.PortStatusEventArgs e) { states.Add(e); };

            monitor.Start();
            // Waits up to 600 × 50 ms, about 30 seconds, because the monitor searches before it
            // connects.
            for (int i = 0; i < 600 && monitor.State != Utilities.PortMonitor.PortState.Connected; i++)
            {
                Thread.Sleep(50);
            }
            monitor.Stop();

            // The handler records every event, so the first must be Searching, the second
            // Connected with the link's path, and the last, after Stop, Disabled.
            Assert.Equal(Utilities.PortMonitor.PortState.Searching, states[0].State);
            Assert.Equal(Utilities.PortMonitor.PortState.Connected, states[1].State);
            Assert.Equal(PortName, states[1].PortName);
            Assert.Equal(Utilities.PortMonitor.PortState.Disabled, states[states.Count - 1].State);
        }

        [Fact]
        public void MonitorStoppedAtOnceOrDuringTheSavedPortTestStaysStopped()
        {
            Utilities.PortMonitor monitor = new Utilities.PortMonitor();
            // The saved port is shared settings state, so it is swapped for the link and restored
            // in finally even when an assert fails.
            string saved = Protocol.AppSettings.Instance.comPort;
            Protocol.AppSettings.Instance.comPort = PortName;
            try
            {
                // Stopped right after Start, then while the saved port is being tested.
                foreach (bool waitForSearch in new[] { false, true })
                {
                    monitor.Start();
                    // On the second pass this waits up to about a second for the monitor to reach
                    // Searching, which means it is testing the saved port.
                    for (int i = 0; waitForSearch && i < 100 && monitor.State != Utilities.PortMonitor.PortState.Searching; i++)
                    {
                        Thread.Sleep(10);
                    }
                    Thread stopper = new Thread(monitor.Stop) { IsBackground = true };
                    stopper.Start();
                    // A Stop that does not return within 10 seconds fails the test, and as a
                    // background thread it cannot keep the process alive.
                    Assert.True(stopper.Join(10000));
                    // The pause gives any search still running time to report, so the state must
                    // still be Disabled afterwards.
                    Thread.Sleep(300);
                    Assert.Equal(Utilities.PortMonitor.PortState.Disabled, monitor.State);
                }
            }
            finally
            {
                Protocol.AppSettings.Instance.comPort = saved;
            }
        }

        [Fact]
        public void MeasurementReceivesEveryFrameKindAndClosesCleanly()
        {
            HashSet<Protocol.Frame.FrameType> kinds = new HashSet<Protocol.Frame.FrameType>();
            List<string> log = new List<string>();
            bool closed = false;
            Codec.SerialConnection connection = new Codec.SerialConnection();
            connection.PortName(PortName);
            connection.AddDataReceivedHandler(delegate(Codec.SerialConnection sender, Codec.SerialConnection.DataReceivedEventArgs e)
            {
                // Collects each frame kind once and the text of every Text frame; the asserts
                // below expect nine distinct kinds.
                lock (kinds)
                {
                    kinds.Add(e.Data.Type());
                    if (e.Data.Type() == Protocol.Frame.FrameType.Text)
                    {
                        log.Add(((Presentation.TextFrame)e.Data).Text);
                    }
                }
            });
            connection.AddClosedHandler(delegate { closed = true; });

            // A port that does not open would stop the run at Open's message box.
            Assert.True(new Graphics.PortScanner().TestPort(PortName, 100));
            connection.Open();
            // Waits up to about 5 seconds for all nine kinds to arrive.
            for (int i = 0; i < 100 && kinds.Count < 9; i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(connection.IsConnected());
            connection.Close();

            Assert.Equal(9, kinds.Count);
            Assert.Contains(log, text => text.StartsWith("\u0002"));
            Assert.Equal(Codec.SerialConnection.ConnectionState.Closed, connection.State());
            Assert.True(closed);

            // Disposed while measuring: the threads stop and the port closes first.
            closed = false;
            connection.Open();
            for (int i = 0; i < 100 && !connection.IsConnected(); i++)
            {
                Thread.Sleep(50);
            }
            connection.Dispose();
            // closed was reset before the second Open, so only this Dispose can have set it.
            Assert.True(closed);
        }

        [Fact]
        public void CloseEndsWhenTheInstrumentFallsSilentInsideAFrame()
        {
            // A device that answers the start command with the first bytes of a frame, then waits.
            const string cutPort = "/dev/ttyUSB9";
            // The Python code opens a raw pseudo-terminal and links it to the path. It reads one
            // byte as the start command, then writes a start byte, type 1 and two payload bytes
            // with no end, and blocks reading. SIGTERM exits through finally, so the link is
            // removed.
            string script = "import os, pty, signal, sys, tty\n" +
                "signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))\n" +
                "m, s = pty.openpty(); tty.setraw(s); os.symlink(os.ttyname(s), '" + cutPort + "')\n" +
                "try:\n    os.read(m, 1); os.write(m, b'\\xfe\\x01+1'); os.read(m, 1); os.read(m, 1)\n" +
                "finally:\n    os.unlink('" + cutPort + "')\n";
            Process device = Process.Start(new ProcessStartInfo("python3", "-c \"" + script + "\"") { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists(cutPort); i++)
            {
                Thread.Sleep(50);
            }
            Codec.SerialConnection connection = new Codec.SerialConnection();
            connection.PortName(cutPort);
            connection.Open();
            // Gives the connection time to send its start command and take in the partial frame.
            Thread.Sleep(300);

            Thread closer = new Thread(connection.Close) { IsBackground = true };
            closer.Start();
            // Close gets 5 seconds on a background thread; the device is killed before the
            // asserts, so a failed assert still leaves no process or link behind.
            bool ended = closer.Join(5000);
            Process.Start("kill", device.Id.ToString()).WaitForExit();
            device.WaitForExit();

            Assert.True(ended);
            Assert.Equal(Codec.SerialConnection.ConnectionState.Closed, connection.State());
        }
    }
}
