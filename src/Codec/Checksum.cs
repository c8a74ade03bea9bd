/*
 * Holds protocol byte constants and an XOR checksum over a byte range, seeded with 0x55.
 */
namespace Codec
{
    public class Checksum
    {
        public static readonly byte ByteOne = 1;  // 0x01
        public static readonly byte ByteTwo = 2;  // 0x02
        public static readonly byte ByteThree = 3;  // 0x03
        public static readonly byte ByteFour = 4;  // 0x04
        public static readonly byte ByteFive = 5;  // 0x05
        public static readonly byte ByteSix = 6;  // 0x06
        public static readonly byte ByteSeven = 7;  // 0x07
        public static readonly byte ByteTen = 10; // 0x0A

        public static readonly byte ByteZero = 0;   // 0x00
        public static readonly byte FrameStart = 254;  // 0xFE
        public static readonly byte FrameEnd = 255; // 0xFF
        public static readonly byte ChecksumSeed = 85;  // 0x55
        public static readonly byte StopCommand = 51;    // 0x33
        public static readonly int FrameOverhead = 5;
        public static readonly byte ClearScreen = 2;

        public static byte ComputeChecksum(byte[] tmp, int offset, int size)
        {
            byte uSum = ChecksumSeed;

            // XORs size bytes from offset into the seed, so bytes 01 02 give 0x55^0x01^0x02 =
            // 0x56. A size of 0 returns the seed, and a range past the array end throws
            // IndexOutOfRangeException.
            for (int i = 0; i < size; i++)
            {
                uSum = (byte) (uSum ^ tmp[i + offset]);
            }

            return uSum;
        }
    }
}
