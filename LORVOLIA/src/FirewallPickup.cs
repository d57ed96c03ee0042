/*
 * Defensive self pickup that applies a FirewallModifier over the racer's external armor and shield
 * for the pickup's duration. VisionScramblerPickup skips targets that carry one.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

public class FirewallPickup : AbstractSelfPickup<FirewallModifier>
{
    public FirewallPickup(int id, int tier)
        : base(id, tier)
    {
        category = PickupCategories.DEFENSIVE;
    }

    protected override FirewallModifier GetModifier()
    {
        return new FirewallModifier(racer.ExternalArmor, racer.ExternalShield, duration);
    }
}
