/*
 * Formats each entry as a bracketed timestamp and level tag plus a caller prefix and sends it to
 * the Unity console, using Debug.Log, LogWarning or LogError according to the level.
 */
using UnityEngine;
using System;
 
namespace LORVOLIA.GameIndependent.Shared.DebugLog.Unity
{
    /// <summary>
    /// Simple logger that will output all messages over Debug.Log
    /// DISCLAIMER: This logger only marks errors and warnings.
    /// </summary>
    public class UnityAppender : IAppender
    {
        public void Log(DateTime time, Level level, System.Diagnostics.StackTrace trace, string message, Exception ex)
        {
            // The "u" pattern gives the universal sortable form ending in Z; the value is
            // formatted as passed in, without conversion.
            string stime = time.ToString( "u");
            
            string stackEntry = GetCaller( trace );

            // A level outside these five cases prints no message line, though an attached
            // exception is still reported below.
            switch (level)
            {
                case Level.VERBOSE:
                    Debug.Log("[ " + stime + " VERBOSE ] " + stackEntry + message);
                    break;
                case Level.DEBUG:
                    Debug.Log("[ " + stime + " DEBUG ] " + stackEntry + message);
                    break;
				case Level.INFO:
					Debug.Log("[ "+ stime + " INFO ] " + stackEntry + message);
					break;
				case Level.WARN:
					Debug.LogWarning("[ " + stime + " WARNING ] " + stackEntry + message);
					break;
				case Level.ERROR:
					Debug.LogError("[ " + stime + " ERROR ] " + stackEntry + message);
					break;
            }

            // An exception adds two further error entries, its message and then its stack trace,
            // whatever the level.
            if (ex != null)
            {
                Debug.LogError( "Exception caught: " + ex.Message );
                Debug.LogError( ex.StackTrace );
            }
        }

        public void Dispose() { }

        private string GetCaller( System.Diagnostics.StackTrace trace )
        {
            // Frames 0 and 1 of the given trace are skipped and frame 2 is reported as the caller;
            // a null trace or one with fewer than three frames gives an empty prefix.
            if ( trace == null || trace.GetFrames().Length < 3 )
                return "";

            System.Reflection.MethodBase m = trace.GetFrame( 2 ).GetMethod();
            return m.DeclaringType.Name + "::" + m.Name + " - ";
        }
    }


}
