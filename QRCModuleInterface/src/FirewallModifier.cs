using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the incoming damage.
/// </summary>
public class FirewallModifier : AbstractDurableModifier {
	
	/// <summary>
	/// Target set once at construction (as of December 2014).
	/// </summary>
	protected IRacerArmor armor;
	/// <summary>
	/// Target set once at construction (as of December 2014).
	/// </summary>
	protected IRacerShield shield;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="armor">Racer's armor component.</param>
	/// <param name="shield">Racer's shield component.</param>
	/// <param name="duration">How long the modifier will take effect in seconds.</param>
	public FirewallModifier(IRacerArmor armor, IRacerShield shield, float duration) : base(duration) {
		this.armor= armor;
		this.shield= shield;
		this.character= ModifierCharacter.POSITIVE;
		
		// Priority 5 runs after IncomingDamageModifier (0), so the scaled damage is zeroed as
		// well.
		priority= 5;
	}

	/// <summary>
	/// Hnadles the Multicust events.
	/// </summary>
	void ModDamage (ref float val, IDamageSource source) {
		// Blocks only positive damage, so negative values pass through.
		if (val > 0) val = 0;
	}
	
	public override void OnAdd (IRacerModifierList list) {

		armor.ModifyIncomingDamage += ModDamage;
		shield.ModifyIncomingDamage += ModDamage;
	}
	
	public override void OnRemove (IRacerModifierList list) {

		armor.ModifyIncomingDamage -= ModDamage;
		shield.ModifyIncomingDamage -= ModDamage;
	}
	
	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.FIREWALL;
	}
}
