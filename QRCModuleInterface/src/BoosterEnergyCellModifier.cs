using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the booster.
/// </summary>
public class BoosterEnergyCellModifier : AbstractDurableModifier {
	
	private IRacerBooster booster;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="target">Racer's booster component.</param>
	/// <param name="duration">How long the modifier will take effect in seconds. Negative values will disable the modifier.</param>
	public BoosterEnergyCellModifier(IRacerBooster target, float duration) : base(duration) {
		this.booster= target;
		character= ModifierCharacter.POSITIVE;
		
		// Priority 4 runs before the priority-5 handlers, which can still change the value
		// afterwards.
		priority= 4;
	}

	/// <summary>
	/// Hnadles the Multicust events.
	/// </summary>
	/// <param name="val">Value.</param>
	private void ModEnergyUse (ref float val) {
		// Zero energy use while active, so boosting costs nothing.
		val = 0;
	}
	
	public override void OnAdd (IRacerModifierList list) {

		booster.ModifyEnergyUse += ModEnergyUse;
	}
	
	public override void OnRemove (IRacerModifierList list) {

		booster.ModifyEnergyUse -= ModEnergyUse;
	}
	
	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.BOOSTENERGYCELL;
	}
}
