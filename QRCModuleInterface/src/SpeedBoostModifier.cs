using System;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Modifies for a certain time the racer's base speed.
/// </summary>
public class SpeedBoostModifier : AbstractDurableModifier {
	
	/// <summary>
	/// The engine reference.
	/// </summary>
	private IRacerEngine engine;

	/// <summary>
	/// Computed in OnAdd; until then it is 0 and the handlers change nothing.
	/// </summary>
	private float targetSpeed;

	/// <summary>
	/// The speed gain at once.
	/// </summary>
	public float additionalSpeed= 30;

	/// <summary>
	/// The boost includes the engine speed before boosting if false.
	/// </summary>
	public bool isFixedSpeed= false;
	
	/// <summary>
	/// A boost speed attained by applying additional force.
	/// </summary>
	private float additionalForwardAmount= 0;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="target">Racer's engine component.</param>
	/// <param name="duration">How long the modifier will take effect in seconds. Negative values will disable the modifier.</param>
	/// <param name="additionalSpeed">Initial speed after boost.</param>
	/// <param name="isFixed">Whether the boost includes the engine speed.</param>
	public SpeedBoostModifier (IRacerEngine target, float duration, float additionalSpeed, bool isFixed) : base(duration) {
		this.engine= target;
		this.additionalSpeed= additionalSpeed;
		this.isFixedSpeed= isFixed;
		this.character= ModifierCharacter.POSITIVE;
		
		// Priority 1 runs early, so later modifiers such as GenericSpeedModifier (5) scale the
		// boosted values.
		priority= 1;
	}
	
	/// <summary>
	/// Raised when the top speed is animating.
	/// </summary>
	private void ModEngineTopSpeed (ref float oldValue) {
		// ensures to raise optimal speed, if set a new higher target speed
		if (IsEnabled && targetSpeed > oldValue) {
			// Only raises the top speed, never lowers a higher value.
			oldValue = targetSpeed;
		}
	}
	/// <summary>
	/// Raised when acceleration is being calculated.
	/// </summary>
	void ModForwardForce (ref float oldValue) {
		if (IsEnabled && engine.CurrentSpeed < targetSpeed)
			oldValue = additionalForwardAmount;
	}
	/// <summary>
	/// Raised when brakeforce is being calculated.
	/// </summary>
	void ModBrakeForce(ref float oldValue) {
		if (IsEnabled)
			oldValue = 0;
	}
	
	public override void OnAdd (IRacerModifierList list) {
		if (isFixedSpeed) {
			// A fixed boost uses additionalSpeed as the absolute target speed.
			targetSpeed= additionalSpeed;
		}
		else {
			float relSpeed = engine.CurrentSpeed + additionalSpeed;
			// The target is at least the nominal maximum, e.g. 40 + 30 = 70 against a nominal 60
			// gives 70.
			targetSpeed= Math.Max(relSpeed, engine.MaxNominalSpeed);
		}
			
		//additional forward force is calculated by the overclocking speed (speed per frame=0.02f) ~5000
		additionalForwardAmount= targetSpeed / 0.02f;
		
		engine.ModifyTopSpeed += ModEngineTopSpeed;
		engine.ModifyForwardForce += ModForwardForce;
		engine.ModifyBrakeForce += ModBrakeForce;
	}
	
	public override void OnRemove (IRacerModifierList list) {

		engine.ModifyTopSpeed -= ModEngineTopSpeed;
		engine.ModifyForwardForce -= ModForwardForce;
		engine.ModifyBrakeForce -= ModBrakeForce;
	}
	
	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.ADDITIVESPEED;	
	}
}
