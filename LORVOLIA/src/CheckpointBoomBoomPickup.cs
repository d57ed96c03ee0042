/*
 * Builds a projectile description once, at construction, from this pickup's weapon data and tier.
 * On use it hands that description to a BoomBoomTriggerModifier placed on the first racer in the
 * sorted race order. InitProjectile mixes tier-scaled values from the AbstractPickup helpers with
 * fixed values from the munition's projectile data map. The trigger records the user as its owner,
 * and usage is reported complete whether or not a trigger was attached.
 */
using System.Linq;
using LORVOLIA.GameIndependent.Shared.Assets;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface.Racer;
using QRCModuleInterface;

/// <summary>
/// On activation attaches a boom boom trigger to the leading racer, carrying the
/// projectile properties of this pickup.
/// </summary>
public class CheckpointBoomBoomPickup : AbstractPickup
{
    /// <summary>
    /// Filled by InitProjectile and passed unchanged to every trigger this pickup creates.
    /// </summary>
    private ProjectileProperties projectileProps;

    public CheckpointBoomBoomPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
        // Runs after the base constructor, which must already have set weaponData and tier.
        InitProjectile();
    }

    protected void InitProjectile()
    {

        // The munition type in the weapon data selects the projectile data map. The explicit cast
        // throws if that ID maps to a different kind of asset.
        IProjectiles_DataMap missiledata = (Projectile_DataMap)DataMapping.Instance.GetAssetDataMappingForID(weaponData.GetMunitionstyp());
        projectileProps.templateID = missiledata.GetTemplateID();
        projectileProps.damage = GetPickupDamageForTier(weaponData, tier);
        projectileProps.shieldMultiplicator = GetPickupShieldMultiplicatorForTier(weaponData, tier);
        projectileProps.projectileSpeed = GetPickupProjectileSpeedForTier(weaponData, tier);
        projectileProps.lifeTime = GetPickupLifeTimeForTier(weaponData, tier);
        projectileProps.splashRadius = GetPickupSplashRadiusForTier(weaponData, tier);
        projectileProps.mass = GetPickupMassForTier(weaponData, tier);
        projectileProps.colliderRadius = missiledata.GetProjectileRadius();
        projectileProps.targetTemperaturModifier = GetPickupTempsteigerungZielForTier(weaponData, tier);

        projectileProps.impactID = missiledata.GetImpactID();
        projectileProps.followGround = missiledata.GetFollowGround();
        projectileProps.selfColliding = missiledata.GetSelfColliding();
        projectileProps.muzzleflashID = missiledata.GetMuzzleFlash();
    }

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, UsageComplete callback)
    {
        base.Use(owner, weapon, callback);
        var tmp = owner.GameModeInfo.GetSortedRacers();
        if (tmp[0] != null)
        {
            QRCModuleInterface.Racer.IRacerBase boomBoomTarget = tmp[0];
            // A racer carries at most one trigger, so a leader that already has one keeps it. The
            // owner is not excluded, so an owner who is leading receives the trigger too.
            if (!boomBoomTarget.ExternalModifiers.Contains(typeof(BoomBoomTriggerModifier)))
            {
                var boomBoomTrigger = new BoomBoomTriggerModifier(owner, projectileProps);
                boomBoomTarget.ExternalModifiers.Add(boomBoomTrigger);
            }
        }

        FinishedUsage(true);
    }
}
