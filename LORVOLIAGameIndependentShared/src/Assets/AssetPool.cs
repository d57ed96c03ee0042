/*
 * Pre-creates objects for one template id under an inactive parent, hands them out on spawn and
 * takes them back on despawn. Each object sits either in a stack of available objects or in a list
 * of spawned ones, and the pool fills the two together up to its capacity. When a request needs
 * more objects than are available, an uncapped pool grows by the requested amount, while a capped
 * pool returns null. The interface overloads forward to the typed methods, and subclasses can
 * change object creation and react to growth through virtual hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets
{
    /// <summary>
    /// Generic pool for AssetControlledGameObjects.
    /// Maintains capacity and can be extended with more space.
    /// </summary>
    public class AssetPool<T> : IGenericAssetPool<T>, IAssetPool, IEnumerable<T>, IEnumerable where T : AssetControlledGameObject
    {
        public const int DEFAULT_CAPACITY = 10;
        
        public int TemplateID { get { return templateID; } }
        public Transform PoolParent { get { return poolParent; } }
        public int Capacity { get { return capacity; } }
        public bool IsCapped { get { return isCapped; } }

        protected int templateID;        
        /// <summary>
        /// Total number of objects the pool fills the available stack and spawned list up to,
        /// counting both.
        /// </summary>
        protected int capacity;
        protected bool isCapped;
        protected Stack<T> availableAssets;
        protected List<T> spawnedAssets;
        protected Transform poolParent;

        public AssetPool(int templateID) : this(templateID, DEFAULT_CAPACITY, false)
        {
        }

        public AssetPool(int templateID, int capacity) : this(templateID, capacity, false)
        {
        }

        public AssetPool(int templateID, int capacity, bool isCapped)
        {
            this.templateID = templateID;
            this.capacity = capacity;
            this.isCapped = isCapped;

            availableAssets = new Stack<T>(capacity);
            spawnedAssets = new List<T>(capacity);

            // The parent is named after the type and template id and is made inactive before
            // FillPool runs.
            poolParent = new GameObject(typeof(T).ToString() + templateID.ToString()).transform;
            poolParent.gameObject.SetActive(false);

            FillPool();
        }

        public void ExtendCapacity(int amount)
        {
            if (isCapped == false)
            {
                // Grows by the full amount given. FillPool then creates only the gap between the
                // new capacity and the objects already held.
                capacity += amount;
                FillPool();
                OnCapacityExtended();
            }
            else
            {
                DebugLog.DebugLog.Info("Tried to add capacity to capped AssetPool " + templateID);
            }
        }

        IAssetControlledObject IAssetPool.SpawnObject(Vector3 position)
        {
            return SpawnObject(position);
        }

        IAssetControlledObject IAssetPool.SpawnObject(Vector3 position, Transform parent)
        {
            return SpawnObject(position, parent);
        }

        public T SpawnObject(Vector3 position)
        {
            return SpawnObject(position, null);
        }

        public virtual T SpawnObject(Vector3 position, Transform parent)
        {
            T asset = SafeGetObject();

            SpawnObject(position, parent, asset);

            return asset;
        }

        IAssetControlledObject[] IAssetPool.SpawnObjects(int amount)
        {
            return SpawnObjects(amount, null);
        }

        IAssetControlledObject[] IAssetPool.SpawnObjects(int amount, Transform parent)
        {
            return SpawnObjects(amount, parent);
        }

        public virtual T[] SpawnObjects(int amount)
        {
            return SpawnObjects(amount, null);
        }

        public virtual T[] SpawnObjects(int amount, Transform parent)
        {
            T[] assets = SafeGetObjects(amount);
            if (assets == null) return null;

            foreach (T asset in assets)
            {
                SpawnObject(Vector3.zero, parent, asset);
            }

            return assets;
        }

        public void DespawnObject(IAssetControlledObject releasedObject)
        {
            // The cast throws if the object is not a T, so objects from another pool type cannot
            // be despawned here.
            DespawnObject((T)releasedObject);
        }

        public virtual void DespawnObject(T releasedObject)
        {
            // Only despawn once.
            if (spawnedAssets.Contains(releasedObject))
            {
                // Reset runs before the object is returned to the stack, so the next spawn gets it
                // in its reset state.
                releasedObject.Reset();
                spawnedAssets.Remove(releasedObject);
                availableAssets.Push(releasedObject);
            }
            else
            {
                DebugLog.DebugLog.Error("Cannot despawn object that I didn't spawn.");
            }
        }

        public virtual void Dispose()
        {          
            // Iterates over a copy, so Despawn calls that change spawnedAssets do not break the
            // loop.
            foreach (T asset in spawnedAssets.ToArray())
            {
                asset.Despawn();
            }
            spawnedAssets.Clear();

            foreach (T asset in availableAssets)
            {
                asset.Dispose();
            }
            availableAssets.Clear();

            UnityEngine.Object.Destroy(poolParent.gameObject);
        }

        public bool HasFinishedLoading()
        {
            // Walks only the available stack through GetEnumerator, so objects that are currently
            // spawned are not checked.
            foreach (T createdObject in this)
            {
                if (createdObject.GameObject == null)
                    return false;
            }
            return true;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates only available objects, in stack order, with the most recently pushed
            // first.
            return ((IEnumerable<T>)availableAssets).GetEnumerator();
        }

        /// <summary>
        /// Fills the pool to capacity.
        /// </summary>
        protected void FillPool()
        {
            // Starts from the number of objects already held. For example, with capacity 12, 7
            // available and 3 spawned, it creates 2.
            for (int i = availableAssets.Count + spawnedAssets.Count; i < capacity; i++)
            {
                availableAssets.Push(CreateObject());
            }
        }

        /// <summary>
        /// Handles capacity overflow.
        /// Any subsequent object request after capacity reached is supplied
        /// by either extending capacity or returning null.
        /// </summary>
        protected virtual T SafeGetObject()
        {
            // Returns null when a capped pool has nothing left.
            T[] nextObjects = SafeGetObjects(1);
            if (nextObjects != null)
            {
                return nextObjects[0];
            }

            return null;
        }

        protected virtual T[] SafeGetObjects(int amount)
        {
            // if we need to create another asset.
            if (availableAssets.Count < amount)
            {
                if (isCapped == false)
                {
                    // Extends by the whole request, not the shortfall. For example, with 2
                    // available and a request for 5, capacity grows by 5 and 5 more are created,
                    // leaving 7 to pop from.
                    ExtendCapacity(amount);
                }
                else
                {
                    // All-or-nothing: a capped pool that cannot supply the full amount pops
                    // nothing and returns null.
                    return null;
                }
            }

            T[] result = new T[amount];
            for (int i = 0; i < amount; i++)
            {
                result[i] = availableAssets.Pop();
            }

            return result;
        }

        protected virtual T CreateObject()
        {
            // Passes the pool itself to each new object along with the template id.
            return (T)new AssetControlledGameObject(templateID, this);
        }

        protected virtual void OnCapacityExtended()
        {
            // nothing by default
        }

        private void SpawnObject(Vector3 position, Transform parent, T nextObject)
        {
            // Null only happens when a capped pool ran out. It is then left out of spawnedAssets.
            if (nextObject != null)
            {
                nextObject.Spawn(position, parent);
                spawnedAssets.Add(nextObject);
            }
        }
    }
}
