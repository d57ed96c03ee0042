/*
 * Self pickup that applies a CoolingTankModifier to the using racer's external cooler for the
 * pickup's duration.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface.Racer;
using QRCModuleInterface;

public class CoolingTankPickup : AbstractSelfPickup<CoolingTankModifier>
{
    public CoolingTankPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.MANIP_POSITIVE;
    }

    protected override CoolingTankModifier GetModifier()
    {
        return new CoolingTankModifier(TurnOn(), duration);
    }

    /// <summary>
    /// Reads the racer field, so racer must be set before GetModifier runs.
    /// </summary>
    protected IRacerCooler TurnOn()
    {
        return racer.ExternalCooler;
    }
}
