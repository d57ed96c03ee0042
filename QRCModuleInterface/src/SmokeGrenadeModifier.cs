using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A modifier marking the racer as affected by a smoke grenade.
/// </summary>
public class SmokeGrenadeModifier : AbstractDurableModifier {
	
	/// <summary>
	/// Has no effect on the racer; it only marks the racer by its type id for as long as it lasts.
	/// </summary>
	public SmokeGrenadeModifier(float duration) : base(duration) {}

	public override void OnAdd (IRacerModifierList list) {
	}
	
	public override void OnRemove (IRacerModifierList list) {
	}

	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.SMOKEBOMB;
	}
}
