/*
 * Fires three rockets side by side. Use does its own setup instead of calling the base, recording
 * the use time, racer, weapon and callback. It then spawns each rocket from the pool and passes
 * all three to FinishedUsage.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Assets;
using QRCModuleInterface.Racer;

public class TripleRocketWeaponPickup : RocketWeaponPickup
{
    public TripleRocketWeaponPickup(int id, int tier) : base(id, tier)
    {
    }

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, QRCModuleInterface.UsageComplete callback)
    {
        lastPickupUse = UnityNetworkTimer.MyTime;
        racer = owner;
        this.weapon = weapon;
        this.callback = callback;
        AbstractProjectile[] projectiles = new AbstractProjectile[3];
        // i = -1, 0, 1 offsets the rockets 5 units along the spawn transform's right axis, so i =
        // -1 places one 5 units to the left. i + 1 maps them to array slots 0 to 2.
        for (int i = -1; i < 2; i++)
        {
            Vector3 pos = GetSpawnTransform().position;
            pos += GetSpawnTransform().right * 5 * i;
            var assetController = AssetPoolManager.AssetPoolFarm.SpawnObject(Properties.templateID, pos);
            AbstractProjectile p = AddProjectile(assetController.GameObject);
            p.Init(Properties, weapon, owner);
            p.ownerController = assetController;
            // Rotation comes from the spawn transform, so all three rockets point the same way.
            p.UnityObject.transform.rotation = GetSpawnTransform().rotation;
            // Collect the projectiles so we can notify the server about the creation
            projectiles[i + 1] = p;
        }

        FinishedUsage(true, projectiles);
    }

}
