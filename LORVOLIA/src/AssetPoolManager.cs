using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;
using Math = System.Math;

/// <summary>
/// Static registry of shared pools keyed by asset ID; every setup method here adds to this same
/// farm.
/// </summary>
public static class AssetPoolManager
{
    /// <summary>
    /// The farm.
    /// </summary>
    private static readonly
        IAssetPoolFarm<AssetControlledGameObject> farm = new AssetPoolFarm<AssetControlledGameObject>();

    /// <summary>
    /// Gets the asset pool farm.
    /// </summary>
    /// <value>The asset pool farm.</value>
    public static IAssetPoolFarm<AssetControlledGameObject> AssetPoolFarm
    {
        get
        {
            return farm;
        }
    }

    /// <summary>
    /// Setups the racer projectile pool.
    /// </summary>
    /// <param name="racer">The racer.</param>
    public static void SetupRacerProjectilePool(IRacerBase racer)
    {
        // The cast assumes the main weapon ID maps to primary weapon data.
        PrimaryWeapons_DataMap weaponData =
            (PrimaryWeapons_DataMap)DataMapping.Instance.GetAssetDataMappingForID(racer.ShipInfo.MainWeaponID);

        int calculatedPoolSize = WeaponCreator.CalculatePoolSize(
            WeaponCreator.Cadence2Delay(weaponData.GetSchussfrequenz()),
            weaponData.GetLifeTime(), 100, weaponData.GetProjectileNumber());
        // Scales by the number of mounted external weapons, so an empty array gives a size of
        // zero.
        calculatedPoolSize *= racer.ExternalWeapons.Length;		// Add a bit more projectiles for weapons which are mounted
        WeaponCreatorImpl WCInstance = (WeaponCreatorImpl) WeaponCreator.GetInstance();
        SetupProjectilePool(calculatedPoolSize, weaponData);
    }

    /// <summary>
    /// Setups the pickup pools.
    /// </summary>
    /// <param name="padConfig">The config.</param>
    /// <param name="tier">The tier.</param>
    public static void SetupPickupPools(IDictionary<int, IPickupConfiguration> padConfig, int tier)
    {
        //create projectile pools with right size
        Dictionary<int, int> poolSizes = new Dictionary<int, int>();
        int maxPickupsInGame = 20;
        var setups = PadConfiguration.GetCurrentIndices(padConfig);
        // Only indices that have an entry in the pad configuration contribute to pool sizes.
        for (int idx = 0; idx < setups.Length; idx++)
        {
            IPickupConfiguration conf;
            if (padConfig.TryGetValue(idx, out conf))
            {
                PickupState state = (PickupState) conf;
                for (int itemIdx = 0; itemIdx < state.items.Length; itemIdx++)
                {
                    var datamap = DataMapping.Instance.GetAssetDataMappingForID(state.items[itemIdx]) as Pickups_DataMap;
                    if (datamap != null)
                    {
                        int roundsToProvidePickup = WeaponCreator.CalculatePoolSize(
                            WeaponCreator.Cadence2Delay(
                                AbstractPickup.GetPickupShotFrequencyForTier(datamap, tier)),
                            AbstractPickup.GetPickupLifeTimeForTier(datamap, tier), state.charges[itemIdx], 1);
                        // Triples the computed need as headroom, so a need of 8 rounds gives 24.
                        roundsToProvidePickup *= 3;		// Should be three times as many as needed.

                        int projectileId = datamap.GetMunitionstyp();
                        // Pickups firing the same munition share one pool, sized for the most
                        // demanding of them rather than for their sum.
                        if (!poolSizes.ContainsKey(projectileId) || poolSizes[projectileId] < roundsToProvidePickup)
                        {
                            poolSizes[projectileId] = roundsToProvidePickup;
                        }
                    }
                }
            }
        }

        // The set keeps each muzzle flash ID once, so pickups sharing a flash get a single pool.
        Set<int> muzzleFlashes = new Set<int>();
        foreach (int projectileId in poolSizes.Keys)
        {
            //only nonzero entries need a pool
            var pData = DataMapping.Instance.GetAssetDataMappingForID(projectileId) as Projectile_DataMap;
            // Projectile types without a positive template ID get no pool, and their muzzle flash
            // is skipped too.
            if (pData != null && pData.GetTemplateID() > 0)
            {
                SetupProjectilePool(poolSizes[projectileId], pData.GetTemplateID(), pData.GetImpactID());
                if (pData.GetMuzzleFlash() > 0)
                {
                    muzzleFlashes.Add(pData.GetMuzzleFlash());
                }
            }
        }
        foreach (int i in muzzleFlashes)
        {
            // Every muzzle flash pool has the fixed capacity of 20.
            farm.AddPool(new AssetPool<AssetControlledGameObject>(i, maxPickupsInGame));
        }
    }

