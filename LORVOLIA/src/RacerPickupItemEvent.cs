/*
 * Loggable event named "RPI" that records the racer's position, its body ID, the item ID and
 * whether the pickup succeeded, stored as "y" or "n".
 */
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventLog;

public class RacerPickupItemEvent : ILoggableEvent
{
	private readonly Dictionary<object, object> data;

	public string EventName
	{
		get
		{
			return "RPI";
		}
	}

	public Dictionary<object, object> Data
	{
		get
		{
			return data;
		}
	}

	public RacerPickupItemEvent (ARacerBase racer, int itemID, bool success)
	{		data = new Dictionary<object, object>
		{
			{ "Pos", racer.transform.position },
			{ "Racer", racer.ShipInfo.BodyID },
			{ "Item", itemID },
			{ "S", (success ? "y" : "n") }
		};
	}
}
