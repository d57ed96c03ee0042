/*
 * Loggable event named "I" whose data holds the internal and external IP addresses of the network
 * player that owns the given racer.
 */
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventLog;

public class RacerInfoEvent : ILoggableEvent
{
	private readonly Dictionary<object, object> data;

	public string EventName
	{
		get
		{
			return "I";
		}
	}

	public Dictionary<object, object> Data
	{
		get
		{
			return data;
		}
	}
	
	public RacerInfoEvent (RacerBase racer)
	{
		data = new Dictionary<object, object> {
			{ "IP", racer.networkView.owner.ipAddress },
			{ "eIP", racer.networkView.owner.externalIP }
		};
	}
}
