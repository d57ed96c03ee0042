/*
 * Lock-on missile pickup. The base lock-on flow creates a Projectile_Missile, and CreateProjectile
 * then hands the locked-on racer to its ProjectileNavigation as the target. Use adds nothing to
 * the base behaviour.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

public class LockonMissileWeaponPickup : AbstractLockOnPickup
{
    public LockonMissileWeaponPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, QRCModuleInterface.UsageComplete callback)
    {
        base.Use(owner, weapon, callback);
    }

    protected override AbstractProjectile CreateProjectile(IRacerBase owner, IRacerWeapon weapon)
    {        
        AbstractProjectile proj = base.CreateProjectile(owner, weapon);
        var missileNav = proj.GetComponent<ProjectileNavigation>();
        if (missileNav != null)
        {
            // Projectiles without a ProjectileNavigation component are returned unchanged.
            missileNav.TargetRacer = LockedOnRacer;
        }
        return proj;
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return Projectile_Missile.AddProjectileType;            
    }

    
}
