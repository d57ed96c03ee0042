/*
 * Changes a racer's temperature while it stays on the pad, by config[0] or degreePerSecond per
 * second times frame time; the flag passed along says whether the rate is positive.
 */
using UnityEngine;

public class TempTrigger : GenericTriggerPad
{
	public float degreePerSecond = 8;

	public override void TriggerBehaviorOnStay(GameObject obj)
	{
		base.TriggerBehaviorOnStay(obj);

		RacerBase racerRoot = obj.GetComponent<RacerBase>();

		if (racerRoot != null && racerRoot.Engine != null)
		{
			if (config != null && config.Length > 0){
				racerRoot.CoolingSystem.ChangeTemperature(config[0] * Time.deltaTime, config[0] > 0);
			} else {
				racerRoot.CoolingSystem.ChangeTemperature(this.degreePerSecond * Time.deltaTime, this.degreePerSecond > 0);
			}
		}
	}
}
