/*
 * Base for drawn panels: draws a white box with a drop shadow and a centred title band, and
 * records the rectangle it last drew. Subclasses call Draw first, then place their own content
 * below TitleHeight.
 */
using System;
using System.Drawing;

namespace Utilities
{
    class BoxElement
    {
        /// <summary>
        /// Supplies the pen, fonts and title brush used when drawing.
        /// </summary>
        protected Graphics.GraphicsResources Style;

        string title;

        public String Title
        {
            get
            {
                return title;
            }
            private set
            {
                this.title = value;
            }
        }

        RectangleF bounds;

        public RectangleF Bounds
        {
            get
            {
                return bounds;
            }
            private set
            {
                this.bounds = value;
            }
        }

        int titleHeight;

        public int TitleHeight
        {
            get
            {
                return titleHeight;
            }
            set
            {
                this.titleHeight = value;
            }
        }

        int shadowOffset;

        public int ShadowOffset
        {
            get
            {
                return shadowOffset;
            }
            set
            {
                this.shadowOffset = value;
            }
        }

        /// <summary>
        /// TitleHeight starts at 0, so subclass content begins at the box top until a caller raises
        /// it. The shadow is offset 2 units right and down.
        /// </summary>
        public BoxElement(string title, Graphics.GraphicsResources style)
        {
            this.Title = title;
            Style = style;
            this.TitleHeight = 0;
            this.ShadowOffset = 2;
        }

        public void Draw(System.Drawing.Graphics graphics, RectangleF rect)
        {
            RectangleF shadow = rect;
            // The shadow is filled first and the white box over it, which leaves a black edge only
            // on the right and bottom.
            shadow.Offset(this.ShadowOffset, this.ShadowOffset);
            graphics.FillRectangle(System.Drawing.Brushes.Black, shadow);
            graphics.FillRectangle(System.Drawing.Brushes.White, rect);
            graphics.DrawRectangle(Style.PenBasic(), rect.X, rect.Y, rect.Width, rect.Height);
            RectangleF oldClip = graphics.ClipBounds;
            graphics.SetClip(rect);
            this.Bounds = rect;
            RectangleF titleRect = this.Bounds;
            // The band is 1.2 times the bold italic font height, truncated, or TitleHeight if that
            // is larger. The band height is not stored back into TitleHeight.
            titleRect.Height = (int)(Style.BoldItalicFont().GetHeight(graphics) * 1.2f);
            if (titleRect.Height < this.TitleHeight)
            {
                titleRect.Height = this.TitleHeight;
            }
            graphics.DrawRectangle(Style.PenBasic(), titleRect.X, titleRect.Y, titleRect.Width, titleRect.Height);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            graphics.DrawString(this.Title, Style.BoldItalicFont(), this.Style.BrushBg(), titleRect, format);
            // cleanup
            format.Dispose();
            // Restores the saved clip so later drawing is no longer confined to this box.
            graphics.SetClip(oldClip);
        }
    }
}
