/*
 * Parses a fixed-length frame carrying an 8-byte payload out of a byte queue, and gives the frame
 * a deep Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Graphics
{
    class CloneableFrame : Protocol.Frame, ICloneable
    {
        public static CloneableFrame Parse(Queue<byte> queue, int length)
        {
            // Null means not a frame of this kind, also when the byte after the payload is not the
            // end byte; nothing is dequeued then.
            if (length != FrameLength || GetFrameLength(queue) == 0 || queue.ElementAt(2 + PayloadLength) != Codec.Checksum.FrameEnd)
            {
                return null;
            }

            // Consumes 13 bytes: one leading byte, the type byte, the 8 payload bytes and three
            // trailing bytes, the first of which was checked as the end byte.
            CloneableFrame frame = new CloneableFrame();
            queue.Dequeue();
            frame.Type(Codec.ByteConverter<Protocol.Frame.FrameType>.FromByte(queue.Dequeue()));
            for (int i = 0; i < PayloadLength; i++)
            {
                frame.data[i] = queue.Dequeue();
            }
            queue.Dequeue();
            queue.Dequeue();
            queue.Dequeue();
            return frame;
        }

        public static readonly int PayloadLength = 8;
        public static readonly int FrameLength = Codec.Checksum.FrameOverhead + PayloadLength;
        public byte[] data = new byte[PayloadLength];

        public object Clone()
        {
            // MemberwiseClone would share the payload array, so the array is copied to keep
            // changes to the clone off the original.
            CloneableFrame copy = (this.MemberwiseClone() as CloneableFrame);
            copy.data = (this.data.Clone() as byte[]);
            return copy;
        }
    }
}
