using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the racers speed.
/// </summary>
public class GenericSpeedModifier : AbstractDurableModifier {
	
	private IRacerEngine engine;

	/// <summary>
	/// The speed multiplier.
	/// </summary>
	public float speedMulti= 1.0f;
	
	/// <summary>
	/// The force multiplier.
	/// </summary>
	public float forceMulti= 1.0f;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="target">Racer's engine component.</param>
	/// <param name="duration">How long the modifier will take effect in seconds. Negative values will disable the modifier.</param>
	/// <param name="speedMulti">How much the speed gets multiplied with.</param>
	/// <param name="forceMulti">How much the force gets multiplied with.</param>
	public GenericSpeedModifier(IRacerEngine target, float duration, float speedMulti, float forceMulti) : base(duration) {
		this.engine= target;
		
		this.speedMulti = speedMulti;
		this.forceMulti = forceMulti;
		
		// Marked neutral because the multipliers can either raise or lower the speed.
		this.character= ModifierCharacter.NONE;
		
		// Priority 5 runs after lower-priority modifiers such as SpeedBoostModifier (1), so this
		// scales the speed they set.
		priority= 5;
	}
	
	private void ModEngineTopSpeed (ref float oldValue) {
		if (IsEnabled) {
			// Multiplies whatever value the earlier handlers in the chain produced.
			oldValue *= speedMulti;
		}
	}
	/// <summary>
	/// Raised when acceleration is being calculated.
	/// </summary>
	void ModForwardForce (ref float oldValue) {
		if (IsEnabled)
			oldValue *= forceMulti;
	}
	
	public override void OnAdd (IRacerModifierList list) {

		// Must match the removals in OnRemove; adding the modifier twice would hook the handlers
		// twice.
		engine.ModifyTopSpeed += ModEngineTopSpeed;

		engine.ModifyForwardForce += ModForwardForce;
	}
	
	public override void OnRemove (IRacerModifierList list) {

		engine.ModifyTopSpeed -= ModEngineTopSpeed;

		engine.ModifyForwardForce -= ModForwardForce;
	}
	
	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.NONE;
	}
}
