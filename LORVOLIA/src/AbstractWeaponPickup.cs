/*
 * Fires a pooled projectile when a weapon pickup is used. The projectile settings are built once
 * at construction, from the data of the pickup's ammunition type and from its tier. Each Use
 * spawns the projectile at the spawn transform, aims it along the weapon muzzle and passes it to
 * the completion callback. Subclasses choose the spawn transform and the component type that is
 * added to fresh pooled objects.
 */
using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface.Racer;
using QRCModuleInterface;
using UnityEngine;

public abstract class AbstractWeaponPickup : AbstractPickup, IPickup, IWeaponPickup
{
    private ProjectileProperties projectileProps;
    private Projectile_DataMap projectileData;
    protected abstract AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler();

    protected AbstractWeaponPickup(int id, int tier)
        : base(id, tier)
    {
        // Runs after the base constructor has loaded weaponData and tier, which InitProjectile
        // reads.
        InitProjectile();
    }

    public ProjectileProperties Properties
    {
        get { return projectileProps; }
        set { projectileProps = value; }
    }

    protected virtual Transform GetSpawnTransform()
    {
        return racer.SecondaryWeaponMuzzle;
    }

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, QRCModuleInterface.UsageComplete callback)
    {
        base.Use(owner, weapon, callback);

        // Set before CreateProjectile, which takes its rotation from weapon.MuzzleTransform.
        weapon.MuzzleTransform = GetSpawnTransform();

        IProjectile projectile = CreateProjectile(owner, weapon);

        FinishedUsage(true, projectile);
    }

    protected virtual AbstractProjectile CreateProjectile(IRacerBase owner, IRacerWeapon weapon)
    {
        // The object is spawned at the spawn transform's position and then rotated to match
        // weapon.MuzzleTransform.
        AssetControlledGameObject assetControlledGameObject = AssetPoolManager.AssetPoolFarm.SpawnObject(projectileProps.templateID, GetSpawnTransform().position);
        AbstractProjectile projectile = AddProjectile(assetControlledGameObject.GameObject);
        projectile.Init(projectileProps, weapon, owner);
        projectile.ownerController = assetControlledGameObject;
        projectile.UnityObject.transform.rotation = weapon.MuzzleTransform.rotation;
        return projectile;
    }

    protected void InitProjectile()
    {
        // The ammunition type value is used as the data id of the projectile. If no mapping
        // exists, the template, impact, muzzle flash and collision fields keep their defaults,
        // while the tier values below are still filled.
        projectileData = (Projectile_DataMap)DataMapping.Instance.GetAssetDataMappingForID(weaponData.GetMunitionstyp());
        if (projectileData != null)
        {
            projectileProps.templateID = projectileData.GetTemplateID();
            projectileProps.colliderRadius = projectileData.GetProjectileRadius();
            projectileProps.impactID = projectileData.GetImpactID();
            projectileProps.followGround = projectileData.GetFollowGround();
            projectileProps.selfColliding = projectileData.GetSelfColliding();
            projectileProps.muzzleflashID = projectileData.GetMuzzleFlash();
        }
        projectileProps.damage = GetPickupDamageForTier(weaponData, tier);
        projectileProps.shieldMultiplicator = GetPickupShieldMultiplicatorForTier(weaponData, tier);
        projectileProps.projectileSpeed = GetPickupProjectileSpeedForTier(weaponData, tier);
        projectileProps.lifeTime = GetPickupLifeTimeForTier(weaponData, tier);
        projectileProps.splashRadius = GetPickupSplashRadiusForTier(weaponData, tier);
        projectileProps.mass = GetPickupMassForTier(weaponData, tier);
        projectileProps.targetTemperaturModifier = GetPickupTempsteigerungZielForTier(weaponData, tier);
        projectileProps.numberOfProjectiles = 1;
    }

    protected AbstractProjectile AddProjectile(GameObject bullet)
    {
        AbstractProjectile abstractBehaviour = bullet.GetComponent<AbstractProjectile>();
        // A pooled object that already carries a projectile component is re-enabled. Otherwise the
        // subclass handler adds one and is given the owner's PickupWeapon component.
        if (abstractBehaviour == null)
        {
            AbstractProjectile.AddProjectileTypeHandler handler = GetAddProjectileHandler();
            abstractBehaviour = handler(bullet, racer.UnityObject.GetComponent<PickupWeapon>());
        }
        else {            
            abstractBehaviour.enabled = true;
        }
        return abstractBehaviour;
    }
}
