/*
 * Adapts a delegate to IAssetObserver: changeAsset hands the key and object to the stored
 * callback, then drops it, so the callback serves one change.
 */
using System;

public class AnonymousAssetObserver : IAssetObserver
{
	public delegate void OnAssetChange(int key, UnityEngine.Object obj);

	private AnonymousAssetObserver.OnAssetChange callback;

	public AnonymousAssetObserver(AnonymousAssetObserver.OnAssetChange callback)
	{
		this.callback = callback;
	}

	public void changeAsset(int key, UnityEngine.Object go)
	{
		this.callback(key, go);
		this.callback = null;
	}
}
