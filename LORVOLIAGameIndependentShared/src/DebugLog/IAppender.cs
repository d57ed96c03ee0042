using System;
using System.Diagnostics;

namespace LORVOLIA.GameIndependent.Shared.DebugLog
{
	// Determines how debug info will be displayed and where
	//
	public interface IAppender : IDisposable {
		/// <summary>
		/// Writes one message; each implementation chooses its format and destination.
		/// </summary>
		void Log(DateTime time, Level level, StackTrace trace, string message, Exception ex);
	}
}
