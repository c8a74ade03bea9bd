/*
 * Draws a titled box listing seven translated labels with their values in two columns. Beat rate,
 * beat error, period and progress go on the left; beat number, selected beat number and mode go on
 * the right.
 */
using System;
using System.Drawing;

namespace Presentation
{
    class InfoElement : Utilities.BoxElement
    {
        public InfoElement(string title, Graphics.GraphicsResources style) : base(title, style)
        {
        }

        public void DrawInfoLabels(System.Drawing.Graphics graphics, RectangleF rect, Application.SampleSet samples)
        {
            base.Draw(graphics, rect);

            String progressLabel = Utilities.Localizer.Translate("MainForm_Label_Progress");
            String beatRateLabel = Utilities.Localizer.Translate("MainForm_Label_BeatRate");
            String beatErrorLabel = Utilities.Localizer.Translate("MainForm_Label_BeatError");
            String periodLabel = Utilities.Localizer.Translate("MainForm_Label_Period");
            String beatNumberLabel = Utilities.Localizer.Translate("MainForm_Label_BeatNumber");
            String selectedBeatNumberLabel = Utilities.Localizer.Translate("MainForm_Label_SelectedBeatNumber");
            String modeLabel = Utilities.Localizer.Translate("MainForm_Label_Mode");
            // Each row is 1.5 times the bold font height, truncated to whole units, and each label
            // takes 40% of the box width.
            float lineHeight = this.Style.BoldFont().GetHeight(graphics);
            RectangleF labelRect = new RectangleF();
            labelRect.X = rect.X;
            labelRect.Width = (int)(rect.Width * 0.4f);
            labelRect.Height = (int)(lineHeight * 1.5f);
            // Text is near-aligned and vertically centred within each row.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            // Values are read from the shared AppContext sample set.
            Application.SampleSet sampleSet = Protocol.AppContext.Instance.Samples;
            for (int row = 0; row < 7; row++)
            {
                string label = "";
                string value = "";
                switch (row)
                {
                    case 0:
                        label = beatRateLabel;
                        value = sampleSet.BeatRateValue;
                        break;
                    case 1:
                        label = beatErrorLabel;
                        value = sampleSet.BeatErrorValue;
                        break;
                    case 2:
                        label = periodLabel;
                        value = sampleSet.PeriodValue;
                        break;
                    case 3:
                        label = progressLabel;
                        value = sampleSet.ProgressValue;
                        break;
                    case 4:
                        label = beatNumberLabel;
                        value = sampleSet.BeatNumberValue;
                        break;
                    case 5:
                        label = selectedBeatNumberLabel;
                        value = sampleSet.SelectedBeatNumberValue;
                        break;
                    case 6:
                        label = modeLabel;
                        value = sampleSet.ModeValue;
                        break;
                }
                labelRect.X = rect.X;
                // Rows 4 to 6 start at the middle of the box and reuse vertical slots 0 to 2
                // through row % 4, so row 5 sits at the same height as row 1.
                if (row >= 4)
                {
                    labelRect.X += rect.Width / 2;
                }
                // Rows begin TitleHeight below the box top. That property defaults to 0, so a
                // caller must set it to move rows beneath the title band.
                labelRect.Y = rect.Y + this.TitleHeight + (int)((row % 4) * labelRect.Height);
                graphics.DrawString(label, this.Style.BoldFont(), System.Drawing.Brushes.Black, labelRect, format);
                // The value is drawn a quarter of the box width right of its label's left edge,
                // with the same row height and vertical centring.
                labelRect.X += rect.Width / 4;
                graphics.DrawString(value, this.Style.BoldFont(), System.Drawing.Brushes.Black, labelRect, format);
            }
            format.Dispose();
        }
    }
}
