using System;
using System.Drawing;

namespace Graphics
{
	/// <summary>
	/// Owns the fonts, pen and brushes used for drawing. Every Set call creates a new GDI+ object.
	/// </summary>
	class GraphicsResources : IDisposable
	{
        #region protected fields
        protected bool disposed;
        #endregion

        #region private fields
        private Font fcluster1;
        private Font fcluster2;
        private Font fexception;
        private Font fmain;
        private Pen penbasic;
        private Brush brushbg;
        private Brush brushfg;
        #endregion

        #region properties
        public Font FontCluster1()
        {
            return fcluster1;
        }
        private void FontCluster1( Font value )
        {
            fcluster1 = value;
        }
        public Font FontCluster2()
        {
            return fcluster2;
        }
        private void FontCluster2( Font value )
        {
            fcluster2 = value;
        }
        public Font FontException()
        { 
            return fexception;
        }
        private void FontException( Font value )
        { 
            fexception = value;
        }
        public Font FontMain()
        { 
            return fmain;
        }
        private void FontMain( Font value )
        {
            fmain = value;
        }
        public Pen PenBasic()
        {
            return penbasic;
        }
        private void PenBasic( Pen value )
        {
            penbasic = value;
        }
        public Brush BrushBg()
        {
            return brushbg;
        }
        private void BrushBg( Brush value )
        {
            brushbg = value;
        }
        public Brush BrushFg()
        {
            return brushfg;
        }
        private void BrushFg( Brush value )
        {
            brushfg = value;
        }
        #endregion


        /// <summary>
        /// Fonts or pens not yet set are null here and throw. FontMain and both brushes are never
        /// disposed by this method.
        /// </summary>
        public void ReleaseResources( bool disposing )
        {
            if (!this.disposed)
            {
                (this.FontCluster1()).Dispose();
                (this.FontCluster2()).Dispose();
                (this.FontException()).Dispose();
                (this.PenBasic()).Dispose();
            }
            // Set even when nothing was released, so a second call never disposes again.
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
        /// Calling this again replaces the font without disposing the previous one.
        /// </summary>
        public void SetRegularFont( string family, int size, FontStyle style )
        {
            FontCluster1( new Font( family, size, style ) );
        }

        public void SetBoldFont( string family, int size )
        {
            // Passes Regular, so the bold font is only bold if the style overload is used; the
            // italic and bold-italic setters behave the same.
            SetBoldFont( family, size, FontStyle.Regular );
        }
        public void SetBoldFont( string family, int size, FontStyle style )
        {
            FontCluster2( new Font( family, size, style ) );
        }

        public void SetItalicFont( string family, int size )
        {
            SetItalicFont( family, size, FontStyle.Regular );
        }
        public void SetItalicFont( string family, int size, FontStyle style )
        {
            FontException( new Font( family, size, style ) );
        }

        public void SetBoldItalicFont( string family, int size )
        {
            SetBoldItalicFont( family, size, FontStyle.Regular );
        }
        public void SetBoldItalicFont( string family, int size, FontStyle style )
        {
            FontMain( new Font( family, size, style ) );
        }

        public void SetPenWidth( float width )
        {
            PenBasic( new Pen( Color.Black, width ) );
        }
        /// <summary>
        /// color1 fills the background brush, color2 the foreground one.
        /// </summary>
        public void SetBrushColors( Color color1, Color color2 )
        {
            BrushBg( new SolidBrush( color1 ) );
            BrushFg( new SolidBrush( color2 ) );
        }
    }
}
