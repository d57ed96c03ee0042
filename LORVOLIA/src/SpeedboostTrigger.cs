/*
 * Gives an entering racer a speed boost modifier, taking the boost from config[0] and the duration
 * from config[1] when both exist, and from the speedBoost and duration fields otherwise.
 */
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class SpeedboostTrigger : GenericTriggerPad, ITrigger, ISpeedboostTrigger
{

	public float duration  = 0;
	public float speedBoost = 1.0f;
	public bool isFixedSpeed = false;

	public override void TriggerBehaviorOnEnter( GameObject obj )
	{
		// Only setup the acceleration if this is a racer!
		ARacerBase racerRoot = obj.GetComponent<ARacerBase>();

		// The duration field must be positive even when config supplies the duration, or no boost
		// is given.
		if (racerRoot != null && duration > 0) {
			// In fixed-speed mode a racer already above the boost speed is skipped. The check uses
			// the speedBoost field, not config[0].
			if (isFixedSpeed &&  racerRoot.Engine.CurrentSpeed > speedBoost) {
				return;
			}

			SpeedBoostModifier speedboost;
			if (config != null && config.Length > 1) {
                // The argument order is engine, duration, boost, so config[1] is the duration and
                // config[0] the boost.
                speedboost = new SpeedBoostModifier(racerRoot.Engine, config[1], config[0], isFixedSpeed);
			} else {
                speedboost = new SpeedBoostModifier(racerRoot.Engine, duration, speedBoost, isFixedSpeed);
			}

			racerRoot.Modifiers.Add(speedboost);
		}

	}

	public override void TriggerBehaviorOnStay( GameObject obj )
	{
		
	}
	
	public override void TriggerBehaviorOnExit( GameObject obj )
	{
		
	}
}
