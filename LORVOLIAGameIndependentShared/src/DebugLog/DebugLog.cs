/*
 * A static logger that filters messages by level and passes each one to every registered appender,
 * which all share one timestamp and stack trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace LORVOLIA.GameIndependent.Shared.DebugLog
{
    public class DebugLog
    {
        public static Level DebugLevel = Level.VERBOSE;

        public static List<IAppender> Appenders = new List<IAppender>();

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, which the appenders rely on when
        /// they take frame 2 as the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(Level level, string message, Exception ex = null)
        {
            Exception saveException = null;
            // Levels whose numeric value is below DebugLevel are dropped before any work is done.
            if ((int)level < (int)DebugLevel)
                return;

            DateTime time = DateTime.Now;
            StackTrace trace = new StackTrace();

            for (int i = 0; i < DebugLog.Appenders.Count; ++i)
            {
                IAppender app = DebugLog.Appenders[i];
                // A failing appender does not stop the rest. Once all have run, the last exception
                // caught is rethrown and earlier ones are lost.
                try
                {
                    app.Log(time, level, trace, message, ex);
                }
                catch (Exception e)
                {
                    saveException = e;
                }
            }

            if (saveException != null)
                throw saveException;
        }
    
        public static void Verbose(string message)
        {
            DebugLog.Log(Level.VERBOSE, message);
        }

        public static void Debug(string message)
        {
            DebugLog.Log(Level.DEBUG, message);
        }

        public static void Info(string message)
        {
            DebugLog.Log(Level.INFO, message);
        }

        public static void Warn(string message)
        {
            DebugLog.Log(Level.WARN, message);
        }

        public static void Error(string message)
        {
            DebugLog.Log(Level.ERROR, message);
        }

        public static void Error(string message, Exception ex)
        {
            DebugLog.Log(Level.ERROR, message, ex);
        }

        public static void Shutdown()
        {
            // This is logged before disposal so that the appenders still record it.
            DebugLog.Info("Shutting down logging...");
            foreach (IAppender app in DebugLog.Appenders)
            {
                app.Dispose();
            }
            DebugLog.Appenders.Clear();
        }
    }
}
