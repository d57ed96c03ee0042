using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LORVOLIA.GameIndependent.Shared.DebugLog;
namespace LORVOLIA.GameIndependent.Shared.EventLog
{
	/// <summary>
	/// Writes one YAML-style file per instance: a LogStart line, then an "Events:" list with one
	/// inline mapping per event.
	/// </summary>
	public class EventLogger : IDisposable
	{
		/// <summary>
		/// Returns whether the logger is open
		/// </summary>
		public bool IsOpen { get { return m_Writer != null; } }

		internal EventLogger( string sLogPath )
		{
			m_LogStartTime = DateTime.UtcNow;
		
			m_sLogPath = sLogPath;

			try
			{
				// FileMode.Create truncates any earlier file of the same name; FileShare.Read lets
				// other readers follow the log while it is written.
				m_Writer = new StreamWriter( File.Open( m_sLogPath, FileMode.Create, FileAccess.Write, FileShare.Read ) );
				m_aEventQueue = new Queue<string>( 1024 );
				DebugLog.DebugLog.Error( "EventLogger opened log: " + m_sLogPath );
			} 
			catch(IOException e)
			{
				// On failure both writer and queue stay null, so IsOpen is false and LogEvent and
				// FlushEvents do nothing.
				DebugLog.DebugLog.Error( "Could not create log file " + m_sLogPath + ": ", e );
				m_Writer = null;
				m_aEventQueue = null;
				return;
			}
		
			m_Writer.WriteLine( "LogStart: { Time: \"" + m_LogStartTime.ToString( "o" ) + "\" }" );
			m_Writer.WriteLine( "Events:" );
		}

		public void Dispose()
		{
			DebugLog.DebugLog.Error( "EventLogger.Dispose called" );
			Close();
		}

		/// <summary>
		/// Closes the log file
		/// </summary>
		public void Close()
		{
			DebugLog.DebugLog.Error( "EventLogger closing" );
			// Flushing before taking the writer lock writes out queued events while the writer is
			// still open.
			FlushEvents();
			lock(locker)
			{
				if ( m_Writer != null )
				{
					m_Writer.Close();
					m_Writer.Dispose();
				}
				m_Writer = null;
			}
			m_aEventQueue = null;
		}

		/// <summary>
		/// Flushes any queued up events to a file. This should be thread safe and should be called from the main thread
		/// </summary>
		internal void FlushEvents()
		{
			try
			{
				if ( m_aEventQueue == null )
					return;

				string[] sEvents = null;
				// The queue is drained under its own lock so producers are blocked only for the
				// copy, not for the file write.
				lock ( m_aEventQueue )
				{
					sEvents = m_aEventQueue.ToArray();
					m_aEventQueue.Clear();
				}

				lock (locker)
				{
					// Close may have run on another thread since the queue was drained; those
					// drained events are then dropped.
					if ( !IsOpen )
						return;

					for( int i = 0; i < sEvents.Length; ++i )
					{
						WriteEvent( sEvents[i] );
					}
					m_Writer.Flush();
				}
			}
			catch(Exception e)
			{
				DebugLog.DebugLog.Error("EventLogger.FlushEvents failed", e);
			}
		}

		/// <summary>
		/// Adds "T" and "_type" to the event's own Data, so logging the same event object twice
		/// throws on the duplicate keys.
		/// </summary>
		public void LogEvent( ILoggableEvent evt )
		{
			if ( !IsOpen )
				return;

			long now = GetNow();
			// Elapsed ticks are split at one million; with 100 ns ticks, 12345678 becomes
			// "12/345678", i.e. 1.2345678 s since log start.
			evt.Data.Add( "T", (now / 1000000) + "/" + (now % 1000000) );
			evt.Data.Add("_type", evt.EventName);
			string sEventString = BuildDictionaryString( evt );
			lock( m_aEventQueue )
				m_aEventQueue.Enqueue( sEventString );
		}

		private long GetNow()
		{
			return System.DateTime.UtcNow.Ticks - m_LogStartTime.Ticks;
		}
	 
		private void WriteEvent( string evt )
		{
			m_Writer.WriteLine( "    - " + evt );
		}

		/// <summary>
		/// This is very primitive and I know it
		/// </summary>
		private string BuildDictionaryString( ILoggableEvent evt)
		{
			if ( evt == null || evt.Data == null )
			{
				return "{ null }";
			}

			return BuildDictionaryString( evt.Data);	
		}


		/// <summary>
		/// Null values still emit "key: " with no value; keys are written unquoted and unescaped.
		/// </summary>
		private string BuildDictionaryString( Dictionary<object, object> aData)
		{
			StringBuilder sData = new StringBuilder();
			sData.Append( "{ " );
			bool bFirst = true;
			foreach ( KeyValuePair<object, object> kv in aData )
			{
				if ( !bFirst )
				{
					sData.Append( ", " );
				}
				else bFirst = false;
				sData.Append( kv.Key );
				sData.Append( ": " );
				if ( kv.Value is string )
				{
					sData.Append( "\"" );
					sData.Append( EscapeString( kv.Value as string ) );
					sData.Append( "\"" );
				}
				else if ( kv.Value is Dictionary<object, object> )
				{
					sData.Append( BuildDictionaryString( kv.Value as Dictionary<object, object> ) );
				}
				else if ( kv.Value is UnityEngine.Vector3 )
				{
					// Vector3 text "(1.0, 2.0, 3.0)" becomes the YAML flow sequence "[1.0, 2.0,
					// 3.0]".
					sData.Append( kv.Value.ToString().Replace( '(', '[' ).Replace( ')', ']' ) );
				}
				else if ( kv.Value != null )
				{
					sData.Append( kv.Value.ToString() );
				}
			}
			sData.Append( " }" );

			return sData.ToString();
		}

		private string EscapeString( string str )
		{
			// Backslash is escaped first so the backslashes added by later replacements are not
			// doubled.
			return str.Replace( "\\", "\\\\" ).Replace( "\n", "\\n" ).Replace( "\0", "\\0" ).Replace( "\"", "\\\"" );
		}
		
		private readonly string 				m_sLogPath;         // The path to the log file
		private StreamWriter                    m_Writer;           // The file writer
		private Queue<string>                   m_aEventQueue;      // This is a temporary queue so that we don't need to lock the whole logging frameworm
		private DateTime                        m_LogStartTime;	
		// Since the log can be flushed from multiple threads we need just to make sure it's locked... If I knew a better way I would do it ;-) !
		object                                  locker = new object();  
	}
}
