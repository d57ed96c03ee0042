/*
 * Applies a vision-scrambling effect to the locked-on racer without spawning a real projectile.
 * The lock-on flow uses the DummyProjectile handler, and CreateProjectile adds or extends a
 * VisionScramblerModifier, then returns null. Targets with a FirewallModifier are unaffected.
 */
using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class VisionScramblerPickup : AbstractLockOnPickup
{
    /// <summary>
    /// Default value only; each CreateProjectile call overwrites it with the tier lifetime as
    /// adjusted by the owner's quirk.
    /// </summary>
    private float duration = 3f;
    public VisionScramblerPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.MANIP_NEGATIVE;
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return DummyProjectile.AddProjectileType;
    }

    protected override AbstractProjectile CreateProjectile(IRacerBase owner, IRacerWeapon weapon)
    {
        // For example, a base lifetime of 3 with an OTR offset of 1 for this template gives 4.
        duration = owner.Quirk.GetEffectiveLifeTime(GetPickupLifeTimeForTier(weaponData, tier), weaponData.GetTemplateID());
        if (!LockedOnRacer.Modifiers.Contains(typeof(FirewallModifier)))
        {
            // An active scrambler is extended instead of a second one being added.
            if (!ExtendExistingModifier())
            {
                var modifier = new VisionScramblerModifier(duration);
                LockedOnRacer.Modifiers.Add(modifier);
            }
        }

        return null;
    }

    private bool ExtendExistingModifier()
    {
        var modifier = LockedOnRacer.Modifiers.GetModifier<VisionScramblerModifier>();
        if (modifier != null)
        {
            modifier.ExtendDuration(duration);
            LockedOnRacer.Modifiers.ModifierUpdate(modifier);
            return true;
        }

        return false;
    }
}
