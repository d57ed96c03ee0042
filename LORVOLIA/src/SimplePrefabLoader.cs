/*
 * Wraps an inspector-assigned prefab behind IGameObjectLoader. Load instantiates it at once at the
 * stored pose and raises GameObjectLoaded before it returns, so handlers must be attached before
 * Load is called.
 */
using UnityEngine;
using System;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class SimplePrefabLoader : IGameObjectLoader
{
    public NetworkViewID networkViewID;
    public Match match;
    
    private GameObject obj;
    private GameObject prefab;
    private bool loaded;
    private bool isLoading;

    private Vector3 pos;
    private Quaternion rot;

    public SimplePrefabLoader(GameObject prefab)
    {
        pos = Vector3.zero;
        rot = Quaternion.identity;
        this.prefab = prefab; //loaded in inspector
    }

    public SimplePrefabLoader(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        pos = position;
        rot = rotation;
        this.prefab = prefab; //loaded in inspector
    }

    public event EventHandler GameObjectLoaded;

    /// <summary>
    /// Null until Load has instantiated the prefab.
    /// </summary>
    public GameObject LoadedObject
    {
        get
        {
            if(loaded)
            {
                return this.obj;
            }
            return null;
        }
    }

    /// <summary>
    /// Returns true once the prefab has been loaded, else false.
    /// </summary>
    public bool IsLoaded
    {
        get 
        {
            return this.loaded;
        }
    }

    /// <summary>
    /// Only drops this loader's references; the instantiated object stays in the scene.
    /// </summary>
    ~SimplePrefabLoader()
    {
        this.obj = null;
        this.prefab = null;
    }

    /// <summary>
    /// Starts loading the prefab.
    /// </summary>
    public void Load()
    {
        // Single-shot: isLoading is never cleared, so later calls neither instantiate nor raise
        // the event again.
        if (!this.isLoading)
        {
            this.isLoading = true;
            
            this.obj = UnityEngine.Object.Instantiate(prefab, pos, rot) as GameObject;

            loaded = true;
            if(GameObjectLoaded != null)
            {
                GameObjectLoaded(this, EventArgs.Empty);
            }
        }
    }
}
