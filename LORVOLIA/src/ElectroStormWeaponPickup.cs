/*
 * Offensive weapon pickup that spawns its projectile at the racer's mine-layer muzzle and builds
 * it with the Projectile_Electrostorm handler. The shared firing path comes from
 * AbstractWeaponPickup.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

/// <summary>
/// Fires a single Electrostorm projectile.
/// </summary>
public class ElectroStormWeaponPickup : AbstractWeaponPickup
{
    public ElectroStormWeaponPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    protected override Transform GetSpawnTransform()
    {
        return racer.MineLayerMuzzle;
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return Projectile_Electrostorm.AddProjectileType;
    }
}
