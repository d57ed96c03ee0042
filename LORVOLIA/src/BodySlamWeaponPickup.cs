/*
 * Offensive weapon pickup that fires from the default secondary muzzle and adds the body-slam
 * projectile component to fresh pooled objects.
 */
using System;
using QRCModuleInterface.Racer;

public class BodySlamWeaponPickup : AbstractWeaponPickup
{
    public BodySlamWeaponPickup(Int32 weaponID, int tier)
        : base(weaponID, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }
    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return new AbstractProjectile.AddProjectileTypeHandler(Projectile_BodySlam.AddProjectileType);
    }
}
