/*
 * Offensive weapon pickup wired the same way as ElectroStormWeaponPickup: it spawns at the racer's
 * mine-layer muzzle and uses the Projectile_Electrostorm handler.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

/// <summary>
/// Fires a single Electrostorm projectile.
/// </summary>
public class FireStormPickup : AbstractWeaponPickup
{
    public FireStormPickup(int id, int tier) :  base(id, tier)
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
