/*
 * Checks frame parsing from a byte queue. Wire builds well-formed frames, and the tests fix which
 * type byte gives which frame kind. They also check that a parsed frame is removed from the queue,
 * leaving the next one, and that damaged frames yield null. Test parallelization is off for the
 * whole assembly because the test classes share singleton settings, the localizer and application
 * context, the current directory and the device links.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Chronoport.Tests
{
    public class FrameTests
    {
        /// <summary>
        /// A frame as the instrument sends it: 0xFE, type, payload, 0xFF, length, checksum.
        /// </summary>
        internal static List<byte> Wire(byte type, byte[] payload)
        {
            // The checksum is 0x55 XORed with every payload byte; payload {1, 2} gives 0x55 ^ 1 ^
            // 2 = 0x56. The byte before it holds the payload length.
            byte checksum = 0x55;
            foreach (byte b in payload)
            {
                checksum ^= b;
            }
            List<byte> bytes = new List<byte> { 0xFE, type };
            bytes.AddRange(payload);
            bytes.AddRange(new byte[] { 0xFF, (byte)payload.Length, checksum });
            return bytes;
        }

        [Fact]
        public void TextFrameDecodesItsTypeAndText()
        {
            Queue<byte> queue = new Queue<byte>(Wire(1, Encoding.ASCII.GetBytes("+5.0 s/d")));

            Protocol.Frame frame = Protocol.Frame.Parse(queue);

            Assert.Equal(Protocol.Frame.FrameType.BeatRate, frame.Type());
            Assert.Equal("+5.0 s/d", ((Presentation.TextFrame)frame).Text);
            // Parse consumes the whole frame, trailer included.
            Assert.Empty(queue);
        }

        [Fact]
        public void GraphicsFrameDecodesItsBlockAndLeavesTheNextFrame()
        {
            byte[] block = { 1, 2, 4, 8, 16, 32, 64, 128 };
            List<byte> bytes = Wire(0, block);
            bytes.AddRange(Wire(7, Encoding.ASCII.GetBytes("x")));
            Queue<byte> queue = new Queue<byte>(bytes);

            Protocol.Frame frame = Protocol.Frame.Parse(queue);

            Assert.Equal(Protocol.Frame.FrameType.Graphics, frame.Type());
            Assert.Equal(block, ((Graphics.CloneableFrame)frame).data);
            // The type 7 frame queued behind the graphics frame is still whole and parses as a
            // Mode frame.
            Assert.Equal(Protocol.Frame.FrameType.Mode, Protocol.Frame.Parse(queue).Type());
        }

        [Fact]
        public void DamagedFramesAreRefused()
        {
            List<byte> wrongChecksum = Wire(2, Encoding.ASCII.GetBytes("0.4 ms"));
            // Each copy breaks one rule: a flipped checksum bit, a length one too high, a missing
            // checksum byte, the unknown type 9, and a first byte other than 0xFE.
            wrongChecksum[wrongChecksum.Count - 1] ^= 1;
            List<byte> wrongLength = Wire(2, Encoding.ASCII.GetBytes("0.4 ms"));
            wrongLength[wrongLength.Count - 2]++;
            List<byte> incomplete = Wire(2, Encoding.ASCII.GetBytes("0.4 ms"));
            incomplete.RemoveAt(incomplete.Count - 1);
            List<byte> unknownType = Wire(9, Encoding.ASCII.GetBytes("0.4 ms"));
            List<byte> notAStart = Wire(2, Encoding.ASCII.GetBytes("0.4 ms"));
            notAStart[0] = 0x00;

            foreach (List<byte> bytes in new[] { wrongChecksum, wrongLength, incomplete, unknownType, notAStart })
            {
                Assert.Null(Protocol.Frame.Parse(new Queue<byte>(bytes)));
            }
        }

        [Fact]
        public void GraphicsFrameWithAWrongByteAfterItsPayloadIsRefused()
        {
            // Nine payload bytes, the eighth an 0xFF: the frame checks out, but the ninth byte
            // stands where a graphics frame has its end byte. The refused frame stays in the queue.
            byte[] payload = { 1, 2, 3, 4, 5, 6, 7, 0xFF, 9 };
            List<byte> bytes = new List<byte> { 0xFE, 0 };
            bytes.AddRange(payload);
            byte checksum = 0x55;
            // The length and checksum cover only the eight payload bytes that are not 0xFF, so
            // they agree with the frame the length scan finds.
            foreach (byte b in payload.Where(b => b != 0xFF))
            {
                checksum ^= b;
            }
            bytes.AddRange(new byte[] { 0xFF, 8, checksum });
            Queue<byte> queue = new Queue<byte>(bytes);
            Assert.Equal(13, Protocol.Frame.GetFrameLength(queue));

            Assert.Null(Protocol.Frame.Parse(queue));
            // A refused frame stays in the queue byte for byte, unlike a frame that parses.
            Assert.Equal(bytes, queue);
        }

        [Fact]
        public void TextFrameLengthOutOfRangeThrows()
        {
            List<byte> bytes = Wire(10, Encoding.ASCII.GetBytes("log"));

            // Decode throws for a length beyond the queued bytes and for 4, which cannot hold the
            // five bytes of start, type, end, length and checksum.
            Assert.Throws<Presentation.PresentationCodecException>(() => Presentation.TextFrame.Decode(new Queue<byte>(bytes), bytes.Count + 1));
            Assert.Throws<Presentation.PresentationCodecException>(() => Presentation.TextFrame.Decode(new Queue<byte>(bytes), 4));
        }
    }
}
