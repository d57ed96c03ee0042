/*
 * Raises a TRACKSHELL_HIT racer event when a racer collides with the track shell; any other
 * collision is only logged.
 */
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class ShellTrigger : TriggerAbstract
{
	public override void CollideBehaviorOnEnter( Collision other )
	{
		Debug.Log("Something hit track shell");

        // Try to see if it is a racer
		ARacerBase racerRoot = other.gameObject.GetComponent<ARacerBase>();
		if (racerRoot != null)
		{
			racerRoot.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.TRACKSHELL_HIT, null);
		}
	}
}
