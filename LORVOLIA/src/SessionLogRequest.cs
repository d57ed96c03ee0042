using UnityEngine;


public class SessionLogRequest
{
	public enum EventType
	{
		MENU,
		DIALOG,
		INFO,
		RACE
	}
	
	// This class is pretty much useless in Client right now.
	// However this needs ti be here to handle the receivers call.
	public static void LogEvent(EventType type, string message)
	{
		Debug.Log (message);
	}

	public static void LogEventSuccess(EventType type, string message)
	{
		Debug.Log (message);
	}

	public static void LogEventFailure(EventType type, string message)
	{
		Debug.Log (message);
	}
}
