/*
 * On clients, requests a fixed asset and, when it arrives, attaches a RoommakerEffect to it and
 * mounts it under this object; servers skip the request.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;
 
public class RoommakerEffectHolder : MonoBehaviour, IAssetObserver
{
	// Use this for initialization
	void Start()
	{
		if (Network.isServer) { return; }
		AssetManager.Instance.GetGameObject(160010, this);
	}
 
	public void Destroy()
	{
		Destroy(gameObject);
	}
 
	public void changeAsset(int id, Object obj)
	{
		if (obj == null)
		{
			return;
		}
 
		GameObject hookGeometry = obj as GameObject;
 
		hookGeometry.AddComponent<RoommakerEffect>();
 
		// The holder takes the asset's rotation before the asset is reset to identity under it.
		transform.localRotation = hookGeometry.transform.localRotation;
		hookGeometry.transform.parent = transform;
		hookGeometry.transform.localRotation = Quaternion.identity;
		hookGeometry.transform.localPosition = Vector3.zero;
 
	}
}
