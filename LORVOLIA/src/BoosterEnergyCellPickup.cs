/*
 * Self pickup whose modifier wraps the owner's external booster for the tier's lifetime; using it
 * while it is active extends the existing modifier.
 */
using QRCModuleInterface.Racer;

public class BoosterEnergyCellPickup : AbstractSelfPickup<BoosterEnergyCellModifier>
{
    public BoosterEnergyCellPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.MANIP_POSITIVE;
    }

    protected override BoosterEnergyCellModifier GetModifier()
    {
        return new BoosterEnergyCellModifier(TurnOn(), duration);
    }

    protected IRacerBooster TurnOn()
    {
        return racer.ExternalBooster;
    }
}
