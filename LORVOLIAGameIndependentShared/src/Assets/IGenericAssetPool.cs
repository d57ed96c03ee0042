using System.Collections.Generic;
using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets {
	// Interface for generic pooled object container
	//
	public interface IGenericAssetPool<T> : IAssetPool, IEnumerable<T> {
		// Spawns a pool object at a specified position
		//
		T SpawnObject(Vector3 position);
		
		// Spawns a pool object at a specified position and parents it to a transform
		//
		T SpawnObject(Vector3 position, Transform parent);
		
		// Releases the requested amount of pooled objects
		//
		T[] SpawnObjects(int amount);
		
		// Releases the requested amount of pooled objects and parents them to a transform
		//
		T[] SpawnObjects(int amount, Transform parent);
		
		// Despawns and inactivates an asset
		//
		void DespawnObject(T releasedObject);
	}
}
