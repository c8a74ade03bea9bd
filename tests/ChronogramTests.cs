/*
 * Checks chronogram drawing end to end. The panel is drawn to a bitmap at three scroll positions,
 * and the sample under given columns is read back. The bitmap renderer is also called directly to
 * check its argument rules, its clipping at the end of the set and a pixel format other than
 * 32-bit ARGB. The asserts rely on the bit-pattern set, in which sample n has only bit n set.
 */
using System;
using System.Drawing;
using Xunit;

namespace Chronoport.Tests
{
    public class ChronogramTests
    {
        static readonly int Black = Color.Black.ToArgb();
        static readonly int White = Color.White.ToArgb();

        /// <summary>
        /// The row of the one set bit in a column of the panel's picture, or -1.
        /// </summary>
        static int SetBit(Bitmap picture, int column, int rowsPerBit)
        {
            int found = -1;
            for (int bit = 0; bit < 64; bit++)
            {
                // Reads one pixel per bit, at the top row of that bit's band, shifted by 1 for the
                // one-pixel frame; any colour but black or white, or a second black bit, fails the
                // test.
                int pixel = picture.GetPixel(1 + column, 1 + bit * rowsPerBit).ToArgb();
                Assert.True(pixel == Black || pixel == White);
                if (pixel == Black)
                {
                    Assert.Equal(-1, found);
                    found = bit;
                }
            }
            return found;
        }

        [Fact]
        public void PanelDrawsTheSetScrolledAndAtTheEnd()
        {
            using (Forms.ChronoSamplePanel panel = new Forms.ChronoSamplePanel())
            {
                panel.Size = new Size(42, 150);
                panel.LineWidth = 1;
                panel.Zoom = 1;
                panel.Samples = Application.SampleSet.CreateBitPatterns();
                // Mirrors PlotRectangle: the height loses the frame on both sides and the system
                // scroll bar. For example, a 17-pixel bar gives 131 rows and 2 rows per bit.
                int plotHeight = 150 - 2 - System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;
                int rowsPerBit = plotHeight / 64;

                using (Bitmap picture = new Bitmap(42, 150))
                {
                    panel.DrawToBitmap(picture, new Rectangle(0, 0, 42, 150));
                    // The width-1 frame covers the control's corner pixel.
                    Assert.Equal(Black, picture.GetPixel(0, 0).ToArgb());
                    Assert.Equal(0, SetBit(picture, 0, rowsPerBit));
                    Assert.Equal(5, SetBit(picture, 5, rowsPerBit));

                    panel.ScrollOffset = 10;
                    panel.DrawToBitmap(picture, new Rectangle(0, 0, 42, 150));
                    Assert.Equal(10, SetBit(picture, 0, rowsPerBit));

                    panel.ScrollToEnd();
                    panel.DrawToBitmap(picture, new Rectangle(0, 0, 42, 150));
                    // The plot is 40 columns wide, so 64 samples end at offset 24 and column 39
                    // holds the last sample, 63.
                    Assert.Equal(24, panel.ScrollOffset);
                    Assert.Equal(24, SetBit(picture, 0, rowsPerBit));
                    Assert.Equal(63, SetBit(picture, 39, rowsPerBit));

                    panel.ResetView();
                    Assert.Equal(0, panel.ScrollOffset);
                }
            }
        }

        [Fact]
        public void RenderRangeRefusesNegativeValuesAndCutsTheCount()
        {
            Application.SampleSet samples = Application.SampleSet.CreateBitPatterns();
            using (Bitmap bitmap = new Bitmap(10, 65))
            {
                // Negative offsets and counts throw instead of being clamped.
                Assert.Throws<ArgumentException>(() => Presentation.BitmapRenderer.RenderRange(bitmap, samples, -1, 5));
                Assert.Throws<ArgumentException>(() => Presentation.BitmapRenderer.RenderRange(bitmap, samples, 0, -5));

                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Red);
                }
                // Asks for 100 samples starting at 60 where only four exist: columns 0 to 3 are
                // drawn, and column 4 keeps the red fill, which shows the count is cut.
                Presentation.BitmapRenderer.RenderRange(bitmap, samples, 60, 100);

                Assert.Equal(Black, bitmap.GetPixel(0, 60).ToArgb());
                Assert.Equal(Black, bitmap.GetPixel(3, 63).ToArgb());
                Assert.Equal(White, bitmap.GetPixel(3, 62).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(4, 63).ToArgb());
            }
        }

        [Fact]
        public void RenderRangeDrawsTheLastColumnAndRow()
        {
            // Another pixel format is locked through a copy only as large as the locked area.
            using (Bitmap bitmap = new Bitmap(2, 64, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Red);
                }
                Presentation.BitmapRenderer.RenderRange(bitmap, Application.SampleSet.CreateBitPatterns(), 0, 2);

                // Row 63 of both columns must turn from red to white, so the renderer wrote the
                // last row and column back through the 24-bit copy.
                Assert.Equal(Black, bitmap.GetPixel(1, 2).ToArgb());
                Assert.Equal(White, bitmap.GetPixel(1, 63).ToArgb());
                Assert.Equal(White, bitmap.GetPixel(0, 63).ToArgb());
            }
        }
    }
}
