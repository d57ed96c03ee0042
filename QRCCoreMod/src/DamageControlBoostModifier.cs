/*
 * Scales a racer's top speed and driving force by factors that DamageControlBehaviour keeps
 * updating. Its handlers are attached to the engine's ModifyTopSpeed and ModifyEngineForce events
 * in OnAdd and detached in OnRemove, so they act only while the modifier is in a list.
 */
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class DamageControlBoostModifier : ARacerModifier
{
	private IRacerEngine engine;
	private float speedFactor;
	private float forceFactor;

	public DamageControlBoostModifier(IRacerEngine target, float boostSpeedFactor, float boostForceFactor) {
		engine = target;
		speedFactor = boostSpeedFactor;
		forceFactor = boostForceFactor;
		character = ModifierCharacter.POSITIVE;
		priority = 4;
	}

	public void SetValues(float speedFac, float forceFac) {
		IsEnabled = false;
		speedFactor = speedFac;
		forceFactor = forceFac;
		IsEnabled = true;
	}

	private void ModEngineTopSpeed(ref float oldValue) {
		if (IsEnabled)
			oldValue *= speedFactor;
	}

	private void ModEngineForce(ref float oldValue) {
		// Force is multiplied only below the current top speed, so the extra acceleration stops
		// once the racer reaches its limit.
		if (IsEnabled && engine.CurrentSpeed < engine.CurrentTopSpeed) {
			oldValue *= forceFactor;
		}
	}

	public override void OnAdd(IRacerModifierList list) {
		engine.ModifyTopSpeed += ModEngineTopSpeed;
		engine.ModifyEngineForce += ModEngineForce;
	}

	public override void OnRemove(IRacerModifierList list) {
		engine.ModifyTopSpeed -= ModEngineTopSpeed;
		engine.ModifyEngineForce -= ModEngineForce;
	}

	public override int GetModifierTypeAsInt() {
		return -1;
	}
}
