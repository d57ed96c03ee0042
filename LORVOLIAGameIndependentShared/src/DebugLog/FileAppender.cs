/*
 * Appends log lines to a file, flushing after each call. It writes a start marker when opened and
 * a closing marker on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace LORVOLIA.GameIndependent.Shared.DebugLog
{
    public class FileAppender : IAppender
    {
        private StreamWriter writer = null;
    
        public FileAppender(string filename)
        {
            // Append mode keeps earlier logs, and FileShare.ReadWrite lets other processes read or
            // write the file while it is open.
            FileStream fs = File.Open(filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            if (fs != null)
            {
                this.writer = new StreamWriter(fs);
                this.Log(DateTime.Now, Level.INFO, null, "Start of new log...", null);
            }
        }

        public void Log(DateTime time, Level level, StackTrace trace, string message, Exception ex)
        {
            if (this.writer == null)
                return;

            // The u format gives a sortable yyyy-MM-dd HH:mm:ssZ stamp.
            string timeStr = time.ToString("u");
            string caller = GetCaller(trace);
            switch (level)
            {
                case Level.VERBOSE:
                    this.writer.WriteLine("[ " + timeStr + " VERBOSE " + caller + " ] " + message);
                    break;
                case Level.DEBUG:
                    this.writer.WriteLine("[ " + timeStr + "   DEBUG " + caller + " ] " + message);
                    break;
                case Level.INFO:
                    this.writer.WriteLine("[ " + timeStr + "    INFO " + caller + " ] " + message);
                    break;
                case Level.WARN:
                    this.writer.WriteLine("[ " + timeStr + " WARNING " + caller + " ] " + message);
                    break;
                case Level.ERROR:
                    this.writer.WriteLine("[ " + timeStr + "   ERROR " + caller + " ] " + message);
                    break;
                default:
                    break;
            }

            if (ex != null)
            {
                this.writer.WriteLine("Exception caught: " + ex.Message);
                this.writer.WriteLine(ex.StackTrace);
            }

            // Flushing every line keeps the file current if the process ends without Dispose.
            this.writer.Flush();
        }

        public void Dispose()
        {
            if (this.writer != null)
            {
                this.Log(DateTime.Now, Level.INFO, null, "Closing log...", null);
                this.writer.Close();
                // Clearing the writer makes later Log calls return early and makes a second
                // Dispose do nothing.
                this.writer = null;
            }
        }

        /// <summary>
        /// Uses the same frame-2 rule as the console appender, padded to 80 columns so lines align.
        /// The marker lines pass no trace and get a row of 80 equals signs instead.
        /// </summary>
        private string GetCaller(StackTrace trace)
        {
            if (trace == null || trace.GetFrames().Length < 3)
                return "".PadRight(80, '=');

            System.Reflection.MethodBase method = trace.GetFrame(2).GetMethod();
            return (method.DeclaringType.Name + "::" + method.Name).PadRight(80);
        }
    }
}
