/*
 * Charges a racer's energy while it stays on the pad: config[0] or energyPerSecond, times the
 * engine's charge multiplier and the frame time. For example, 50 × 1 × 0.02 s adds 1 per frame.
 */
using UnityEngine;
using QRCModuleInterface;

public class PitTrigger : GenericTriggerPad, IPitTrigger
{
	public float energyPerSecond = 50;

	public override void TriggerBehaviorOnStay( GameObject obj )
	{
		base.TriggerBehaviorOnStay(obj);

		RacerBase racerRoot = obj.GetComponent<RacerBase>();
		
		if (racerRoot != null && racerRoot.Engine != null)
		{
			if (config != null && config.Length > 0){
				racerRoot.Engine.ChangeEnergy(config[0] * racerRoot.Engine.chargeMultiplicator * Time.deltaTime);
			} else {
				racerRoot.Engine.ChangeEnergy(this.energyPerSecond * racerRoot.Engine.chargeMultiplicator * Time.deltaTime);
			}
		}
	}
}
