/*
 * Writes each log call as one console line of time, padded level label, calling method and
 * message. When an exception is given, its message and stack trace follow.
 */
using System;
using System.Diagnostics;

namespace LORVOLIA.GameIndependent.Shared.DebugLog.Console
{
    public class ConsoleAppender : IAppender
    {
        public void Log(DateTime time, Level level, StackTrace trace, string message, Exception ex)
        {
            string timeStr = time.ToString("HH:mm:ss,fff");
            string caller = GetCaller(trace);
            switch (level)
            {
                case Level.VERBOSE:
                    System.Console.WriteLine(timeStr + "  VERB " + caller + message);
                    break;
                case Level.DEBUG:
                    System.Console.WriteLine(timeStr + " DEBUG " + caller + message);
                    break;
                case Level.INFO:
                    System.Console.WriteLine(timeStr + "  INFO " + caller + message);
                    break;
                case Level.WARN:
                    System.Console.WriteLine(timeStr + "  WARN " + caller + message);
                    break;
                case Level.ERROR:
                    System.Console.WriteLine(timeStr + " ERROR " + caller + message);
                    break;
                default:
                    break;
            }
            if (ex != null)
            {
                System.Console.WriteLine("Exception caught: " + ex.Message);
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Frame 0 is DebugLog.Log, where the trace is made, and frame 1 is the level helper such
        /// as Info, so frame 2 is the code that called the helper. A direct DebugLog.Log call
        /// therefore names its caller's caller. A missing or short trace gives no caller text.
        /// </summary>
        private string GetCaller(StackTrace trace)
        {
            if (trace == null || trace.GetFrames().Length < 3)
                return "";

            System.Reflection.MethodBase method = trace.GetFrame(2).GetMethod();
            return method.DeclaringType.Name + "::" + method.Name + " - ";
        }
    }
}
