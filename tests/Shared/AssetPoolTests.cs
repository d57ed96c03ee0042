/*
 * Checks a capped AssetPoolFarm pool. Objects come from an asset manager that hands them over
 * within the request, a pool capped at two refuses a third spawn, and a despawned object is parked
 * under the pool's parent and given out again.
 */
using LORVOLIA.GameIndependent.Shared.Assets;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class AssetPoolTests
    {
        // Hands every requested asset over at once (asset bundles are another job).
        class InstantAssetManager : AssetManager
        {
            public override void GetGameObject(int assetID, IAssetObserver observer)
            {
                // The object is created and reported to the observer inside the call, so nothing
                // waits on loading.
                observer.changeAsset(assetID, new GameObject("Asset" + assetID));
            }
        }

        [Fact]
        public void CappedPoolSpawnsDespawnsAndReuses()
        {
            TestData.NewDataDir();
            new GameObject("AssetManager").AddComponent<InstantAssetManager>();
            AssetPoolFarm<AssetControlledGameObject> farm = new AssetPoolFarm<AssetControlledGameObject>();
            // Creates a pool for asset ID 5 holding at most two objects.
            farm.CreatePool(5, 2, true);

            AssetControlledGameObject first = farm.SpawnObject(5, new Vector3(1f, 2f, 3f));
            farm.SpawnObject(5, Vector3.zero);
            // Both objects are out, so the capped pool returns null.
            Assert.Null(farm.SpawnObject(5, Vector3.zero));
            Assert.True(first.GameObject.active);
            Assert.Equal(new Vector3(1f, 2f, 3f), first.GameObject.transform.position);

            // Despawning deactivates the object and moves it under PoolParent, and the next spawn
            // returns that same instance.
            farm.DespawnObject(first);
            Assert.False(first.GameObject.active);
            Assert.Same(farm.GetPool(5).PoolParent, first.GameObject.transform.parent);
            Assert.Same(first, farm.SpawnObject(5, Vector3.zero));
        }
    }
}
