/*
 * Holds one 8-byte sample as a public array that renderers read bit by bit.
 */
namespace Codec
{
    public class BitBlock
    {
        public byte[] bytes;

        public BitBlock()
        {
            this.bytes = new byte[8];
        }

        /// <summary>
        /// Adopts data only when it is exactly 8 bytes long; any other length leaves bytes null.
        /// </summary>
        public BitBlock(byte[] data)
        {
            if (data.Length == 8)
            {
                this.bytes = data;
            }
        }

        public void Clear()
        {
            for (int i = 0; i < 8; i++)
            {
                this.bytes[i] = 0;
            }
        }
    }
}
