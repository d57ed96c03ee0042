using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets {
	// Interface for a pool of asset controlled objects of one template id
	//
	public interface IAssetPool {
		int TemplateID { get; }
		
		int Capacity { get; }
		
		// Holder object that despawned objects are parented to
		//
		Transform PoolParent { get; }
		
		// Adds space for more objects (ignored by capped pools)
		//
		void ExtendCapacity(int amount);
		
		IAssetControlledObject SpawnObject(Vector3 position);
		
		IAssetControlledObject SpawnObject(Vector3 position, Transform parent);
		
		IAssetControlledObject[] SpawnObjects(int amount);
		
		IAssetControlledObject[] SpawnObjects(int amount, Transform parent);
		
		void DespawnObject(IAssetControlledObject releasedObject);
		
		// True once every available object has received its asset
		//
		bool HasFinishedLoading();
		
		// Destroys all pooled objects
		//
		void Dispose();
	}
}
