/*
 * Loggable event named "RUI" that records the racer's position, the body ID from its ship info and
 * the used item ID, all captured at construction.
 */
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventLog;

public class RacerUseItemEvent : ILoggableEvent
{
	private readonly Dictionary<object, object> data;

	public string EventName
	{
		get
		{
			return "RUI";
		}
	}

	public Dictionary<object, object> Data
	{
		get
		{
			return data;
		}
	}

    public RacerUseItemEvent (ARacerBase racer, int itemID)
    {
		data = new Dictionary<object, object> {
			{ "Pos", racer.transform.position },
			{ "Racer", racer.ShipInfo.BodyID },
			{ "Item", itemID }
		};
    }
}
