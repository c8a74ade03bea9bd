using System;
using System.Drawing;
using System.Windows.Forms;

namespace Graphics
{
	class LogTextPanel : Utilities.BoxElement
	{

		public LogTextPanel(string txt, GraphicsResources font) : base(txt, font) { }

		void drawGraphBackground(System.Drawing.Graphics gx, RectangleF rc)
		{
			// off for all
		}

		/// <summary>
		/// Draws each log entry split at CRLF, one piece per row. Row height is 1.2 times the font
		/// height, rounded.
		/// </summary>
		public void DrawText(System.Drawing.Graphics gx, RectangleF rcx, Application.SampleSet gk)
		{
			base.Draw(gx, rcx);

			float kf1 = Style.FontItalic().GetHeight(gx) * 1.2f;        // Font height
			
			RectangleF rc = rcx;
			rc.Y += base.TitleHeight;
			rc.Height = (int)(kf1 + 0.5f);	
			
			int offset = 0;
			int idx = 0;


            foreach (string P in gk.LogLines)
            {
				offset = 0;
				idx = 0;
                // Stops when a row's bottom reaches the panel bottom. Later entries are then
                // skipped as well.
                while (idx != -1 && rc.Bottom < rcx.Bottom)
                {
                    idx = P.IndexOf("\r\n", offset);

                    string P1;

                    if (idx != -1)
                    {
                        P1 = P.Substring(offset, idx - offset);
                    }
                    else
                    {
                        P1 = P.Substring(offset);
                    }

                    gx.DrawString(P1, Style.FontItalic(), Brushes.Black, rc);
                    rc.Y += rc.Height;
                    // Skips the two CRLF characters. When idx is -1 the loop ends, so this value
                    // is not used.
                    offset = idx + 2;
                }
            }
		}		
	}
}
