using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the incoming damage.
/// </summary>
public class IncomingDamageModifier : AbstractDurableModifier {
	
	/// <summary>
	/// Target set once at construction (as of December 2014).
	/// </summary>
	protected IRacerArmor armor;
	/// <summary>
	/// Target set once at construction (as of December 2014).
	/// </summary>
	protected IRacerShield shield;
	
	/// <summary>
	/// How much the incoming damage will be from player sources.
	/// </summary>
	protected float playerFactor= 1.0f;
	/// <summary>
	/// How much the incoming damage will be from environment sources.
	/// </summary>
	protected float environmentFactor= 1.0f;

	/// <summary>
	/// Damage needs to be restored when this modifier was removed. But the previous damage was already ... modified.
	/// So store a reverse factor.
	/// </summary>
	protected float inversePlayerFac= 1.0f, inverseEnvironmentFac= 1.0f;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="armor">The racer's armor component.</param>
	/// <param name="shield">The racer's shield component.</param>
	/// <param name="playerDamageFactor">How much the incoming damage will be from player sources.</param>
	/// <param name="environmentDamageFactor">How much the incoming damage will be from environment sources.</param>
	/// <param name="duration">How long the modifier will take effect in seconds. Negative values will disable the modifier.</param>
	public IncomingDamageModifier(IRacerArmor armor, IRacerShield shield, float playerDamageFactor, float environmentDamageFactor, float duration) : base(duration) {
		this.armor= armor;
		this.shield= shield;
		this.playerFactor = playerDamageFactor;
		this.environmentFactor = environmentDamageFactor;

		// A factor of 0 gives an inverse of 0 instead of dividing by zero, e.g. a factor of 0.5
		// gives an inverse of 2.
		this.inversePlayerFac = playerFactor != 0 ? 1 / playerFactor : 0;
		this.inverseEnvironmentFac = environmentFactor != 0 ? 1 / environmentFactor : 0;

		// Priority 0 makes this scaling run before other damage modifiers, such as
		// FirewallModifier at 5.
		this.priority= 0;
	}

	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.NONE;
	}

	/// <summary>
	/// Hnadles the Multicust events.
	/// </summary>
	private void ModDamage (ref float val, IDamageSource source) {
		// Damage counts as player damage only when the source has a racer; a null source is
		// treated as environment damage.
		if (source != null && source.Racer != null) {
			// damge from racer source
			val *= playerFactor;
		}
		else {
			// environment damage
			val *= environmentFactor;
		}
	}

	/// <summary>
	/// Undoes the scaling on damage that overflows the shield, e.g. a factor of 0.5 halves the
	/// damage and the inverse 2 restores it, so the armor does not get it scaled twice.
	/// </summary>
	private void ModOverflow (ref float val, IDamageSource source) {
		if (source != null && source.Racer != null) {
			// damge from racer source
			val *= inversePlayerFac;
		}
		else {
			// environment damage
			val *= inverseEnvironmentFac;
		}
	}

	public override void OnAdd (IRacerModifierList list) {

		// The shield gets both the incoming and the overflow handler, the armor only the incoming
		// one.
		armor.ModifyIncomingDamage += ModDamage;
		shield.ModifyIncomingDamage += ModDamage;
		shield.ModifyOverflowDamage += ModOverflow;
	}

	public override void OnRemove (IRacerModifierList list) {

		armor.ModifyIncomingDamage -= ModDamage;
		shield.ModifyIncomingDamage -= ModDamage;
		shield.ModifyOverflowDamage -= ModOverflow;
	}
}
