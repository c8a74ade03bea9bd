/*
 * Checks that a logger which is never disposed still writes its buffered text to its file once it
 * is finalized.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace Chronoport.Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// NoInlining keeps the logger local to this frame, so nothing in the test method holds it
        /// when the collector runs; the private InternalWrite is reached through reflection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void WriteAndDrop(string path, string text)
        {
            Utilities.Logger logger = Utilities.Logger.Create(path);
            typeof(Utilities.Logger).GetMethod("InternalWrite", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logger, new object[] { text });
        }

        [Fact]
        public void LoggerLeftUndisposedStillWritesWhatItBuffered()
        {
            // Finalizers run in no set order, so several loggers are left at once.
            string[] paths = new string[20];
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = Path.GetTempFileName();
                WriteAndDrop(paths[i], "buffered");
            }
            // WaitForPendingFinalizers blocks until the collected loggers' finalizers have run, so
            // each file must then hold exactly the written text.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            foreach (string path in paths)
            {
                Assert.Equal("buffered", File.ReadAllText(path));
                File.Delete(path);
            }
        }
    }
}
