using System.Drawing;
using System.Linq;
using System.Drawing.Printing;
using System.Reflection;
using Xunit;

namespace Chronoport.Tests
{
    public class ReportTests
    {
        [Fact]
        public void ReportPageShowsTheFrameAndTheGraph()
        {
            Application.SampleSet samples = Protocol.AppContext.Instance.Samples;
            samples.Clear();
            foreach (Codec.BitBlock block in Application.SampleSet.CreateBitPatterns().Blocks)
            {
                samples.AddBlock(block);
            }
            samples.BeatRateValue = "+5.0 s/d";
            samples.SetLogText("Line 1\r\nLine 2");
            Application.ReportPrinter printer = new Application.ReportPrinter();
            printer.FooterText = "footer";
            PrintDocument document = printer.Document;
            // Windows reports an A4 page's printable area; Mono keeps the value only in a field.
            document.QueryPageSettings += delegate(object sender, QueryPageSettingsEventArgs e)
            {
                typeof(PageSettings).GetField("printableArea", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(e.PageSettings, new RectangleF(0, 0, 827, 1169));
            };
            PreviewPrintController controller = new PreviewPrintController();
            document.PrintController = controller;

            document.Print();

            PreviewPageInfo[] pages = controller.GetPreviewPageInfo();
            Assert.Single(pages);
            Bitmap page = (Bitmap)pages[0].Image;
            // Mono draws the page at 96 pixels to the inch. The frame stands 10 mm (38 px) in from
            // the left and top; the panels 3.8 mm further in; the graph panel's top is 17.6 mm down,
            // its title strip 7 mm tall, and the sample picture fills the rest, a pixel column for
            // three samples, block i showing bit i.
            Assert.True(DarkAcross(page, 38, 600), "frame, left");
            Assert.True(DarkDown(page, 400, 38), "frame, top");
            Assert.True(DarkAcross(page, 52, 600), "panels, left");
            Assert.True(DarkDown(page, 400, 67), "graph panel, top");
            Assert.True(DarkDown(page, 400, 93), "graph panel, title strip");
            Assert.True(Enumerable.Range(100, 130).Any(y => Dark(page, 60, y)), "graph, first samples");
            Assert.False(Enumerable.Range(100, 130).Any(y => Dark(page, 400, y)), "graph, past the samples");
        }

        static bool Dark(Bitmap page, int x, int y)
        {
            return page.GetPixel(x, y).GetBrightness() < 0.5f && page.GetPixel(x, y).A > 0;
        }

        static bool DarkAcross(Bitmap page, int x, int y)
        {
            return Enumerable.Range(x - 4, 9).Any(column => Dark(page, column, y));
        }

        static bool DarkDown(Bitmap page, int x, int y)
        {
            return Enumerable.Range(y - 4, 9).Any(row => Dark(page, x, row));
        }
    }
}
