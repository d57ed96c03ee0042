/*
 * Durable modifier with negative character whose adding and removing change nothing, so its only
 * effect is its presence in a modifier list.
 */
using UnityEngine;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

public class IESQuirkCooldownModifier : AbstractDurableModifier {
	
	public IESQuirkCooldownModifier(float duration) : base(duration) {
		character = ModifierCharacter.NEGATIVE;
	}
	
	public override void OnAdd(IRacerModifierList list) {
	}
	
	public override void OnRemove(IRacerModifierList list) {
	}
	
	public override int GetModifierTypeAsInt() {
		// An invisible InvulnerableModifier returns the same -1.
		return -1;
	}
}
