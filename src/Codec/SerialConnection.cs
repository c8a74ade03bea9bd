/*
 * Runs a serial link on two background threads. Open sets the port to 8 data bits, one stop bit,
 * no parity and the stored baud rate, opens it, and starts a reader and a writer. The reader
 * collects bytes from a frame start through the frame end and two trailing bytes, then hands them
 * to Frame.Parse. The writer drains a shared byte queue to the port, at most 16 bytes per write.
 * Commands reach the device only through that queue, under a lock on it. The volatile running flag
 * ties the threads together, and the state becomes Connected only after a frame has parsed.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

using Protocol;
using Utilities;

namespace Codec
{
    class SerialConnection : IDisposable
    {
        #region types defs
        public class DataReceivedEventArgs
        {
            public Frame Data;

            public DataReceivedEventArgs( Frame data )
            {
                this.Data = data;
            }
        }

        /// <summary>
        /// Closed and Open are read from the port itself in State(); only Connected is ever stored,
        /// once a frame has parsed.
        /// </summary>
        public enum ConnectionState
        {
            Closed = 0,
            Open = 1,
            Connected = 2,
        }

        /// <summary>
        /// Each command goes out as one byte: Start queues Checksum.ChecksumSeed and Stop queues
        /// Checksum.StopCommand.
        /// </summary>
        public enum SerialCommand
        {
            Start = 0,
            Stop = 1,
        }

        public delegate void PortEventHandler( SerialConnection connection );
        public delegate void DataReceivedHandler( SerialConnection connection, DataReceivedEventArgs e );
        #endregion

        #region fields
        private string portName;
        /// <summary>
        /// Written by Open and Close on the calling thread and polled by both worker threads;
        /// volatile so each loop sees the change without a lock.
        /// </summary>
        private volatile bool running;
        /// <summary>
        /// State(value) stores nothing but Connected and Close resets this to Closed, so those are
        /// the only values it takes after construction.
        /// </summary>
        private ConnectionState state;
        private event DataReceivedHandler dataReceived;
        private event PortEventHandler opened;
        private event PortEventHandler closed;
        private Thread readThread;
        private Thread writeThread;
        private bool disposed;

        private SerialPort port = new SerialPort();
        /// <summary>
        /// Shared by SendCommand and the write thread, which both touch it inside lock(sendQueue);
        /// Close clears it only after both threads are joined.
        /// </summary>
        private Queue<byte> sendQueue = new Queue<byte>();
        private readonly int writeTimeout = 100;
        /// <summary>
        /// Once a frame has started, reads wait up to 500 ms for the rest, so a frame cut short
        /// cannot hold the read thread.
        /// </summary>
        private readonly int blockingReadTimeout = 500;
        private int baudRate = 115200;
        #endregion

        #region properties
        /// <summary>
        /// Ignored unless the port is closed, so the name cannot change under a live connection.
        /// </summary>
        public void PortName( string value )
        {
            if( State() == ConnectionState.Closed )
            {
                portName = value;
            }
        }
        public string PortName()
        {
            return portName;
        }
        public bool IsConnected()
        {
            return State() == ConnectionState.Connected;
        }
        /// <summary>
        /// A closed port is reported as Closed whatever the stored field holds. An open port
        /// reports Connected only once a parsed frame has set it, and Open otherwise.
        /// </summary>
        public ConnectionState State()
        {
            if( port.IsOpen )
            {
                if( state != ConnectionState.Connected )
                {
                    return ConnectionState.Open;
                }
                return ConnectionState.Connected;
            }
            return ConnectionState.Closed;
        }
        /// <summary>
        /// Any value other than Connected is dropped, so the stored state drops back only through
        /// Close.
        /// </summary>
        public void State( ConnectionState value )
        {
            if( value == ConnectionState.Connected )
            {
                state = value;
            }
        }
        #endregion

        #region handlers
        public void AddDataReceivedHandler( DataReceivedHandler handler )
        {
            dataReceived += handler;
        }
        public void RemoveDataReceivedHandler( DataReceivedHandler handler )
        {
            dataReceived -= handler;
        }
        public void AddOpenedHandler( PortEventHandler handler )
        {
            opened += handler;
        }
        public void RemoveOpenedHandler( PortEventHandler handler )
        {
            opened -= handler;
        }
        public void AddClosedHandler( PortEventHandler handler )
        {
            closed += handler;
        }
        public void RemoveClosedHandler( PortEventHandler handler )
        {
            closed -= handler;
        }
        #endregion

        public SerialConnection()
        {
            PortName( "" );
        }

        ~SerialConnection()
        {
            // The finalizer passes through Dispose, which closes and disposes the port from the
            // finalizer thread as well.
            Dispose();
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Only the disposing branch touches the
        /// port, closing it first and then disposing it.
        /// </summary>
        private void Dispose( bool disposing )
        {
            if( !disposed )
            {
                if( disposing )
                {
                    // The threads stop before the port they read and write goes away.
                    Close();
                    port.Dispose();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Opens the port and starts the reading and writing threads.
        /// </summary>
        public void Open()
        {
            // A running read thread means Open already succeeded, so a second call does nothing.
            if( readThread != null )
            {
                return;
            }

            // OpenPort catches any failure and shows a message instead of throwing, so success is
            // judged by IsOpen below.
            OpenPort();

            if( !port.IsOpen )
            {
                // Without an open port no thread starts and the opened handlers are not called.
                return;
            }

            // Set before the threads start, because each loop exits at once if it reads false.
            running = true;

            readThread = new Thread( new ThreadStart( this.ReadLoop ) );
            readThread.Name = "COM Data In";
            readThread.Start();

            writeThread = new Thread( new ThreadStart( this.WriteLoop ) );
            writeThread.Name = "COM Data Out";
            writeThread.Start();

            // The start byte is only queued here; the write thread sends it on its next pass,
            // within about 100 ms.
            SendCommand( SerialCommand.Start );

            if( opened != null )
            {
                opened( this );
            }
        }

        /// <summary>
        /// Port settings are applied only when the port is closed, since they are skipped if it is
        /// already open.
        /// </summary>
        private void OpenPort()
        {
            if( port.IsOpen )
            {
                return;
            }

            port.DataBits = 8;
            port.StopBits = StopBits.One;
            port.Parity = Parity.None;
            port.PortName = PortName();
            port.BaudRate = baudRate;

            try
            {
                port.Open();
            }
            catch( Exception )
            {
                Checksums.ShowMessage( string.Format( Localizer.Translate( "ERR_Cannot_open_port" ), PortName() ) );
            }
        }

        /// <summary>
        /// Sends the stop command, stops the threads and closes the port.
        /// </summary>
        public void Close()
        {
            // Does nothing if the port is not open, so a Dispose after Close does no second
            // shutdown.
            if( !port.IsOpen )
            {
                return;
            }

            // A short write timeout keeps the stop byte write from blocking long. The 500 ms sleep
            // gives the write thread, which wakes every 100 ms, time to send that byte before
            // running is cleared.
            port.WriteTimeout = 200;
            SendCommand( SerialCommand.Stop );
            Thread.Sleep( 500 );

            running = false;

            // Join can take up to about 500 ms while the reader waits for a frame start or for the
            // rest of a frame.
            readThread.Join();
            readThread = null;
            writeThread.Join();
            writeThread = null;

            // Bytes still queued are dropped, so a later Open starts with only its own start byte.
            sendQueue.Clear();
            port.Close();
            state = ConnectionState.Closed;

            if( closed != null )
            {
                closed( this );
            }
        }

        public void SendCommand( SerialCommand command )
        {
            lock( sendQueue )
            {
                switch( command )
                {
                    case SerialCommand.Start:
                        sendQueue.Enqueue( Checksum.ChecksumSeed );
                        break;
                    case SerialCommand.Stop:
                        sendQueue.Enqueue( Checksum.StopCommand );
                        break;
                }
            }
        }

        /// <summary>
        /// Reads incoming frames and passes each complete one to the data handlers.
        /// </summary>
        public void ReadLoop()
        {
            // Kept across loop passes. Only the timeout path clears it outright, and a failed
            // parse removes bytes up to the first frame end and the two bytes after it.
            Queue<byte> buffer = new Queue<byte>( 64 );
            Frame frame = null;

            while( running )
            {
                // With a 500 ms wait per byte while hunting for a frame start, the loop rechecks
                // running about twice a second when the line is idle.
                port.ReadTimeout = 500;

                // wait for a frame start
                byte value;
                do
                {
                    try
                    {
                        value = (byte)port.ReadByte();
                    }
                    catch( TimeoutException )
                    {
                        // A timeout falls through to the while test, which rechecks running before
                        // the next read.
                        value = 0;
                    }
                }
                while( value != Checksum.FrameStart && running );

                // Returning here ends the thread, which is what Join in Close waits for.
                if( !running )
                {
                    return;
                }

                buffer.Enqueue( value );

                try
                {
                    port.ReadTimeout = blockingReadTimeout;
                    frame = null;

                    // read up to the frame end, then length and checksum
                    do
                    {
                        value = (byte)port.ReadByte();
                        buffer.Enqueue( value );
                    }
                    while( value != Checksum.FrameEnd );

                    // The two bytes after the frame end are the length and checksum that
                    // Frame.GetFrameLength compares.
                    buffer.Enqueue( (byte)port.ReadByte() );
                    buffer.Enqueue( (byte)port.ReadByte() );

                    frame = Frame.Parse( buffer );

                    // Removes bytes from the front through the first frame-end byte, then the
                    // length and checksum bytes.
                    if( frame == null )
                    {
                        // drop the invalid frame
                        while( buffer.Dequeue() != Checksum.FrameEnd )
                        {
                        }
                        buffer.Dequeue();
                        buffer.Dequeue();
                    }
                }
                catch( TimeoutException )
                {
                    // A frame cut short: whatever was collected is parsed once and then thrown
                    // away.
                    frame = Frame.Parse( buffer );
                    buffer.Clear();
                }

                if( frame != null )
                {
                    // Any parsed frame marks the link Connected, and IsConnected reports true from
                    // then until Close.
                    State( ConnectionState.Connected );

                    if( dataReceived != null )
                    {
                        // Handlers receive a shallow copy in event args of their own, so a handler
                        // may keep it, as MainForm does when it queues the frame for the GUI thread.
                        dataReceived( this, new DataReceivedEventArgs( (Frame)frame.Clone() ) );
                    }
                    frame = null;
                }
            }
        }

        /// <summary>
        /// Loops until running clears, sleeping 100 ms after every pass. It returns at once if the
        /// port was not open when the thread started.
        /// </summary>
        private void WriteLoop()
        {
            if( !port.IsOpen )
            {
                return;
            }

            byte[] chunk = new byte[16];
            port.WriteTimeout = writeTimeout;

            while( running )
            {
                try
                {
                    // This count is read outside the lock only as a quick test; the inner loop
                    // rechecks it while holding the lock.
                    if( sendQueue.Count > 0 )
                    {
                        lock( sendQueue )
                        {
                            while( sendQueue.Count > 0 )
                            {
                                // With 20 bytes queued, the first pass writes and removes 16 and
                                // the second writes the last 4.
                                int count = sendQueue.Count > 16 ? 16 : sendQueue.Count;
                                for( int i = 0; i < count; i++ )
                                {
                                    // ElementAt copies from the front of the queue without
                                    // removing, so chunk order matches queue order.
                                    chunk[i] = sendQueue.ElementAt( i );
                                }
                                port.Write( chunk, 0, count );
                                // Dequeued once written, so a write that times out keeps them.
                                for( int i = 0; i < count; i++ )
                                {
                                    sendQueue.Dequeue();
                                }
                            }
                        }
                    }
                }
                catch( TimeoutException )
                {
                }

                // The sleep bounds how soon a newly queued command is sent.
                Thread.Sleep( 100 );
            }
        }
    }
}