    /// <summary>
    /// Creates the pickup pool.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <param name="capacity">The capacity.</param>
    public static void CreatePickupPool(int id, int capacity)
    {
        var datamap = (Pickups_DataMap) DataMapping.Instance.GetAssetDataMappingForID(id);
        CreatePickupPool(datamap, capacity);
    }

    /// <summary>
    /// Creates the pickup pool.
    /// </summary>
    /// <param name="datamap">The datamap.</param>
    /// <param name="capacity">The capacity.</param>
    public static void CreatePickupPool(Pickups_DataMap datamap, int capacity)
    {
        Debug.Log("creating pickup pool " + datamap.GetObjectName());
        var pData = datamap;

        var projectileData =
            (Projectile_DataMap) DataMapping.Instance.GetAssetDataMappingForID(pData.GetMunitionstyp());
        if (projectileData != null)
        {
            SetupProjectilePool(capacity, projectileData);
        }
    }

    /// <summary>
    /// Setups the projectile pool.
    /// </summary>
    /// <param name="poolSize">Size of the pool.</param>
    /// <param name="weaponData">The weapon data.</param>
    private static void SetupProjectilePool(int poolSize, PrimaryWeapons_DataMap weaponData)
    {
        var projectileData =
            (Projectile_DataMap) DataMapping.Instance.GetAssetDataMappingForID(weaponData.GetMunitionstyp());
        SetupProjectilePool(poolSize, projectileData);
    }

    /// <summary>
    /// Setups the projectile pool.
    /// </summary>
    /// <param name="poolSize">Size of the pool.</param>
    /// <param name="pData">The projectile data.</param>
    private static void SetupProjectilePool(int poolSize, Projectile_DataMap pData)
    {
        SetupProjectilePool(poolSize, pData.GetTemplateID(), pData.GetImpactID());
    }

    /// <summary>
    /// Setups the projectile pool.
    /// </summary>
    /// <param name="poolSize">Size of the pool.</param>
    /// <param name="projectileID">The projectile ID.</param>
    /// <param name="impactID">The impact ID.</param>
    private static void SetupProjectilePool(int poolSize, int projectileID, int impactID)
    {
        // Impact pools are only made for a positive impact ID.
        if (impactID > 0)
        {
            int bonusSizeImpact = 0;
            // An existing pool is replaced by a larger one that adds the old capacity, so repeated
            // setups accumulate: an old size of 30 plus a new need of 12 gives 42.
            if (AssetPoolFarm.GetPool(impactID) != null)
            {
                bonusSizeImpact = AssetPoolFarm.GetPool(impactID).Capacity;
                AssetPoolFarm.DeletePool(impactID);
            }

            AssetPoolFarm.CreatePool(impactID, poolSize + bonusSizeImpact, true);
        }

        int bonusSize = 0;
        // The projectile pool grows by replacement in the same way as the impact pool.
        if (AssetPoolFarm.GetPool(projectileID) != null)
        {
            bonusSize = AssetPoolFarm.GetPool(projectileID).Capacity;
            AssetPoolFarm.DeletePool(projectileID);
        }

        var projectilePool = new ProjectilePool(projectileID,
            poolSize + bonusSize, true);
        AssetPoolFarm.AddPool(projectilePool);
    }
}
