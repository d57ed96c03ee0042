using System.Collections.Generic;

namespace LORVOLIA.GameIndependent.Shared.EventLog
{
	// Interface for trackable events
	//
	public interface ILoggableEvent
	{
		// Descriptive event identifier (somewhat verbose)
		//
		string EventName { get; }

		// Additional data for analytics
		//
		Dictionary<object, object> Data { get; }
	}
}
