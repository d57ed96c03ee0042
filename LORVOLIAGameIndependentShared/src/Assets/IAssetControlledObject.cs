namespace LORVOLIA.GameIndependent.Shared.Assets {
	// Marks an object whose scene object is controlled by an asset pool
	//
	public interface IAssetControlledObject {
	}
}
