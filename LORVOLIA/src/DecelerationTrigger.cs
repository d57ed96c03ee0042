/*
 * Slows racers for as long as they are on the pad. On entry, while activated, a racer receives a
 * deceleration modifier whose target speed comes from config[0], or from SetSpeed when config is
 * null or empty. The pad remembers every modifier it creates. On exit it expires those of them
 * that are still in that racer's modifier list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class DecelerationTrigger : GenericTriggerPad
{	
	public float SetSpeed = 30f;
	
	private List<DecelerationModifier> modifiers = new List<DecelerationModifier>();
	bool activated = true;
	
	public override void TriggerBehaviorOnEnter( GameObject obj )
	{
		// Only do things if this is a racer!
		RacerBase racerRoot = obj.GetComponent<RacerBase>();
		
		if (racerRoot != null  && activated)
		{
			float setSpeed = (config == null || config.Length == 0) ? SetSpeed : config[0];
			DecelerationModifier acceleration = new DecelerationModifier(racerRoot.Engine, setSpeed);
            racerRoot.Modifiers.Add(acceleration);
            this.modifiers.Add(acceleration);
		}
	}

	public override void TriggerBehaviorOnStay( GameObject obj )
	{
    }

    public override void TriggerBehaviorOnExit(GameObject obj)
    {
		RacerBase racerRoot = obj.GetComponent<RacerBase>();
		if (racerRoot != null)
		{
			// Each remembered modifier is checked against this racer's list, so modifiers given to
			// other racers stay in force.
			foreach (DecelerationModifier dm in this.modifiers) {
				if (racerRoot.Modifiers.Contains(dm)) {
					dm.Expire();
				}
			}
		}
    }
}
