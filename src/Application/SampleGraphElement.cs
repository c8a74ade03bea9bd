/*
 * Draws a titled box whose body shows a sample set as a black-and-white bit image, scaled to fit
 * the box.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Application
{
    class SampleGraphElement : Utilities.BoxElement
    {
        public SampleGraphElement(string title, Graphics.GraphicsResources style) : base(title, style)
        {
        }

        public void DrawSamples(System.Drawing.Graphics graphics, RectangleF rect, SampleSet samples)
        {
            base.Draw(graphics, rect);
            RectangleF area = rect;
            area.Y += this.TitleHeight;
            area.Height -= this.TitleHeight;
            area.Inflate(-1.0f, -1.0f);

            // The area width is treated as millimetres at 300 pixels per inch: a 100-wide area
            // gives 300 × 100 / 25.4 ≈ 1181 columns. The height is fixed at 128 rows.
            int width = (int)(300.0f * (area.Width / 25.4f)); // 300 DPI

            Bitmap bitmap = new Bitmap(width, 128, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Presentation.BitmapRenderer.Render(bitmap, samples);
            System.Drawing.Drawing2D.InterpolationMode oldMode = graphics.InterpolationMode;
            // Nearest-neighbour scaling keeps each bit a sharp block instead of blending black and
            // white into grey.
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            graphics.DrawImage(bitmap, area);
            area.Inflate(1, 1);
            graphics.DrawRectangle(this.Style.PenBasic(), area.X, area.Y, area.Width, area.Height);
            graphics.InterpolationMode = oldMode;
            bitmap.Dispose();
        }
    }
}
