/*
 * Lays three mines side by side instead of one. Use records the use time, racer, weapon and
 * callback itself rather than calling the base. It spawns each mine from the pool and hands all
 * three to FinishedUsage.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Assets;
using QRCModuleInterface.Racer;

public class TripleMineWeaponPickup : MineWeaponPickup
{
    public TripleMineWeaponPickup(int id, int tier) : base(id, tier)
    {
    }

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, QRCModuleInterface.UsageComplete callback)
    {
        lastPickupUse = UnityNetworkTimer.MyTime;
        racer = owner;
        this.weapon = weapon;
        this.callback = callback;
        AbstractProjectile[] projectiles = new AbstractProjectile[3];
        // i runs -1, 0, 1, placing mines 5 units to the left of, at, and 5 units to the right of
        // the spawn point, stored at indexes 0 to 2.
        for (int i = -1; i < 2; i++)
        {
            Vector3 pos = GetSpawnTransform().position;
            pos += GetSpawnTransform().right * 5 * i;
            var assetController = AssetPoolManager.AssetPoolFarm.SpawnObject(Properties.templateID, pos);
            AbstractProjectile p = AddProjectile(assetController.GameObject);
            p.Init(Properties, weapon, owner);
            p.ownerController = assetController;
            // All three mines copy the spawn transform's rotation.
            p.UnityObject.transform.rotation = GetSpawnTransform().rotation;
            // Collect the projectiles so we can notify the server about the creation
            projectiles[i + 1] = p;
        }

        FinishedUsage(true, projectiles);
    }
}
