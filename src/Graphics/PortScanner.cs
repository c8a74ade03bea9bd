using System;
using System.Collections.Generic;
using System.IO.Ports;

using Codec;
using Protocol;

namespace Graphics
{
    /// <summary>
    /// Looks for the instrument: a port holds it when a start command is answered with a frame.
    /// </summary>
    class PortScanner
    {
        private readonly int readTimeout = 10;
        private int baudRate = 115200;

        /// <summary>
        /// Opens the port as SerialConnection does, sends the start command and reads for up to
        /// pollingCount short reads until a frame parses; then sends the stop command and closes.
        /// A port that cannot be opened is no instrument, without a message.
        /// </summary>
        public bool TestPort( string portName, int pollingCount )
        {
            SerialPort port = new SerialPort();
            port.DataBits = 8;
            port.StopBits = StopBits.One;
            port.Parity = Parity.None;
            port.PortName = portName;
            port.BaudRate = baudRate;
            port.ReadTimeout = readTimeout;

            try
            {
                port.Open();
            }
            catch( Exception )
            {
                return false;
            }

            Frame frame = null;
            try
            {
                port.Write( new byte[] { Checksum.ChecksumSeed }, 0, 1 );

                Queue<byte> buffer = new Queue<byte>( 64 );
                byte[] chunk = new byte[64];
                // Bytes still due after the end byte: the length and the checksum.
                int trailing = -1;
                for( int poll = 0; poll < pollingCount && frame == null; poll++ )
                {
                    int count;
                    try
                    {
                        count = port.Read( chunk, 0, chunk.Length );
                    }
                    catch( TimeoutException )
                    {
                        continue;
                    }

                    for( int i = 0; i < count && frame == null; i++ )
                    {
                        // wait for a frame start
                        if( buffer.Count == 0 && chunk[i] != Checksum.FrameStart )
                        {
                            continue;
                        }
                        buffer.Enqueue( chunk[i] );
                        if( trailing < 0 && chunk[i] == Checksum.FrameEnd )
                        {
                            trailing = 2;
                        }
                        else if( trailing > 0 && --trailing == 0 )
                        {
                            frame = Frame.Parse( buffer );
                            buffer.Clear();
                            trailing = -1;
                        }
                    }
                }

                port.Write( new byte[] { Checksum.StopCommand }, 0, 1 );
            }
            catch( Exception )
            {
                frame = null;
            }
            finally
            {
                port.Close();
            }
            return frame != null;
        }

        /// <summary>
        /// Returns the first port on which the instrument answers, or null.
        /// </summary>
        public string FindPort( int pollingCount )
        {
            foreach( string name in SerialPort.GetPortNames() )
            {
                if( TestPort( name, pollingCount ) )
                {
                    return name;
                }
            }
            return null;
        }
    }
}
