using System;
using System.Collections.Generic;
using System.Threading;

namespace LORVOLIA.GameIndependent.Shared.EventLog
{
	public class LoggerManager : IDisposable
	{
		/// <summary>
		/// Gets the singleton instance of LogManager
		/// </summary>
		public static LoggerManager Instance
		{
			get
			{
				// Lazy creation is not locked, so two threads first calling Instance at once can
				// each start a flush thread.
				if ( mInstance == null )
					mInstance = new LoggerManager();
				return mInstance;
			}
		}

		/// <summary>
		/// Defines how often the game should flush the event queue of all event queues.
		/// </summary>
		public int FlushInterval = 500;
		public string LogDirectory = ".";

		/// <summary>
		/// Private constructur. Can only be created using the Instance property
		/// </summary>
		private LoggerManager()
		{     
			m_aEventLoggers = new List<EventLogger>(1);

			// We create a thread that flushes the log every FlushInterval milliseconds
			// We need the thread so we are sure that we are flushing even if the game freezes..! ;-)
			ThreadStart job = new ThreadStart(ThreadProc);
			m_LogThread = new Thread(job);
			// The thread is not a background thread, so Dispose must be called for the process to
			// exit cleanly.
			m_LogThread.Start();
		}

		/// <summary>
		/// Creates a new log file named sLogName in LogDirectory. Files are kept open for efficiency and not needing the log manager to
		/// deallocate all resources
		/// </summary>
		public EventLogger CreateLogger(string sLogName)
		{
			// The file is named LogDirectory/sLogName.yaml; a logger that failed to open is
			// returned but never flushed.
			EventLogger log = new EventLogger(LogDirectory + "/" +sLogName + ".yaml");

			if ( log.IsOpen )
			{
				lock (m_aEventLoggers)
				{
					m_aEventLoggers.Add( log );
				}
			}
			return log;
		}

		public void Dispose()
		{
			JoinThread();

			// Runs only after the flush thread has stopped, so the list is not changed under this
			// loop.
			foreach ( EventLogger logger in m_aEventLoggers )
			{
				logger.Dispose();
			}
		}

		/// <summary>
		/// Body of the logging thread
		/// </summary>
		void ThreadProc()
		{
			while (!m_bStop)
			{
				// The stop flag is checked only after each sleep, so Dispose can wait up to one
				// FlushInterval.
				System.Threading.Thread.Sleep( FlushInterval );
				FlushLoggers();
			}
		}

		/// <summary>
		/// Tells all logs to flush their queue
		/// </summary>
		void FlushLoggers()
		{       
			lock ( m_aEventLoggers )
			{
				foreach ( EventLogger logger in m_aEventLoggers )
				{
					logger.FlushEvents();
				}

				// We could have removed log files so we need to get rid of those.
				m_aEventLoggers.RemoveAll( l => !l.IsOpen );
			}
		}

		/// <summary>
		/// Joins the logging thread
		/// </summary>
		private void JoinThread()
		{
			if ( m_LogThread != null )
			{
				m_bStop = true;
				m_LogThread.Join();
				m_LogThread = null;
			}
		}
		
		private static LoggerManager mInstance;
		private List<EventLogger> m_aEventLoggers;
		private Thread m_LogThread;
		private volatile bool m_bStop = false;
	}
}
