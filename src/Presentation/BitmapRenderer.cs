/*
 * Paints sample blocks into a 32-bit bitmap, one column per chosen sample and one band of rows per
 * bit: black for a set bit, white for a clear one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Presentation
{
    class BitmapRenderer
    {
        public static void Render(Bitmap bitmap, Application.SampleSet samples)
        {
            RenderRange(bitmap, samples, 0, samples.Blocks.Count);
        }

        public unsafe static void RenderRange(Bitmap bitmap, Application.SampleSet samples, int start, int count)
        {
            if (start < 0 || count < 0)
            {
                throw new ArgumentException("Sample start index and sample count must be >= 0");
            }
            if (samples.Blocks.Count == 0)
            {
                return;
            }
            if (start + count > samples.Blocks.Count)
            {
                count = samples.Blocks.Count - start;
            }
            int columns = Math.Min(count, bitmap.Width);
            // Samples are spread over the width. For 6000 samples on 1181 columns the step is 6000
            // / 1180 ≈ 5.08, so the last column picks sample 5999. With fewer samples than columns
            // the step is 1 and only the first count columns are painted.
            float step = (float)count / (float)(bitmap.Width - 1);
            if (step < 1.0f)
            {
                step = 1.0f;
            }
            // The whole bitmap is locked, as every column and row may be drawn.
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // With 8-byte blocks and 128 rows this is 2 rows per bit; any rows left over below the
            // 64 bands stay untouched.
            int rowsPerBit = bitmap.Height / (8 * samples.Blocks[0].bytes.Length);
            for (int column = 0; column < columns; column++)
            {
                int index = (int)(start + column * step);
                if (index >= samples.Blocks.Count)
                {
                    index = samples.Blocks.Count - 1;
                }
                Codec.BitBlock block = samples.Blocks[index];
                // Each column restarts at the top row and moves down one stride per row, so bit 0
                // of byte 0 is drawn at the top.
                uint* pixel = (uint*)data.Scan0.ToPointer();
                int bit = 0;
                int byteIndex = 0;
                while (byteIndex < block.bytes.Length)
                {
                    for (int row = 0; row < rowsPerBit; row++)
                    {
                        bool set = ((block.bytes[byteIndex] >> bit) & 0x01) == 0x01;
                        pixel[column] = set ? 0xFF000000 : 0xFFFFFFFF;
                        pixel = (uint*)((byte*)pixel + data.Stride);
                    }
                    bit++;
                    if (bit > 7)
                    {
                        bit = 0;
                        byteIndex++;
                    }
                }
            }
            bitmap.UnlockBits(data);
        }
    }
}
