using UnityEngine;
using QRCModuleInterface;

public class RepulsorSetupTrigger : GenericTriggerPad
{

	// If this flag is set to false, then the repulsors will be disabled by this gravity hostpost
	public bool enableRepulsors = true;
	
	// If limitedRange is set to true, then the ship will not hover over gravity hostpost with
	// disabled repulsors, instead it will fall far below it. Thus one can make a loop around
	// gravity hostpost without being put on the surface of them.
	public bool limitedRange = true;
	
	public float hoverHeight = 2.0f;
	public float hoverForce = 10.0f;
	public float pitchSpeed = 5.0f;
	public float hoverHeightDeviance = 2.0f;
	public float gravityModifier = 30.0f;
	
	public override void TriggerBehaviorOnEnter( GameObject obj )
	{
		// Only setup if this is a racer!
		RacerBase racerRoot = obj.GetComponent<RacerBase>();
		
		if (racerRoot != null)
		{
			AGravitationMechanics gravMech = racerRoot.GravitationMechanics;
			
			// config[0] sets the height only when it is positive.
			if (config != null && config.Length > 0 && config[0] > 0){
				gravMech.TargetHeight = config[0];
			} else {
				gravMech.TargetHeight = hoverHeight;
			}
			
			foreach(GravRepulsor repl in gravMech.Repulsors)
			{
				repl.enabled=enableRepulsors;
				
				repl.LimitedRange = limitedRange;
				// config[1] and config[3] are used only when config has at least 4 entries.
				// config[1] sets MaxHoverForce, and config[3] applies only above 1.
				if (config != null && config.Length > 3){
					if (config[1] > 0){
						repl.MaxHoverForce = config[1];
					}
					if (config[3] > 1){
						repl.HoverHeightDevianceFactor = config[3];
					}
				} else {
					if (hoverForce > 0)
						repl.HoverForce = hoverForce;
					if (hoverHeightDeviance > 0)
						repl.HoverHeightDevianceFactor = hoverHeightDeviance;
				}
			}
			
			// config[2] is used only when the pitchSpeed field is positive, and the config value
			// itself is taken unchecked. The same holds for config[4] and gravityModifier.
			if(pitchSpeed > 0){
				gravMech.PitchSpeed = (config != null && config.Length > 2) ? config[2] : pitchSpeed;
			}
			if (gravityModifier > 0){
				gravMech.GravityModifier = (config != null && config.Length > 4) ? config[4] : gravityModifier;
			}
			
		}
	}
	
	public override void TriggerBehaviorOnStay( GameObject obj )
	{
		
	}
	
	public override void TriggerBehaviorOnExit( GameObject obj )
	{
		
	}
	
}
