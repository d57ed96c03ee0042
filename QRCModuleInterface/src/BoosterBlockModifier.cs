using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the booster.
/// </summary>
public class BoosterBlockModifier : AbstractDurableModifier {
	
	private IRacerBooster booster;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="booster">Racer's booster component.</param>
	/// <param name="duration">How long the modifier will take effect in seconds.</param>
	public BoosterBlockModifier(IRacerBooster booster, float duration) : base(duration) {
		this.booster= booster;
		// Negative character; the duration is passed through, so a negative value makes the block
		// permanent.
		character= ModifierCharacter.NEGATIVE;
		
		// Priority 5 puts this after lower-priority handlers, so their result is overridden.
		priority= 5;
	}

	/// <summary>
	/// Hnadles the Multicust events.
	/// </summary>
	private void ModBoosterEnabled (ref bool val) {
		// Forces false no matter what the earlier handlers decided.
		val= false;
	}
	
	public override void OnAdd (IRacerModifierList list) {

		booster.ModifyCanBoost += ModBoosterEnabled;
	}
	
	public override void OnRemove (IRacerModifierList list) {

		booster.ModifyCanBoost -= ModBoosterEnabled;
	}

	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.NONE;
	}
}
