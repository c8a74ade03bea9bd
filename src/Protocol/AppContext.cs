/*
 * Holds the app's shared objects in one instance created when the type is first used. Reading
 * Instance builds the sample set, serial connection, port monitor and printer together.
 */
using System;

namespace Protocol
{
    class AppContext
    {
        public static AppContext Instance
        {
            get
            {
                return AppContext.instance;
            }
        }

        public Application.SampleSet Samples = new Application.SampleSet();
        public Codec.SerialConnection Engine = new Codec.SerialConnection();
        public Utilities.PortMonitor Monitor = new Utilities.PortMonitor();
        public Application.ReportPrinter Printer = new Application.ReportPrinter();
        static readonly AppContext instance = new AppContext();

        private AppContext()
        {
        }
    }
}
