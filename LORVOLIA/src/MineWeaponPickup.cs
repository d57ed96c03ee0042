/*
 * Offensive weapon pickup that spawns its projectile at the racer's mine layer muzzle rather than
 * the default spawn point, and gives it mine projectile behaviour.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

/// <summary>
/// Fires a single Mine projectile.
/// </summary>
public class MineWeaponPickup : AbstractWeaponPickup
{
    public MineWeaponPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    protected override Transform GetSpawnTransform()
    {
        // Reads the racer stored by the use step, so this is only meaningful while the pickup is
        // being used.
        return racer.MineLayerMuzzle;
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return Projectile_Mine.AddProjectileType;
    }
}
