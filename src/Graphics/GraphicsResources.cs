/*
 * Holds the drawing fonts, a black pen and two solid brushes. Each public Set method builds a new
 * GDI+ object and passes it to a private setter. That setter disposes the object it replaces
 * before storing the new one, so callers never dispose replaced objects themselves. Getters return
 * the live object, so a caller must not dispose it or use one it kept after a later Set.
 */
using System;
using System.Drawing;

namespace Graphics
{
	/// <summary>
	/// Owns the fonts, pen and brushes used for drawing. Every Set call creates a new GDI+ object
	/// and disposes the one it replaces.
	/// </summary>
	class GraphicsResources : IDisposable
	{
        #region protected fields
        /// <summary>
        /// Set by ReleaseResources; once true, later calls dispose nothing.
        /// </summary>
        protected bool disposed;
        #endregion

        #region private fields
        private Font fregular;
        private Font fbold;
        private Font fitalic;
        private Font fbolditalic;
        private Pen penbasic;
        private Brush brushbg;
        private Brush brushfg;
        #endregion

        #region properties
        public Font RegularFont()
        {
            return fregular;
        }
        /// <summary>
        /// The null-conditional call skips disposal on the first set, when the field is still null;
        /// each of the other private setters works the same way.
        /// </summary>
        private void RegularFont( Font value )
        {
            fregular?.Dispose();
            fregular = value;
        }
        public Font BoldFont()
        {
            return fbold;
        }
        private void BoldFont( Font value )
        {
            fbold?.Dispose();
            fbold = value;
        }
        public Font ItalicFont()
        { 
            return fitalic;
        }
        private void ItalicFont( Font value )
        { 
            fitalic?.Dispose();
            fitalic = value;
        }
        public Font BoldItalicFont()
        { 
            return fbolditalic;
        }
        private void BoldItalicFont( Font value )
        {
            fbolditalic?.Dispose();
            fbolditalic = value;
        }
        public Pen PenBasic()
        {
            return penbasic;
        }
        private void PenBasic( Pen value )
        {
            penbasic?.Dispose();
            penbasic = value;
        }
        public Brush BrushBg()
        {
            return brushbg;
        }
        private void BrushBg( Brush value )
        {
            brushbg?.Dispose();
            brushbg = value;
        }
        public Brush BrushFg()
        {
            return brushfg;
        }
        private void BrushFg( Brush value )
        {
            brushfg?.Dispose();
            brushfg = value;
        }
        #endregion


        /// <summary>
        /// Disposes every font, the pen and both brushes that have been set.
        /// </summary>
        public void ReleaseResources( bool disposing )
        {
            // The fields are not cleared here, so getters still return the disposed objects
            // afterwards.
            if (!this.disposed)
            {
                (this.RegularFont())?.Dispose();
                (this.BoldFont())?.Dispose();
                (this.ItalicFont())?.Dispose();
                (this.BoldItalicFont())?.Dispose();
                (this.PenBasic())?.Dispose();
                (this.BrushBg())?.Dispose();
                (this.BrushFg())?.Dispose();
            }
            this.disposed = true;
        }

        public void Dispose()
        {
            this.ReleaseResources( true );
            GC.SuppressFinalize( this );
        }
        
        public void SetRegularFont( string family, int size )
        {
            SetRegularFont( family, size, FontStyle.Regular );
        }
        /// <summary>
        /// The int size becomes the font's em size in points, the unit this Font constructor uses.
        /// </summary>
        public void SetRegularFont( string family, int size, FontStyle style )
        {
            RegularFont( new Font( family, size, style ) );
        }

        public void SetBoldFont( string family, int size )
        {
            SetBoldFont( family, size, FontStyle.Bold );
        }
        public void SetBoldFont( string family, int size, FontStyle style )
        {
            BoldFont( new Font( family, size, style ) );
        }

        public void SetItalicFont( string family, int size )
        {
            SetItalicFont( family, size, FontStyle.Italic );
        }
        public void SetItalicFont( string family, int size, FontStyle style )
        {
            ItalicFont( new Font( family, size, style ) );
        }

        /// <summary>
        /// The default style combines the Bold and Italic flags.
        /// </summary>
        public void SetBoldItalicFont( string family, int size )
        {
            SetBoldItalicFont( family, size, FontStyle.Bold | FontStyle.Italic );
        }
        public void SetBoldItalicFont( string family, int size, FontStyle style )
        {
            BoldItalicFont( new Font( family, size, style ) );
        }

        /// <summary>
        /// The pen colour is fixed to black; only the width varies.
        /// </summary>
        public void SetPenWidth( float width )
        {
            PenBasic( new Pen( Color.Black, width ) );
        }
        /// <summary>
        /// color1 becomes the background brush and color2 the foreground brush, each replacing and
        /// disposing the earlier one.
        /// </summary>
        public void SetBrushColors( Color color1, Color color2 )
        {
            BrushBg( new SolidBrush( color1 ) );
            BrushFg( new SolidBrush( color2 ) );
        }
    }
}
