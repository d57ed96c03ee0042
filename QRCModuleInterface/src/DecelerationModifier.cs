using System;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the racers speed.
/// </summary>
public class DecelerationModifier : ARacerModifier {
	
	private IRacerEngine engine;
	
	/// <summary>
	/// The maximum speed.
	/// </summary>
	public float maxSpeed= 10;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="target">Racer's engine component.</param>
	/// <param name="maximumSpeed">Maximum speed: how fast the player can go.</param>
	public DecelerationModifier(IRacerEngine target, float maximumSpeed) {
		this.engine= target;
		this.maxSpeed= maximumSpeed;
		this.character= ModifierCharacter.NEGATIVE;
		// Cannot coexist with FirewallModifier; how the prohibitor list is enforced is left to the
		// owning list.
		this.prohibitors= new Type[] {
			typeof(FirewallModifier)
		};
		
		this.priority= 3;
	}
	
	/// <summary>
	/// Hnadles the Multicust events.
	/// </summary>
	private void ModEngineTopSpeed (ref float oldValue) {
		if (IsEnabled) 
			oldValue= this.maxSpeed;
	}
	/// <summary>
	/// Raised when acceleration is being calculated.
	/// </summary>
	void ModForwardForce (ref float oldValue) {
		if (IsEnabled && this.engine.CurrentSpeed > this.maxSpeed) {
			// Reduces the force by oldValue / maxSpeed², e.g. with maxSpeed 10 the force drops by
			// 1%; a maxSpeed of 0 divides by zero.
			oldValue -= oldValue / Mathf.Pow(this.maxSpeed, 2);
		}
	}
	
	/// <summary>
	/// Raised when brakeforce is being calculated.
	/// </summary>
	void ModBrakeForce(ref float oldValue) {
		if (IsEnabled && this.engine.CurrentSpeed > this.maxSpeed) {
			// The divisor is held at least 1 so a tiny maxSpeed cannot blow up the result.
			float safeSpeed= maxSpeed>1.0f ? maxSpeed : 1.0f;
			// Scales the brake force by 2 - speed/maxSpeed, e.g. speed 15 with maxSpeed 10 gives
			// half; at twice maxSpeed or more it reaches zero or below.
			oldValue -= oldValue * (this.engine.CurrentSpeed/safeSpeed-1);
		}
	}
	
	public override void OnAdd (IRacerModifierList list) {
		this.engine.ModifyTopSpeed += ModEngineTopSpeed;
		this.engine.ModifyForwardForce += ModForwardForce;
		this.engine.ModifyBrakeForce += ModBrakeForce;
	}
	
	public override void OnRemove (IRacerModifierList list) {
		this.engine.ModifyTopSpeed -= ModEngineTopSpeed;
		this.engine.ModifyForwardForce -= ModForwardForce;
		this.engine.ModifyBrakeForce -= ModBrakeForce;
	}
	
	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.NEGATIVE_DECELERATION;
	}
}
