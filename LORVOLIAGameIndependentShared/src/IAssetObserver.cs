/// <summary>
/// Receives an instantiated copy (or a placeholder) of the asset requested for a template id from
/// AssetManager; it may be called more than once when a streamed asset replaces a placeholder.
/// </summary>
public interface IAssetObserver
{
	void changeAsset(int key, UnityEngine.Object asset);
}
