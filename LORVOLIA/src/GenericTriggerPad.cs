/*
 * Base for pads driven by a float array config taken from a per-pad table, with an optional visual
 * object that can be hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface;

public abstract class GenericTriggerPad : TriggerAbstract, ITrigger, ITriggerPad
{
	public GameObject visualObject;

	protected float[] config;

	public GameObject VisualObject{
		get { return visualObject; }
	}

	public float[] Config {
		get { return config; }
		set { config = value;}
	}

	public void SetupVisuals(System.Collections.Generic.Dictionary<int, float[]> triggerConfigs) {
		// Pads with no entry in the table keep their current config. The visual is shown for a
		// null or non-empty config and hidden for an empty array.
		if (triggerConfigs.ContainsKey(padId))
		{
			config = triggerConfigs[padId];
			if (visualObject != null)
			{
				visualObject.SetActiveRecursively(config == null || config.Length > 0);
				DebugLog.Info("Set visuals for " + this.name + " to " + visualObject.active);
			}
		}
	}

}
