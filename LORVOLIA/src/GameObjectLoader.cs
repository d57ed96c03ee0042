/*
 * Loads a GameObject by asset id through AssetManager and tells listeners when it arrives. Load()
 * requests the asset once, and the asset manager answers through changeAsset. That callback
 * replaces any object already held, places it at the stored position and rotation when a placement
 * was given, marks it loaded and raises GameObjectLoaded. LoadedObject stays null until a
 * GameObject has been delivered. A null or non-GameObject answer is only logged, and state stays
 * unchanged.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;
using QRCModuleInterface;

public class GameObjectLoader : IAssetObserver, IGameObjectLoader
{
    public NetworkViewID networkViewID;

    /// <summary>
    /// Without a placement, setTransform is false, so the delivered object keeps the transform it
    /// arrives with.
    /// </summary>
    public GameObjectLoader(int assetId)
    {
        setTransform = false;
        pos = Vector3.zero;
        rot = Quaternion.identity;
        assetID = assetId;
    }

    /// <summary>
    /// The position and rotation are stored here and applied only later, in changeAsset.
    /// </summary>
    public GameObjectLoader(int assetId, Vector3 position, Quaternion rotation)
    {
        setTransform = true;
        pos = position;
        rot = rotation;
        assetID = assetId;
    }

    public event EventHandler GameObjectLoaded;

    void IAssetObserver.changeAsset(int key, UnityEngine.Object go)
    {
        // Only an object whose runtime type is exactly GameObject is accepted. Anything else is
        // logged with the requested asset id and the returned key.
        if (go != null && go.GetType() == typeof (GameObject))
        {
            //Destroy existing gameobject
            if (obj != null)
            {
                // A second delivery destroys the first instance, so this loader holds one object
                // at a time.
                UnityEngine.Object.Destroy(obj);
            }

            obj = (GameObject) go;

            if (setTransform)
            {
                // Child particle systems are deactivated while the transform moves and then
                // reactivated. The second loop activates every one of them, including any that
                // were inactive before.
                ParticleSystem[] particleSystems = obj.GetComponentsInChildren<ParticleSystem>();

                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    particleSystem.gameObject.active = false;
                }

                obj.transform.position = pos;
                obj.transform.rotation = rot;

                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    particleSystem.gameObject.active = true;
                }
            }

            loaded = true;
            // The object is marked loaded even when nobody listens; only a warning is logged.
            if (GameObjectLoaded != null)
            {
                GameObjectLoaded(this, EventArgs.Empty);
            }
            else
            {
                DebugLog.Warn("(load: " + assetID + ") There is no listener attached to the GameObjectLoader");
            }
        }
        else if (go != null)
        {
            DebugLog.Error("(load: " + assetID + ", returned key: " + key +
                                       ") Asset manager returned no gameobject (type is " + go.GetType() + ")");
        }
        else
        {
            DebugLog.Error("(load: " + assetID + ", returned key: " + key +
                                       ") Asset manager returned a null object");
        }
    }

    private GameObject obj;
    private bool loaded;
    private bool isLoading;

    private int assetID;

    public GameObject LoadedObject
    {
        get
        {
            if (loaded)
            {
                return obj;
            }
            return null;
        }
    }

    public bool IsLoaded
    {
        get { return loaded; }
    }

    public int AssetID
    {
        get { return assetID; }
    }
    
    private bool setTransform;
    private Vector3 pos;
    private Quaternion rot;

    /// <summary>
    /// isLoading is set here and cleared nowhere in this class, so each instance requests its asset
    /// at most once and later calls do nothing.
    /// </summary>
    public void Load()
    {
        if (!isLoading)
        {
            isLoading = true;
            AssetManager.Instance.GetGameObject(assetID, this);
        }
    }
}
