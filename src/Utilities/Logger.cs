using System;
using System.IO;

namespace Utilities
{
	/// <summary>
	/// Process-wide log writer; the static Write methods all use the one instance in LoggerHolder.
	/// </summary>
	class Logger : IDisposable
	{
        public static string LogFileName()
        {
            return FileName;
        }
        /// <summary>
        /// Must be set before the first write or CloseLog, because the holder opens the file once,
        /// on first use, with the name it has at that moment.
        /// </summary>
        public static void LogFileName( string value )
        {
            FileName = value;
        }
    
			public bool AutoFlush()
			{
				return _AutoFlush;
			}
			public void AutoFlush( bool value )
			{
				_AutoFlush = value;
			}

		/// <summary>
		/// Creates a logger writing to the default log file.
		/// </summary>
		/// <returns>
		/// The logger.
		/// </returns>
		public static Logger CreateDefault()
		{
			return Create( LogFileName() );
		}

		/// <summary>
		/// Creates a logger writing to the given file.
		/// 
		/// The file is created, or overwritten if it exists.
		/// Logger must not be instantiated twice with the same filename.
		/// </summary>
		/// <param name="filename">
		/// The file to write in.
		/// </param>
		/// <returns>
		/// The logger for the specified file.
		/// </returns>
		public static Logger Create( string filename )
		{
			// FileMode.Create truncates any existing file; FileShare.Read lets other programs read
			// it but not open it for writing.
			return new Logger( new FileStream( filename, FileMode.Create, FileAccess.Write, FileShare.Read ) );
		}

		#region ' * METHODS *'
        
		private Logger( Stream flux )
		{
			// The stream is closed through streamwriter alone, so it is still open when the
			// finalizer below flushes into it.
			GC.SuppressFinalize( flux );
			streamwriter = new StreamWriter( flux );
			this.AutoFlush( true );
		}

		/// <summary>
		/// Finalizer flushes whatever is still buffered when Dispose was never called.
		/// </summary>
		~Logger()
		{
			if( streamwriter != null )
			{
				streamwriter.Flush();
				streamwriter.Dispose();
			}
		}

		/// <summary>
		/// Calling this twice throws, because streamwriter is null after the first call.
		/// </summary>
		public void Dispose()
		{
			streamwriter.Flush();
			streamwriter.Dispose();
			streamwriter = null;
		}

		private void InternalWrite( string s )
		{
			streamwriter.Write( s );
		}
		
		/// <summary>
		/// Only WriteLine flushes; text from Write stays buffered until the next flushing WriteLine
		/// or Dispose.
		/// </summary>
		private void InternalWriteLine( string s )
		{
			streamwriter.WriteLine( s );
			if( AutoFlush() == true )
			{
				streamwriter.Flush();
			}
		}

		public Logger Instance()
		{
			return LoggerHolder.Instance();
		}

		public static void Write( string data )
		{
			LoggerHolder.Instance().InternalWrite( data );
		}

		public static void WriteLine( string data )
		{
			LoggerHolder.Instance().InternalWriteLine( data );
		}
		
		public static void Write<T>( T data )
		{
			LoggerHolder.Instance().InternalWrite( data.ToString() );
		}

		public static void WriteLine<T>( T data )
		{
			LoggerHolder.Instance().InternalWriteLine( data.ToString() );
		}

        /// <summary>
        /// Static function which can close the log file, so that the file can be deleted or moved without errros.
        /// </summary>
        public static void CloseLog()
        {
            // After this the singleton stays disposed; any later Write throws, since the holder
            // never recreates it.
            LoggerHolder.Instance().Dispose();
        }
		#endregion
		#region


		/// <summary>
		/// Default name used when LogFileName is never set.
		/// </summary>
		private static string FileName = ".log";
		
		/// <summary>
		/// Nested Singleton Instance Holder class.
		/// </summary>
		private class LoggerHolder
		{
			private LoggerHolder() {}

			private static readonly Logger instance = Logger.Create( Logger.FileName );

			public static Logger Instance()
			{
				return instance;
			}
		}
		StreamWriter streamwriter;
		bool _AutoFlush;

		#endregion
	}
}
