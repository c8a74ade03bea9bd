/*
 * Draws a titled box and fills it with log text, one row per line, splitting each entry at CRLF
 * until rows reach the box bottom.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Graphics
{
	class LogTextPanel : Utilities.BoxElement
	{

		public LogTextPanel(string title, GraphicsResources style) : base(title, style) { }

		void drawGraphBackground(System.Drawing.Graphics gx, RectangleF rc)
		{
			// off for all
		}

		public void DrawText(System.Drawing.Graphics gx, RectangleF rcx, Application.SampleSet samples)
		{
			base.Draw(gx, rcx);

			float lineHeight = Style.ItalicFont().GetHeight(gx) * 1.2f;        // Row height
			
			RectangleF rc = rcx;
			rc.Y += base.TitleHeight;
			// Rows are 1.2 times the font height, rounded to whole units, and the first row starts
			// below the title.
			rc.Height = (int)(lineHeight + 0.5f);	
			
			int offset = 0;
			int idx = 0;


            foreach (string entry in samples.LogLines)
            {
				offset = 0;
				idx = 0;
                // Ends an entry after its last segment, and stops all drawing once a row's bottom
                // reaches the box bottom, so later entries draw nothing. An entry ending in CRLF
                // draws one extra empty row.
                while (idx != -1 && rc.Bottom < rcx.Bottom)
                {
                    idx = entry.IndexOf("\r\n", offset);

                    string line;

                    if (idx != -1)
                    {
                        line = entry.Substring(offset, idx - offset);
                    }
                    else
                    {
                        line = entry.Substring(offset);
                    }

                    gx.DrawString(line, Style.ItalicFont(), Brushes.Black, rc);
                    rc.Y += rc.Height;
                    offset = idx + 2;
                }
            }
		}		
	}
}
