/*
 * Offensive weapon pickup that fires Projectile_Bullet projectiles; the multi-rocket pickups
 * derive from it.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

public class RocketWeaponPickup : AbstractWeaponPickup
{ 
    public RocketWeaponPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return Projectile_Bullet.AddProjectileType;
    }
}
