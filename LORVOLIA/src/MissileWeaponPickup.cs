/*
 * Unguided counterpart of LockonMissileWeaponPickup. It fires the same Projectile_Missile type but
 * sets the navigation target to null instead of a locked racer.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

public class MissileWeaponPickup : AbstractWeaponPickup
{

    public MissileWeaponPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    protected override AbstractProjectile CreateProjectile(IRacerBase owner, IRacerWeapon weapon)
    {
        AbstractProjectile proj = base.CreateProjectile(owner, weapon);
        var missileNav = proj.GetComponent<ProjectileNavigation>();
        if (missileNav != null)
        {
            // Cleared explicitly rather than left at whatever value the component holds.
            missileNav.TargetRacer = null;
        }
        return proj;
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return Projectile_Missile.AddProjectileType;
    }
}
