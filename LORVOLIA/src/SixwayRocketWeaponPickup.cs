/*
 * Fires six rockets in a ring around the user. Use replaces the base firing: it records the use
 * time and the caller's racer, weapon and callback itself. Each rocket is spawned from the pool 10
 * units from the muzzle, turned in 60-degree steps about the racer's up axis, and all six are
 * passed to FinishedUsage.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Assets;
using QRCModuleInterface.Racer;

public class SixwayRocketWeaponPickup : RocketWeaponPickup
{
    public SixwayRocketWeaponPickup(int id, int tier) : base(id, tier)
    {
    }

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, QRCModuleInterface.UsageComplete callback)
    {
        lastPickupUse = UnityNetworkTimer.MyTime;
        racer = owner;
        this.weapon = weapon;
        this.callback = callback;
        AbstractProjectile[] projectiles = new AbstractProjectile[6];
        for (int i = 0; i < 6; i++)
        {
            Transform spawnTransform = GetSpawnTransform();

            // Compute the angle and the resulting target position
            Quaternion spinRot = Quaternion.AngleAxis(i * 60, racer.UnityObject.transform.up);
            // Example: i = 3 turns the muzzle's forward direction by 180 degrees, so that rocket
            // spawns 10 units behind the muzzle.
            Vector3 targetPos = spinRot * spawnTransform.forward * 10f + spawnTransform.position;

            // Spawn and launch the projectiles
            var assetController = AssetPoolManager.AssetPoolFarm.SpawnObject(Properties.templateID, targetPos);
            // Each rocket faces away from the racer's centre, along the line through its spawn
            // point.
            assetController.GameObject.transform.forward = targetPos - racer.UnityObject.transform.position;
            AbstractProjectile p = AddProjectile(assetController.GameObject);
            p.Init(Properties, weapon, owner);
            p.ownerController = assetController;
            // Collect the projectiles so we can notify the server about the creation
            projectiles[i] = p;
        }

        FinishedUsage(true, projectiles);
    }
}
