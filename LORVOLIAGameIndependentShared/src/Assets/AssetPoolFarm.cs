using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets
{
    /// <summary>
    /// AssetPoolFarm manages a reusable pool of GamObjects which can be spawned.
    /// </summary>
    public class AssetPoolFarm<T> : IAssetPoolFarm<T>
        where T : AssetControlledGameObject
    {
        /// <summary>
        /// One pool per template id; the farm owns the pools it stores and disposes them when
        /// replaced or deleted.
        /// </summary>
        protected Dictionary<int, IGenericAssetPool<T>> assetPools;

        public AssetPoolFarm()
        {
            assetPools = new Dictionary<int, IGenericAssetPool<T>>();
        }

        /// <summary>
        /// Adds a preexisting pool to this AssetPoolFarm.
        /// If there already is a pool for the pools TemplateID, it is extended to cover both pools.
        /// The preexisting pool might be disposed, so do not use it afterwards.
        /// </summary>
        public void AddPool(IGenericAssetPool<T> pool)
        {
            // Merging: the new pool takes over the old one's capacity, e.g. 5 plus an existing 10
            // gives 15, then the old pool is disposed and replaced.
            if (assetPools.ContainsKey(pool.TemplateID))
            {
                pool.ExtendCapacity(assetPools[pool.TemplateID].Capacity);
                assetPools[pool.TemplateID].Dispose();
            }
            assetPools[pool.TemplateID] = pool;
        }

        /// <summary>
        /// Tries to create a new AssetPool with default capacity (10) for the asset with given asset id.
        /// If there already is a pool for this asset, nothing is done.
        /// </summary>
        public void CreatePool(int templateID)
        {
            // Default capacity is 10.
            CreatePool(templateID, 10);
        }

        /// <summary>
        /// Tries to create a new AssetPool for the asset with given asset id and a given initial capacity.
        /// If there already is a pool, its capacity is extended to the given capacity, which results in immediate
        /// instantiation/capacity if not capped.
        /// </summary>
        public void CreatePool(int templateID, int capacity)
        {
            CreatePool(templateID, capacity, false);
        }

        /// <summary>
        /// Creates a new AssetPool for the asset with given asset id and a given initial capacity and if a pool
        /// already exists, it is extended. If pool capping is true, its capacity is extended to the given capacity,
        /// which results in immediate instantiation/capacity if not capped. When capping is true, the pool will never
        /// instantiate more than its initial capacity, but will ignore spawning requests, when all objects from the pool
        /// are spawned.
        /// </summary>
        public virtual void CreatePool(int templateID, int capacity, bool capped)
        {
            // Capped is used only when a pool is created; extending an existing pool ignores it.
            if (!assetPools.ContainsKey(templateID))
            {
                assetPools[templateID] = new AssetPool<T>(templateID, capacity, capped);
            }
            else
            {
                assetPools[templateID].ExtendCapacity(capacity);
            }
        }

        /// <summary>
        /// Deletes the pool associated with the given asset id and destroys all pooled objects.
        /// </summary>
        public virtual void DeletePool(int templateId)
        {
            // Removed from the map before disposing, so the id is gone even if disposal runs into
            // pooled objects.
            if (assetPools.ContainsKey(templateId))
            {
                IAssetPool pool = assetPools[templateId];
                assetPools.Remove(templateId);
                pool.Dispose();
            }
        }

        /// <summary>
        /// Retrieves the pool with the given template id 
        /// </summary>
        public IGenericAssetPool<T> GetPool(int templateId)
        {
            if (assetPools.ContainsKey(templateId))
            {
                return assetPools[templateId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes all AssetPools and all AssetPool data
        /// </summary>
        public void Clear()
        {
            // Pools are only dropped, not disposed, so their objects stay in the scene.
            assetPools.Clear();
        }

        /// <summary>
        /// Trys to spawn a reusable object of a given tmeplateId and attaches it to a given position
        /// </summary>
        public T SpawnObject(int templateID, Vector3 position)
        {
            return SpawnObject(templateID, position, null);
        }

        /// <summary>
        /// Trys to spawn a reusable object of a given tmeplateId and attaches it to a given position and attaches it to a transform object
        /// </summary>
        public virtual T SpawnObject(int templateID, Vector3 position, Transform parent)
        {
            // An unknown template id logs a warning and returns null, so callers must check the
            // result.
            if (assetPools.ContainsKey(templateID))
            {
                return assetPools[templateID].SpawnObject(position, parent);
            }
            else
            {
                DebugLog.DebugLog.Warn("AssetPool for " + templateID + " was not setup.");
                return null;
            }
        }

        /// <summary>
        /// Trys to spawn a given amount of AssetControlledGameObjects. Loops SpawnObject
        /// </summary>
        public virtual T[] SpawnObjects(int templateId, int amount)
        {
            return SpawnObjects(templateId, amount, null);
        }

        /// <summary>
        /// Trys to spawn a given amount of AssetControlledGameObjects. Loops SpawnObject
        /// </summary>
        public virtual T[] SpawnObjects(int templateId, int amount, Transform parent)
        {
            // Unlike SpawnObject, a missing pool returns null without any warning.
            if (assetPools.ContainsKey(templateId))
            {
                return assetPools[templateId].SpawnObjects(amount, parent);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Frees an object spawned from an asset pool
        /// </summary>
        public void DespawnObject(T @object)
        {
            // Goes through the object itself, which returns it to the pool it was created with,
            // not looked up by template id here.
            @object.Despawn();
        }
    }
}
