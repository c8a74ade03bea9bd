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
            fcluster1?.Dispose();
            fcluster1 = value;
        }
        public Font FontCluster2()
        {
            return fcluster2;
        }
        private void FontCluster2( Font value )
        {
            fcluster2?.Dispose();
            fcluster2 = value;
        }
        public Font FontException()
        { 
            return fexception;
        }
        private void FontException( Font value )
        { 
            fexception?.Dispose();
            fexception = value;
        }
        public Font FontMain()
        { 
            return fmain;
        }
        private void FontMain( Font value )
        {
            fmain?.Dispose();
            fmain = value;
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
            if (!this.disposed)
            {
                (this.FontCluster1())?.Dispose();
                (this.FontCluster2())?.Dispose();
                (this.FontException())?.Dispose();
                (this.FontMain())?.Dispose();
                (this.PenBasic())?.Dispose();
                (this.BrushBg())?.Dispose();
                (this.BrushFg())?.Dispose();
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
        public void SetRegularFont( string family, int size, FontStyle style )
        {
            FontCluster1( new Font( family, size, style ) );
        }

        public void SetBoldFont( string family, int size )
        {
            SetBoldFont( family, size, FontStyle.Bold );
        }
        public void SetBoldFont( string family, int size, FontStyle style )
        {
            FontCluster2( new Font( family, size, style ) );
        }

        public void SetItalicFont( string family, int size )
        {
            SetItalicFont( family, size, FontStyle.Italic );
        }
        public void SetItalicFont( string family, int size, FontStyle style )
        {
            FontException( new Font( family, size, style ) );
        }

        public void SetBoldItalicFont( string family, int size )
        {
            SetBoldItalicFont( family, size, FontStyle.Bold | FontStyle.Italic );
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
