using QRCModuleInterface.RacerModifiers;
using UnityEngine;

/// <summary>
/// For self used pickups base class with standard timer (bomb, aod, booster, etc.)
/// </summary>
/// <typeparam name="M"></typeparam>
public abstract class AbstractSelfPickup<M> : AbstractPickup, QRCModuleInterface.IPickup, QRCModuleInterface.ISelfPickup where M : AbstractDurableModifier
{
    protected float duration;
    protected float radius;
    protected float shieldMultiplier;
    protected float targetTemperaturModifier;
    protected float damage;
    protected int targetPlayerID;
    /// <summary>
    /// Values are read once for the tier given at construction.
    /// </summary>
    protected AbstractSelfPickup(int id, int tier) : base(id, tier)
    {
        //radius
        radius = GetPickupSplashRadiusForTier(weaponData, tier);
        //shieldmultipl
        shieldMultiplier = GetPickupShieldMultiplicatorForTier(weaponData, tier);
        //Tempsteigerung
        targetTemperaturModifier = GetPickupTempsteigerungZielForTier(weaponData, tier);
        damage = GetPickupDamageForTier(weaponData, this.tier);
    }

    public System.Type ModifierType { get { return typeof(M); } }

    protected abstract M GetModifier();

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, QRCModuleInterface.UsageComplete callback)
    {
        base.Use(owner, weapon, callback);

        // Duration is worked out at each use, from tier lifetime adjusted by the owner's quirk.
        duration = ((ARacerBase)owner).quirk.GetEffectiveLifeTime(GetPickupLifeTimeForTier(weaponData, tier), weaponData.GetTemplateID());
        // An existing modifier of the same type is extended; otherwise a new modifier is created
        // and added.
        M modifier = racer.ExternalModifiers.GetModifier<M>();
        if (modifier != null)
        {
            modifier.ExtendDuration(duration);
        }
        else
        {
            modifier = GetModifier();

            racer.ExternalModifiers.Add(modifier);
        }

        FinishedUsage(true);
    }
}
