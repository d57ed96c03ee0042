using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Specialisation of a generic trigger modifier.
/// </summary>
public class BoomBoomTriggerModifier : ARacerModifier {

	/// <summary>
	/// Initializes a new instance of the <see cref="BoomBoomTriggerModifier"/> class.
	/// </summary>
	/// <param name="pickupUser">Pickup user.</param>
	/// <param name="projectileData">Data to use for the BoomBoom projectile.</param>
    public BoomBoomTriggerModifier(IRacerBase pickupUser, ProjectileProperties projectileData) {
        // The racer that fired the pickup, not the one the projectile will hit.
        PickupUser = pickupUser;
        boomboomProjectileData = projectileData;
        // Counted as a debuff even though it is held by the user of the pickup.
        character = ModifierCharacter.NEGATIVE;
	}

    private ProjectileProperties boomboomProjectileData;

	/**
	 * Getter/protected-setter for the associated racer.
	 * 
	 * @return the associated racer.
	 */
	public IRacerBase PickupUser { get; protected set; }

	/// <summary>
	/// Gets the boom boom projectile data.
	/// </summary>
	/// <value>The boom boom projectile data.</value>
	public ProjectileProperties BoomBoomProjectileData {
		get {
			return boomboomProjectileData;
		}
	}

	/**
	 * Overrides AModifier.OnAdd(RacerModifierList).
	 * This mod does not need special implementations for adding.
	 * 
	 * @param list	The list, to which this modifier was added.
	 */
    public override void OnAdd(IRacerModifierList list)
    {
    }

	/**
	 * Overrides AModifier.OnRemove(RacerModifierList).
	 * This mod does not need special implementations for removing.
	 * 
	 * @param list	The list, from which this modifier was removed.
	 */
    public override void OnRemove(IRacerModifierList list)
    {
	}

	/// <summary>
	/// Gets a value indicating whether this instance is expired.
	/// </summary>
	/// <value><c>true</c> if this instance is expired; otherwise, <c>false</c>.</value>
    public override bool IsExpired {
        // Never expires by itself; it stays in the list until something removes it explicitly.
        get { return false; }
    }

	/**
	 * Overrides AModifier.GetModifierTypeAsInt().
	 * 
	 * @return always returns 24 -- boomboom-trigger.
	 */
	public override int GetModifierTypeAsInt() {
        // 24 is the type code read by whatever consumes GetModifierTypeAsInt; keep it unique among
        // modifiers.
        return 24;
    }
}
