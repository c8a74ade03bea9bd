/*
 * Turns a raw byte queue into a frame object. Parse checks that the first byte is the frame start
 * and asks GetFrameLength whether the frame is complete. It then reads the type from the second
 * byte and passes the queue to the decoder for that type; any failed check gives null.
 * GetFrameLength skips the start and type bytes. It counts and XORs the following bytes, from
 * ChecksumSeed, until a frame-end byte. The two bytes after that end must equal the count and the
 * checksum.
 */
using System;
using System.Collections.Generic;

using Codec;
using Graphics;
using Presentation;

namespace Protocol
{
	class Frame : ICloneable
	{
        #region types defs
		/// <summary>
		/// Parse maps a frame's second byte to these values; any value without a case there,
		/// Unknown included, makes Parse return null.
		/// </summary>
		public enum FrameType
		{
			Unknown = -1,

			BeatRate = 1,
			BeatError = 2,
			PeriodTime = 3,
			Progress = 4,
			BeatNumber = 5,
			SelectedBeatNumber = 6,
			Mode = 7,
            Text = 10,

			Graphics = 0
        }
        #endregion

        protected void Type( FrameType value )
        {
            type = value;
        }
    	public FrameType Type()
        {
            return type;
        }

		/// <summary>
		/// Only peeks and enumerates, never dequeuing, so the decoders receive the whole queue with
		/// the length from GetFrameLength.
		/// </summary>
		public static Frame Parse( Queue<byte> frame )
		{
            if( frame.Peek() != Checksum.FrameStart )
            {
                return null;
            }

			int data_size = GetFrameLength( frame );

			// Zero covers a frame that is too short, has no end byte, or fails the length or
			// checksum test.
			if( data_size == 0 )
			{
				return null;
			}

            Queue<byte>.Enumerator it = frame.GetEnumerator();
            
            // Two steps put the enumerator on the byte after the start, which holds the type.
            it.MoveNext();
            it.MoveNext();

			FrameType t = ByteConverter<FrameType>.FromByte( it.Current );
			
            switch( t )
			{
                case FrameType.BeatRate:   return TextFrame.Decode( frame, data_size );
                case FrameType.BeatError:  return TextFrame.Decode( frame, data_size );
                case FrameType.PeriodTime: return TextFrame.Decode( frame, data_size );
                case FrameType.Progress:   return TextFrame.Decode( frame, data_size );
                case FrameType.BeatNumber: return TextFrame.Decode( frame, data_size );
                case FrameType.SelectedBeatNumber: return TextFrame.Decode( frame, data_size );
                case FrameType.Mode:       return TextFrame.Decode( frame, data_size );
                
                case FrameType.Text:       return TextFrame.Decode( frame, data_size );
                
                case FrameType.Graphics:   return CloneableFrame.Parse( frame, data_size );
                
                default:              return null;
            }
        }


        /// <summary>
        /// Check given frame validity.
        /// </summary>
        /// <param name="frame">Received datas.</param>
        /// <returns>If the frame is complete returns its total length, otherwise 0.</returns>
        public static int GetFrameLength(Queue<byte> frame)
        {
            // Too few bytes counts as incomplete and returns 0, while a wrong first byte throws
            // instead.
            if( frame.Count < Checksum.FrameOverhead )
            {
                return 0;
            }

            if( frame.Peek() != Checksum.FrameStart )
            {
                throw new CodecException("CheckFrameStructure() input does not start with frame START");
            }

            Queue<byte>.Enumerator it = frame.GetEnumerator();

            it.MoveNext();
            it.MoveNext();

            int data_size = 0;
            byte checksum = Checksum.ChecksumSeed;
            bool packet_complete = false;

            // When the two bytes after an end byte do not match, scanning resumes after that end
            // byte. That byte is left out of the count and checksum, so an end-byte value can sit
            // inside the data.
            while( !packet_complete )
            {
                bool found_end = false;
                while( it.MoveNext() )
                {
                    if( it.Current == Checksum.FrameEnd )
                    {
                        found_end = true;
                        break;
                    }

                    checksum ^= it.Current;
                    data_size++;
                }

                if( found_end == false )
                {
                    return 0;
                }

                // Copying the struct enumerator lets the length and checksum be peeked while it
                // stays on the end byte, where a failed match resumes.
                Queue<byte>.Enumerator end = it;

                // For example, data bytes 0x01 and 0x02 give data_size 2 and checksum
                // ChecksumSeed^0x01^0x02, and the frame passes only if the next two bytes are 2
                // and that value. A byte is compared with the int count, so more than 255 counted
                // bytes never passes.
                if( end.MoveNext() == true && end.Current == data_size )
                {
                    if( end.MoveNext() == true && end.Current == checksum )
                    {
                        packet_complete = true;
                    }
                }
            }

            // Total frame size: for example 3 counted bytes give 3 + FrameOverhead.
            return packet_complete ? data_size + Checksum.FrameOverhead : 0;
        }
		
		/// <summary>
		/// A memberwise copy of the runtime type, so subclass fields are copied too, but any arrays
		/// or lists they reference are shared with the original.
		/// </summary>
		public object Clone()
		{
		    return this.MemberwiseClone();
		}

        // data
        private FrameType type;
    }
}
