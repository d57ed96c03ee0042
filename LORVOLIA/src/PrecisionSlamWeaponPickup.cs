/*
 * Offensive weapon pickup whose projectile is built by the Projectile_Precisionslam handler. It
 * keeps the base spawn transform and firing flow.
 */
using UnityEngine;

/// <summary>
/// Xyros Precision Slam - Laser Mine
/// </summary>
public class PrecisionSlamWeaponPickup : AbstractWeaponPickup
{
    public PrecisionSlamWeaponPickup(int weaponID, int tier) : base(weaponID, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return Projectile_Precisionslam.AddProjectileType;
    }
}
