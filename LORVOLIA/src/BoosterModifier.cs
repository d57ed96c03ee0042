using UnityEngine;
using System;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Modifier representing a booster effect for engines.
/// </summary>
public class BoosterModifier : ARacerModifier {
	
	private float speedFactor;
	private float forceFactor;
	
	/// <summary>
	/// Holds the engine on which this modifier is operating.
	/// </summary>
	private IRacerEngine engine;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BoosterModifier"/> class.
	/// </summary>
	/// <param name='target'>
	/// Target engine.
	/// </param>
	/// <param name='boostSpeedFactor'>
	/// A factor to the engine's top speed.
	/// </param>
	/// <param name='boostForceFactor'>
	/// A factor to the force pull of the engine.
	/// </param>
	public BoosterModifier(IRacerEngine target, float boostSpeedFactor, float boostForceFactor) {
		engine = target;
		speedFactor = boostSpeedFactor;
		forceFactor = boostForceFactor;
		character = ModifierCharacter.POSITIVE;

		// While any enabled SpeedBoostModifier is in the same list, this booster is disabled and
		// both engine handlers leave their values untouched.
		prohibitors = new Type[] { typeof(SpeedBoostModifier) };

		// Used by AddModHandlerSorted to place these handlers among the other engine modifiers.
		priority = 5;
	}

	/// <summary>
	/// Modifies the engine's top speed.
	/// </summary>
	/// <param name='oldValue'>
	/// The pointer to the value to alter.
	/// </param>
	private void ModEngineTopSpeed(ref float oldValue)  {
		if(IsEnabled) {
			// Multiplicative, so a factor of 1.5 turns a top speed of 40 into 60; a factor of 1
			// leaves it unchanged.
			oldValue = oldValue * speedFactor;
		} 
	}
	
	/// <summary>
	/// Modifies the engine's force.
	/// </summary>
	/// <param name='oldValue'>
	/// A pointer to the value to alter.
	/// </param>
	private void ModEngineForce(ref float oldValue)  {
		// Extra pull is applied only below the current top speed, so the boost cannot push the
		// engine past its cap.
		if(IsEnabled && engine.CurrentSpeed < engine.CurrentTopSpeed) {
			oldValue = oldValue * forceFactor;
		}
	}
	
	/**
	 * A list of activities to take when this modifier is added to a list.
	 * 
	 * @param list	The list, to which this modifier was added.
	 */
	public override void OnAdd(IRacerModifierList list) {
		// Handlers stay attached while disabled; IsEnabled is checked on each call instead of
		// unsubscribing.
		engine.ModifyTopSpeed += ModEngineTopSpeed;
		engine.ModifyEngineForce += ModEngineForce;
	}
	
	/**
	 * A list of activities to take when this modifier is removed from a list.
	 * 
	 * @param list	The list, from which this modifier was removed.
	 */
	public override void OnRemove(IRacerModifierList list) {
		// Must unsubscribe the same method groups added in OnAdd, or the engine keeps calling into
		// a removed modifier.
		engine.ModifyTopSpeed -= ModEngineTopSpeed;
		engine.ModifyEngineForce -= ModEngineForce;
	}
	
	/**
	 * Overrides AModifier.GetModifierTypeAsInt().
	 * 
	 * @return 6.
	 */
	public override int GetModifierTypeAsInt() {
        return 6;
	}
}
