/*
 * Draws a sample set as a chronogram in a double-buffered control. Each paint asks the renderer to
 * draw the visible range into a bitmap the size of the plot area, then puts a LineWidth frame
 * around it. RefreshData keeps the horizontal scroll bar's range in step with the sample count and
 * with the plot width times Zoom, and clamps the offset. It runs whenever the set, the zoom or the
 * size changes. Scrolling and the optional timer only repaint, so samples added to the set appear
 * at the next paint without a data refresh.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Forms
{
    /// <summary>
    /// Chronogram of a sample set: one column per Zoom samples, 64 bit rows per column, with a
    /// horizontal scroll bar through recordings longer than the view.
    /// </summary>
    public class ChronoSamplePanel : UserControl
    {
        System.ComponentModel.IContainer components;
        HScrollBar scrollBar;
        Timer timer;

        Application.SampleSet samples;
        /// <summary>
        /// VisibleSamples multiplies the plot width by this value, so it directly scales how many
        /// samples one view covers.
        /// </summary>
        int zoom = 1;
        /// <summary>
        /// Index of the first sample drawn; it may hold a value the scroll bar cannot show, in
        /// which case only this field and the picture change.
        /// </summary>
        int scrollOffset;
        int refreshInterval;
        int lineWidth = 1;
        Color plotBackColor = Color.White;
        Color plotForeColor = Color.Black;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.scrollBar = new System.Windows.Forms.HScrollBar();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // scrollBar
            // 
            this.scrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.scrollBar.Enabled = false;
            this.scrollBar.Name = "scrollBar";
            this.scrollBar.TabIndex = 0;
            this.scrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scrollBar_Scroll);
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // ChronoSamplePanel
            // 
            this.Controls.Add(this.scrollBar);
            this.DoubleBuffered = true;
            this.Name = "ChronoSamplePanel";
            this.ResumeLayout(false);
        }

        public ChronoSamplePanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The set drawn; changes to it show after RefreshData or the next repaint.
        /// </summary>
        public Application.SampleSet Samples
        {
            get
            {
                return this.samples;
            }
            set
            {
                this.samples = value;
                this.RefreshData();
            }
        }

        /// <summary>
        /// Samples per pixel column.
        /// </summary>
        public int Zoom
        {
            get
            {
                return this.zoom;
            }
            set
            {
                this.zoom = value;
                this.RefreshData();
            }
        }

        /// <summary>
        /// Index of the first sample shown.
        /// </summary>
        public int ScrollOffset
        {
            get
            {
                return this.scrollOffset;
            }
            set
            {
                this.scrollOffset = value;
                // A scroll bar throws for a Value outside Minimum to Maximum, so an out-of-range
                // offset is kept in the field but left off the bar.
                if (value >= this.scrollBar.Minimum && value <= this.scrollBar.Maximum)
                {
                    this.scrollBar.Value = value;
                }
                this.Invalidate();
            }
        }

        public Color PlotBackColor
        {
            get
            {
                return this.plotBackColor;
            }
            set
            {
                this.plotBackColor = value;
                this.Invalidate();
            }
        }

        public Color PlotForeColor
        {
            get
            {
                return this.plotForeColor;
            }
            set
            {
                this.plotForeColor = value;
                this.Invalidate();
            }
        }

        public int LineWidth
        {
            get
            {
                return this.lineWidth;
            }
            set
            {
                this.lineWidth = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Milliseconds between timed repaints; 0 stops them. May be set from any thread.
        /// </summary>
        public int RefreshInterval
        {
            get
            {
                return this.refreshInterval;
            }
            set
            {
                if (this.InvokeRequired)
                {
                    // Re-enters this setter on the control's thread, which owns the timer; the
                    // call returns before the change takes effect.
                    this.BeginInvoke(new MethodInvoker(delegate { this.RefreshInterval = value; }));
                    return;
                }
                this.refreshInterval = value;
                // Turning the timer off first restarts its count with the new interval, and leaves
                // it off for zero or negative values.
                this.timer.Enabled = false;
                if (value > 0)
                {
                    this.timer.Interval = value;
                    this.timer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Brings the scroll range up to date after the set changed.
        /// </summary>
        public void RefreshData()
        {
            int count = this.samples == null ? 0 : this.samples.Blocks.Count;
            int visible = this.VisibleSamples();
            this.scrollBar.Enabled = count > visible;
            // With LargeChange equal to the visible samples, the bar's highest reachable value is
            // Maximum - LargeChange + 1, that is count - visible: 64 samples on a 40-pixel plot at
            // zoom 1 give 24, the same limit as the clamp below and ScrollToEnd.
            this.scrollBar.Maximum = Math.Max(count - 1, 0);
            this.scrollBar.LargeChange = Math.Max(visible, 1);
            this.scrollBar.SmallChange = this.zoom;
            // Keeps the offset from running past the last full view and from going negative when
            // the set is shorter than the view; going through the property also moves the bar and
            // repaints.
            this.ScrollOffset = Math.Max(Math.Min(this.scrollOffset, count - visible), 0);
        }

        /// <summary>
        /// Shows the newest samples at the right edge.
        /// </summary>
        public void ScrollToEnd()
        {
            int count = this.samples == null ? 0 : this.samples.Blocks.Count;
            // Right-aligns the last sample: 64 samples with 40 visible give offset 24, while sets
            // shorter than the view stay at 0.
            this.ScrollOffset = Math.Max(count - this.VisibleSamples(), 0);
        }

        /// <summary>
        /// Back to the first sample.
        /// </summary>
        public void ResetView()
        {
            this.ScrollOffset = 0;
            // The offset is zeroed before the data refresh so that the clamp there starts from 0.
            this.RefreshData();
        }

        /// <summary>
        /// The framed area above the scroll bar.
        /// </summary>
        Rectangle PlotRectangle()
        {
            Rectangle plot = this.ClientRectangle;
            // The docked bar's height comes off the bottom, then each side shrinks by LineWidth to
            // leave room for the frame; a 42-pixel wide control with width 1 gives a 40-pixel
            // plot.
            plot.Height -= this.scrollBar.Height;
            plot.Inflate(-this.lineWidth, -this.lineWidth);
            return plot;
        }

        int VisibleSamples()
        {
            // A control too small for any plot width counts as showing 0 samples rather than a
            // negative number.
            return Math.Max(this.PlotRectangle().Width, 0) * this.zoom;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle plot = this.PlotRectangle();
            // Too small a plot draws nothing, not even the frame, which also avoids creating a
            // bitmap with no pixels.
            if (plot.Width < 2 || plot.Height < 2)
            {
                return;
            }
            using (SolidBrush brush = new SolidBrush(this.plotBackColor))
            {
                e.Graphics.FillRectangle(brush, plot);
            }
            if (this.samples != null)
            {
                // The bitmap is rebuilt on every paint at exactly the plot size and drawn
                // unscaled, so one bitmap column stays one screen column.
                using (Bitmap bitmap = new Bitmap(plot.Width, plot.Height, PixelFormat.Format32bppArgb))
                {
                    Presentation.BitmapRenderer.RenderRange(bitmap, this.samples, this.scrollOffset, this.VisibleSamples());
                    e.Graphics.DrawImageUnscaled(bitmap, plot.Location);
                }
            }
            using (Pen pen = new Pen(this.plotForeColor, this.lineWidth))
            {
                // The frame is drawn last, just outside the plot; with width 1 it covers the
                // control's corner pixel.
                e.Graphics.DrawRectangle(pen, plot.X - this.lineWidth, plot.Y - this.lineWidth, plot.Width + this.lineWidth, plot.Height + this.lineWidth);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The plot width, and so the number of visible samples, follows the size, so the
            // scroll range must be recomputed before repainting.
            this.RefreshData();
            this.Invalidate();
        }

        void scrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // The field is set rather than the property because the bar already holds the new
            // value.
            this.scrollOffset = e.NewValue;
            this.Invalidate();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Only repaints: new samples show, but the scroll range stays as it was until
            // RefreshData runs.
            this.Invalidate();
        }
    }
}
