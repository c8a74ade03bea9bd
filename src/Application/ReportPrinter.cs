/*
 * Prints a one-page report through a PrintDocument whose events drive the work. BeginPrint sets
 * the pen, fonts and brushes on the shared resources object. PrintPage lays out a frame inside the
 * printable area, then draws the graph, marker and log panels from the application's current
 * samples, plus a footer line. EndPrint disposes the resources. Layout lives in rectangle fields
 * recomputed on every page: the frame comes first, then the panels derived from it.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;

namespace Application
{
	class ReportPrinter
	{

		bool bLandscape = false;
		int PrinterResolutionX;
		int PrinterResolutionY;
		/// <summary>
		/// Spacing unit for the whole layout, recomputed per page as one fiftieth of the frame's
		/// width in portrait or its height in landscape; panel offsets, heights and title heights
		/// are multiples of it.
		/// </summary>
		float spPrintDescent;

		public string FooterText = "";
		PrintDocument pdDoc = new PrintDocument();
		Graphics.GraphicsResources PrintDocFonts = new Graphics.GraphicsResources();

		RectangleF rPANEL_WID;      // All marked area
		RectangleF rPANEL_SSH;      // Screen shoot
		RectangleF rPANEL_MKS;      // Markers
		RectangleF rPANEL_LOG;      // Log

		RectangleF rPANEL_SIGN;		// Signature

		public PrintDocument Document
		{
			get { return pdDoc; }
		}

		/// <summary>
		/// Handlers are wired once here, and callers print through the Document property.
		/// </summary>
		public ReportPrinter()
		{
			// Assign event handlers.
			pdDoc.BeginPrint += new PrintEventHandler(this.OnBeginPrint);
			pdDoc.PrintPage += new PrintPageEventHandler(this.OnPrintPage);
			pdDoc.EndPrint += new PrintEventHandler(this.OnEndPrint);

		}

		void OnBeginPrint(object sender, PrintEventArgs e)
		{
				initPensBrushes();
		}

		void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs pe)
		{
			pe.Graphics.PageUnit = GraphicsUnit.Millimeter;
			// Must be set before setPanelsPositions, which reads it to choose the frame's
			// orientation.
			bLandscape = pe.PageSettings.Landscape;

			// Get printable area
			setPanelsPositions(pe.PageSettings.PrintableArea);
			initChronoportPanels();

			// A4 size = 210mm x 297mm
			float xscl = pe.PageSettings.PrintableArea.Width / 827f;
			float yscl = pe.PageSettings.PrintableArea.Height / 1170f;

			// Layout coordinates are sized against an A4 sheet of 827 by 1170 units, and the
			// transform maps them onto the printable area; a printable width of 800 gives a factor
			// of about 0.967. Landscape swaps the two factors.
			if (pe.PageSettings.Landscape)
			{
				pe.Graphics.ScaleTransform(yscl, xscl);
			}
			else
			{
				pe.Graphics.ScaleTransform(xscl, yscl);
			}

			// all
			pe.Graphics.DrawRectangle(PrintDocFonts.PenBasic(), rPANEL_WID.X, rPANEL_WID.Y, rPANEL_WID.Width, rPANEL_WID.Height);


			PrinterResolutionX = pe.PageSettings.PrinterResolution.X;
			PrinterResolutionY = pe.PageSettings.PrinterResolution.Y;

			// Graph
			SampleGraphElement _PanelHSGraph = new SampleGraphElement(Utilities.Localizer.Translate("Print_PanelHdr_Graph"), PrintDocFonts);
			// TitleHeight is truncated to int, so a spacing unit of 3.78 gives 7.
			_PanelHSGraph.TitleHeight = (int)(spPrintDescent * 2);
			_PanelHSGraph.DrawSamples(pe.Graphics, rPANEL_SSH, Protocol.AppContext.Instance.Samples);

			// Markers
			Presentation.InfoElement _PanelMarks = new Presentation.InfoElement(Utilities.Localizer.Translate("Print_PanelHdr_Labels"), PrintDocFonts);
			_PanelMarks.TitleHeight = (int)(spPrintDescent * 2);
			_PanelMarks.DrawInfoLabels(pe.Graphics, rPANEL_MKS, Protocol.AppContext.Instance.Samples);

			// Log
			Graphics.LogTextPanel _PanelLog = new Graphics.LogTextPanel(Utilities.Localizer.Translate("Print_PanelHdr_Log"), PrintDocFonts);
			_PanelLog.TitleHeight = (int)(spPrintDescent * 2);
			_PanelLog.DrawText(pe.Graphics, rPANEL_LOG, Protocol.AppContext.Instance.Samples);

			// Sign
			pe.Graphics.DrawString(FooterText, PrintDocFonts.RegularFont(), Brushes.Black, rPANEL_SIGN);

		}

		#region Calc Panels Positions and Sizes
		void setPanelsPositions(RectangleF rcPrintableArea)
		{
			// Printable-area units per A4 layout unit on each axis.
			float printerUnitsPerMM_X = rcPrintableArea.Width / 827;		// A4 in units
			float printerUnitsPerMM_Y = rcPrintableArea.Height / 1170;		// A4 in units

			// Hundredths of an inch to millimetres.
			float mmPerUnit = 0.254f;

			int x0, y0, w0, h0;
			// Adds a 10 mm margin on each side, taking 20 mm off width and height, then converts
			// to layout units. For X=20 and width 800, x0=(5.08+10)/0.967 gives 15 and
			// w0=(203.2-20)/0.967 gives 189 after truncation.
			x0 = (int)((rcPrintableArea.X * mmPerUnit + 10) / printerUnitsPerMM_X);
			y0 = (int)((rcPrintableArea.Y * mmPerUnit + 10) / printerUnitsPerMM_Y);
			w0 = (int)((rcPrintableArea.Width * mmPerUnit - 20) / printerUnitsPerMM_X);
			h0 = (int)((rcPrintableArea.Height * mmPerUnit - 20) / printerUnitsPerMM_Y);

			if (bLandscape == false)
			{
				rPANEL_WID.X = x0;
				rPANEL_WID.Y = y0;
				rPANEL_WID.Width = w0;
				rPANEL_WID.Height = h0;

				spPrintDescent = rPANEL_WID.Width / 50;
				return;
			}

			// Landscape swaps the frame's axes and takes the spacing unit from its height.
			rPANEL_WID.X = y0;
			rPANEL_WID.Y = x0;
			rPANEL_WID.Width = h0;
			rPANEL_WID.Height = w0;

			spPrintDescent = rPANEL_WID.Height / 50;
		}
		void initChronoportPanels()
		{
			// PANEL_SSH
			rPANEL_SSH.X = rPANEL_WID.X + spPrintDescent;
			// Panels stack top to bottom, each inset one unit at the sides with two units above
			// it. With frame Y 15 and unit 3.78, the graph spans 22.56 to 67.92, the markers span
			// 75.48 to 120.84, and the log starts at 128.4.
			rPANEL_SSH.Y = rPANEL_WID.Y + 2 * spPrintDescent;
			rPANEL_SSH.Width = rPANEL_WID.Width - 2 * spPrintDescent;
			rPANEL_SSH.Height = 12 * spPrintDescent;

			// PANEL_MKS
			rPANEL_MKS.X = rPANEL_WID.X + spPrintDescent;
			rPANEL_MKS.Y = rPANEL_SSH.Bottom + 2 * spPrintDescent;
			rPANEL_MKS.Width = rPANEL_WID.Width - 2 * spPrintDescent;
			rPANEL_MKS.Height = 12 * spPrintDescent;

			// rPANEL_LOG
			rPANEL_LOG.X = rPANEL_WID.X + spPrintDescent;
			rPANEL_LOG.Y = rPANEL_MKS.Bottom + 2 * spPrintDescent;
			rPANEL_LOG.Width = rPANEL_WID.Width - 2 * spPrintDescent;
			// The log takes the frame height less its own Y and one unit.
			rPANEL_LOG.Height = rPANEL_WID.Height - rPANEL_LOG.Y - spPrintDescent;

			// Signature
			rPANEL_SIGN.X = rPANEL_WID.X + spPrintDescent;
			// The footer sits half a unit above the frame's height value and is one unit tall.
			rPANEL_SIGN.Y = rPANEL_WID.Height - spPrintDescent / 2;
			rPANEL_SIGN.Width = rPANEL_WID.Width;
			rPANEL_SIGN.Height = spPrintDescent;


		}
		#endregion

		#region Pens and Brushes 
		void initPensBrushes()
		{
			// The log panel draws with the font set as italic here, and the footer with the one
			// set as regular.
			PrintDocFonts.SetPenWidth(0.5f);                          // thin        pen
			PrintDocFonts.SetBoldFont("Arial", 12);
			PrintDocFonts.SetItalicFont("Courier", 12);
			PrintDocFonts.SetRegularFont("Arial", 10, FontStyle.Italic);
			PrintDocFonts.SetBoldItalicFont("Arial", 12, FontStyle.Bold);
			PrintDocFonts.SetBrushColors(Color.Black, Color.White);      // txt or back brush
		}
		#endregion

		void drawPanelFrame(SampleSet samples, System.Drawing.Graphics gx, Rectangle rcx)
		{
			gx.DrawRectangle(PrintDocFonts.PenBasic(), rcx);
		}


		void OnEndPrint(object sender, PrintEventArgs e)
		{
			// Runs once per print job; OnBeginPrint sets the resources again when the next job
			// starts.
			PrintDocFonts.Dispose();
		}


	}
}
