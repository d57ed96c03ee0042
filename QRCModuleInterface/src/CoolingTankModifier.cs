using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the coolant.
/// </summary>
public class CoolingTankModifier : AbstractDurableModifier {

	private IRacerCooler cooling;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="target">Racer's cooler component.</param>
	/// <param name="duration">How long the modifier will take effect in seconds. Negative values will disable the modifier.</param>
	public CoolingTankModifier(IRacerCooler target, float duration) : base(duration) {
		this.cooling= target;
		character= ModifierCharacter.POSITIVE;
		
		priority= 5;
	}
	
	public override void OnAdd (IRacerModifierList list) {
		
		cooling.ModifyTemperatureChange += ModTempChange;
	}
	
	public override void OnRemove (IRacerModifierList list) {
		
		cooling.ModifyTemperatureChange -= ModTempChange;
	}

	private void ModTempChange (ref float val, ref bool resetDelay) {
		// Only heating is cancelled; negative values, which cool the racer, pass through.
		if (val>0) {
			val= 0;
		}
		// Keeps the cooling delay from being reset while the modifier is active.
		resetDelay= false;
	}
	
	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.COOLINGTANK;	
	}
}
