/// <summary>
/// Told by AssetManager when an asset requested with PreloadGameObject is ready or has failed.
/// </summary>
public interface IPreloadObserver
{
	void PreloadedAsset(int key, bool success);
}
