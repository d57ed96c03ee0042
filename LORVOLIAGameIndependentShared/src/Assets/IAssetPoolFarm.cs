using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets {
	// Interface for a set of asset pools, one per template id
	//
	public interface IAssetPoolFarm<T> where T : AssetControlledGameObject {
		void AddPool(IGenericAssetPool<T> pool);
		
		void CreatePool(int templateID, int capacity, bool capped);
		
		void DeletePool(int templateId);
		
		IGenericAssetPool<T> GetPool(int templateId);
		
		void Clear();
		
		T SpawnObject(int templateID, Vector3 position);
		
		T[] SpawnObjects(int templateId, int amount);
	}
}
