/*
 * Defensive self pickup that applies a SmokeGrenadeModifier for the pickup's duration.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

public class SmokeGrenadeWeaponPickup : AbstractSelfPickup<SmokeGrenadeModifier>
{
    public SmokeGrenadeWeaponPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.DEFENSIVE;
    }

   protected override SmokeGrenadeModifier GetModifier()
    {
        return new SmokeGrenadeModifier(duration);
    }
}
