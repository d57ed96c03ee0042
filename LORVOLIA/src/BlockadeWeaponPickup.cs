/*
 * Offensive weapon pickup that spawns a blockade projectile from the racer's mine-layer muzzle
 * instead of the secondary weapon muzzle.
 */
using System;
using UnityEngine;

public class BlockadeWeaponPickup : AbstractWeaponPickup
{
    public BlockadeWeaponPickup(Int32 weaponID, int tier)
        : base(weaponID, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    protected override Transform GetSpawnTransform()
    {
        return racer.MineLayerMuzzle;
    }
    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler() {
        return new AbstractProjectile.AddProjectileTypeHandler(Projectile_Blockade.AddProjectileType);
    }
}
