/*
 * Decodes a variable-length frame whose payload is text, taking its bytes from a shared queue.
 */
using System;
using System.Collections.Generic;

namespace Presentation
{
    sealed class TextFrame : Protocol.Frame
    {
        string text;

        public string Text
        {
            get
            {
                return this.text;
            }
            private set
            {
                this.text = value;
            }
        }

        public static TextFrame Decode(Queue<byte> queue, int length)
        {
            if (length < Codec.Checksum.FrameOverhead || length > queue.Count)
            {
                throw new PresentationCodecException("Invalid text frame length: " + length);
            }
            TextFrame frame = new TextFrame();
            queue.Dequeue();
            frame.Type(Codec.ByteConverter<Protocol.Frame.FrameType>.FromByte(queue.Dequeue()));
            // The text is whatever remains after the frame overhead: a length of overhead + 4
            // yields four text bytes. The leading byte, type byte and three trailing bytes are
            // dequeued around it.
            int textLength = length - Codec.Checksum.FrameOverhead;
            byte[] textBytes = new byte[textLength];
            for (int i = 0; i < textLength; i++)
            {
                textBytes[i] = queue.Dequeue();
            }
            queue.Dequeue();
            queue.Dequeue();
            queue.Dequeue();
            // Encoding.Default depends on the platform, so the same bytes can decode differently
            // on another system.
            frame.Text = System.Text.Encoding.Default.GetString(textBytes);
            return frame;
        }

        public object ShallowCopy()
        {
            return this.MemberwiseClone();
        }
    }
}
