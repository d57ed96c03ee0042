using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Assets {
	// Interface for game objects with a ready-to-launch/prepared state
	//
	public interface ICacheData {
		// Restores the initial stored data
		//
		void RevertSettings(Transform transform);
	}
}
