/*
 * Feeds parsed frames straight into the main form's private OnDataReceived handler, with no serial
 * connection, and checks the log box, the beat error field and the shared sample set.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Chronoport.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void ReceivedFramesFillTheFieldsTheLogAndTheChronogram()
        {
            System.Environment.CurrentDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            // The sample set belongs to the shared application context, so it is cleared first to
            // count only this test's block.
            Application.SampleSet samples = Protocol.AppContext.Instance.Samples;
            samples.Clear();
            using (Forms.MainForm form = new Forms.MainForm())
            {
                MethodInfo received = typeof(Forms.MainForm).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance);
                List<byte> bytes = FrameTests.Wire(10, Encoding.ASCII.GetBytes("old line\n"));
                bytes.AddRange(FrameTests.Wire(10, Encoding.ASCII.GetBytes("\u0002Beat 1\\t+5.0\n")));
                bytes.AddRange(FrameTests.Wire(2, Encoding.ASCII.GetBytes("0.4 ms")));
                bytes.AddRange(FrameTests.Wire(0, new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 }));
                Queue<byte> queue = new Queue<byte>(bytes);

                while (queue.Count > 0)
                {
                    // Each Parse takes one frame off the queue, and the handler is called with a
                    // null sender.
                    received.Invoke(form, new object[] { null, new Codec.SerialConnection.DataReceivedEventArgs(Protocol.Frame.Parse(queue)) });
                }

                TextBox log = (TextBox)form.Controls.Find("LogTextBox", true)[0];
                Assert.Equal("Beat 1\t+5.0\r\n", log.Text);
                Assert.Equal("0.4 ms", form.Controls.Find("TextBox_BeatError", true)[0].Text);
                Assert.Equal("0.4 ms", samples.BeatErrorValue);
                // The one graphics frame adds exactly one block.
                Assert.Single(samples.Blocks);
            }
        }
    }
}
