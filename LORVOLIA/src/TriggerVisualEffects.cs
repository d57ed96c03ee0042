/*
 * Trigger pad that shows the pad effect of its Type on a racer while the racer is inside: enter
 * and stay switch it on unless the racer's effects are marked dead, and exit switches it off.
 */
using UnityEngine;


public class TriggerVisualEffects : TriggerAbstract
{
	
	public enum PadType { MAGNETIC, DECELERATION, PITSTOP, HEAT, COOLDOWN };
	
	public PadType Type;

	
	public override void TriggerBehaviorOnEnter(GameObject obj)
	{		
		RacerVisualEffects racerVis = GetVisualEffectsComponent(obj);
		if ( racerVis != null && ! racerVis.Dead )
		{
			racerVis.EnablePadVisualEffects(Type, true);
		}
	}


	public override void TriggerBehaviorOnStay(GameObject obj)
	{
		RacerVisualEffects racerVis = GetVisualEffectsComponent(obj);
		if ( racerVis != null && ! racerVis.Dead )
		{
			racerVis.EnablePadVisualEffects(Type, true);
		}
	}


	/// <summary>
	/// Exit skips the dead check, so the effect is switched off for dead racers too.
	/// </summary>
	public override void TriggerBehaviorOnExit(GameObject obj)
	{
		RacerVisualEffects racerVis = GetVisualEffectsComponent(obj);
		if ( racerVis != null )
		{
			racerVis.EnablePadVisualEffects(Type, false);
		}
	}


    /// <summary>
    /// Searches the object and its children, inactive ones included, and returns the first match or
    /// null.
    /// </summary>
    private RacerVisualEffects GetVisualEffectsComponent(GameObject obj)
    {
        RacerVisualEffects[] comps = obj.GetComponentsInChildren<RacerVisualEffects>(true);
        if (comps.Length > 0)
        {
            return comps[0];
        }
        return null;
    }
}
