/*
 * Keeps one persistent component that turns numeric asset IDs into Unity objects and hands each
 * requester its own instantiated copy. Requests pass through GetObjectByDict, which reads the
 * bundle, object and default names from DataMapping. GetObject then serves the object from the ID
 * caches or from an already loaded bundle. If the bundle isn't loaded, it hands out a standard or
 * default placeholder and queues the bundle for download. DownloadAsset finds the bundle file and
 * starts DownloadCoroutine, which registers the bundle and fills the caches through
 * onAssetBundleLoadDataMap or AddTexture, so observers waiting on placeholders get the real copy
 * and queued preloaders learn success or failure. All of this shares the dictionaries that Awake
 * creates, so Awake must run before any request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Utility;

/// <summary>
/// Only the first instance to run Awake becomes the shared Instance; any later one removes its own
/// component.
/// </summary>
[AddComponentMenu("LORVOLIA/GameIndependent/Asset Manager")]
public class AssetManager : MonoBehaviour
{
    public const long Invalid = 0;
    /// <summary>
    /// Returned by createDefaultAssetName when the name has no part after a '.'.
    /// </summary>
    public const string InvalidName = "INVALID";

    /// <summary>
    /// Read only on web player platforms, where CreateAssetPath builds an http path from this host.
    /// </summary>
    public string AssetBundleHostServer = "192.168.0.47";
    /// <summary>
    /// Prefix that createDefaultAssetName puts in front of the first '_'-separated token of a
    /// name's second part.
    /// </summary>
    public string DefaultSpecifier = "Default_";

    /// <summary>
    /// Names a Resources prefab, not a downloaded file; GetObject and ForceGetGameObjectFromBundle
    /// never start a download for a bundle with this name or the standard one.
    /// </summary>
    public string DefaultAssetsBundleName = "DefaultAssets";
    public string StandardAssetsBundleName = "StandardAssets";
    /// <summary>
    /// Loaded with Resources.LoadAll filtered to Texture; the result is searched by name in
    /// getDefaultTexture, not registered by ID.
    /// </summary>
    public string DefaultTexturesBundleName = "DefaultAssets_Tex";

    /// <summary>
    /// Appended by GetDataMapImgName; DownloadCoroutine tries that suffixed name when the plain
    /// object name isn't found in a texture bundle.
    /// </summary>
    public string TextureNameApendix = "_Tex";

    /// <summary>
    /// Searched last by DownloadAsset; a relative path is resolved under Application.dataPath by
    /// CreateAssetPath.
    /// </summary>
    public string PathToAssetBundles = "AssetBundles/";
    /// <summary>
    /// Searched only when running in the Windows editor, after AdditionalPathsToAssetBundles and
    /// before PathToAssetBundles.
    /// </summary>
    public string[] EditorPathsToAssetBundles = new string[] { "Shared/Assets/AssetBundles/" };
    /// <summary>
    /// Searched first by DownloadAsset, in array order; the first path whose file exists wins.
    /// </summary>
    public string[] AdditionalPathsToAssetBundles = new string[ ] { };

    public string WebProtocolPrefix = "http://";
    /// <summary>
    /// Added by appendAssetFilename only to names that contain no '.'.
    /// </summary>
    public string AssetBundleSufix = ".assetbundle";

    // default asset manager
    public static AssetManager Instance
    {
        get
        {
            // Stays null until the first AssetManager runs Awake.
            return instance;
        }
    }

    static AssetManager instance;

    /// <summary>
    /// Prefab loaded from Resources under DefaultAssetsBundleName; its root and direct children
    /// serve as placeholders until the real bundle arrives.
    /// </summary>
    public GameObject DefaultAssets
    {
        get
        {
            return defaultAssets;
        }
        set
        {
            defaultAssets = value;
        }
    }

    /// <summary>
    /// Prefab loaded from Resources under StandardAssetsBundleName; GetObject searches it before
    /// the default assets.
    /// </summary>
    public GameObject StandardAssets
    {
        get
        {
            return standardAssets;
        }
        set
        {
            standardAssets = value;
        }
    }

    public UnityEngine.Object[] DefaultTextureAssets
    {
        get
        {
            return defaultTextureAssets;
        }
        set
        {
            defaultTextureAssets = value;
        }
    }

    /// <summary>
    /// Returns the live dictionary itself, so changes made by callers alter the manager's own
    /// state; the same holds for the other collection properties below.
    /// </summary>
    public Dictionary<string, UnityEngine.Object> NameToGameObject
    {
        get
        {
            return nameToGameObject;
        }
    }

    public Dictionary<int, UnityEngine.Object> IdToGameObject
    {
        get
        {
            return idToGameObject;
        }
    }

    public Dictionary<int, UnityEngine.Object> IdToTexture
    {
        get
        {
            return idToTexture;
        }
    }

    /// <summary>
    /// Bundle name, then asset ID, then the observers that got a placeholder or nothing;
    /// AddGameObject and AddTexture empty an entry when the real asset is cached.
    /// </summary>
    public Dictionary<string, Dictionary<int, List<IAssetObserver>>> DefaultAssetUsers
    {
        get
        {
            return defaultAssetUsers;
        }
    }

    /// <summary>
    /// Bundle name, then asset ID, then the preloaders still waiting; cleared by
    /// onAssetBundleLoadDataMap on success and by InformFailedBundlePreloaders on failure.
    /// </summary>
    public Dictionary<string, Dictionary<int, List<IPreloadObserver>>> PreloaderUsers
    {
        get
        {
            return preloaderUsers;
        }
    }

    /// <summary>
    /// Bundle name mapped to the (object name, ID) pairs to hook up once that bundle finishes
    /// downloading.
    /// </summary>
    public Dictionary<string, List<KeyValuePair<string, int>>> AssetBundlesDownloading
    {
        get
        {
            return assetBundlesDownloading;
        }
    }

    /// <summary>
    /// Bundle names requested through the one-argument LoadAssetBundle; DownloadCoroutine removes a
    /// name only when that download times out.
    /// </summary>
    public List<string> BundlesDownloading
    {
        get
        {
            return bundlesDownloading;
        }
    }

    /// <summary>
    /// Downloaded bundles keyed by the file name without its extension, which is also the key
    /// GetObject looks up.
    /// </summary>
    public Dictionary<string, AssetBundle> LoadedAssetBundleDictionary
    {
        get
        {
            return loadedAssetBundleDictionary;
        }
    }

    GameObject defaultAssets;
    GameObject standardAssets;
    
    UnityEngine.Object[] defaultTextureAssets;

    // holds all the game objects that have been downloaded
    // Key is the name of the object
    // Value is the actual gameobject downloaded.
    Dictionary<string, UnityEngine.Object> nameToGameObject;

    // An Id-based lookup list
    Dictionary<int, UnityEngine.Object> idToGameObject;
    /// <summary>
    /// Filled by AddTexture and read by GetTexture; kept apart from idToGameObject so the same ID
    /// can appear in both.
    /// </summary>
    Dictionary<int, UnityEngine.Object> idToTexture;

    // key is the bundlename, int is the templateID
    // assetbundle name : List of observer for the various textures in that bundle
    Dictionary<string, Dictionary<int, List<IAssetObserver>>> defaultAssetUsers;
    /// <summary>
    /// Same shape as defaultAssetUsers but for preload requests; each entry is told true or false
    /// exactly when its bundle finishes, fails or times out.
    /// </summary>
    Dictionary<string, Dictionary<int, List<IPreloadObserver>>> preloaderUsers;
 
    // key is the assetbundle name
    // object is the template ID and its gameobject's name
    // used when an unloaded object is requested to know which object to display
    // from the loaded assetbundle.
    // The object and ID are here so the bundle only has to be downloaded once.
    Dictionary<string, List<KeyValuePair<string, int>>> assetBundlesDownloading;
    /// <summary>
    /// Keeps the one-argument LoadAssetBundle from starting a second download of the same name.
    /// </summary>
    List<string> bundlesDownloading;

    /// <summary>
    /// Written with Dictionary.Add in DownloadCoroutine, so a bundle name must not already be
    /// present when its download completes.
    /// </summary>
    Dictionary<string, AssetBundle> loadedAssetBundleDictionary;

    /// <summary>
    /// Holds only the most recent request; each DownloadAsset overwrites it, and every coroutine
    /// works on the stream it was given.
    /// </summary>
    WWW download;

    /// <summary>
    /// Strips everything from the first '.', so "Props.assetbundle" and "Props" both map to
    /// "Props", and downloads only the first time a name is seen. The name is not added to
    /// assetBundlesDownloading, so no queued objects are hooked up for a download started this way.
    /// </summary>
    public virtual void LoadAssetBundle(string assetBundleName)
    {
        string name = assetBundleName.Split(new char[] { '.' })[0];

        if (!bundlesDownloading.Contains(name))
        {
            bundlesDownloading.Add(name);
            DownloadAsset(name);
        }
    }

    /// <summary>
    /// The first request for a bundle creates its queue and starts the download; later requests
    /// while that entry exists only append. Example: ("Chair", 12) creates [("Chair",12)] and
    /// downloads; ("Table", 13) appends; a repeated ("Chair", 12) returns at once.
    /// DownloadCoroutine removes the entry when the download finishes or times out, so a later
    /// request downloads again.
    /// </summary>
    public virtual void LoadAssetBundle(string bundleName, string objectName, int dataMapID)
    {
        if (!assetBundlesDownloading.ContainsKey(bundleName))
        {
            List<KeyValuePair<string, int>> newList = new List<KeyValuePair<string, int>>();
            newList.Add(new KeyValuePair<string, int>(objectName, dataMapID));
            assetBundlesDownloading.Add(bundleName, newList);

            DownloadAsset(bundleName);
        }
        else
        {
            foreach (KeyValuePair<string, int> pair in assetBundlesDownloading[bundleName])
            {
                if (pair.Key == objectName && pair.Value == dataMapID)
                    return;
            }

            assetBundlesDownloading[bundleName].Add(new KeyValuePair<string, int>(objectName, dataMapID));
        }
    }


    /// <summary>
    /// Unity calls this once per instance before any request can reach the manager, so it must
    /// create every shared collection.
    /// </summary>
    public virtual void Awake()
    {
        if (instance != null)
        {
            DebugLog.Warn("someone is trying to instantiate another AssetManager");
            // Destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
        // Keeps the manager's GameObject alive across scene loads, so caches and loaded bundles
        // persist.
        DontDestroyOnLoad(gameObject);

        // Since instance is this component by now, these lines read back its own fields: values
        // already set are kept, and only the null collections below are replaced with new ones.
        loadedAssetBundleDictionary = instance.LoadedAssetBundleDictionary;
        defaultAssetUsers = instance.defaultAssetUsers;
        preloaderUsers = instance.preloaderUsers;
        idToGameObject = instance.IdToGameObject;
        idToTexture = instance.IdToTexture;
        nameToGameObject = instance.NameToGameObject;
        defaultTextureAssets = instance.DefaultTextureAssets;
        defaultAssets = instance.DefaultAssets;
        standardAssets = instance.StandardAssets;

        if (loadedAssetBundleDictionary == null)
        {
            loadedAssetBundleDictionary = new Dictionary<string, AssetBundle>();
        }

        if (bundlesDownloading == null)
        {
            bundlesDownloading = new List<string>();
        }

        if (assetBundlesDownloading == null)
        {
            assetBundlesDownloading = new Dictionary<string, List<KeyValuePair<string,int>>>();
        }

        if (defaultAssetUsers == null)
        {
            defaultAssetUsers = new Dictionary<string, Dictionary<int, List<IAssetObserver>>>();
        }

        if (preloaderUsers == null)
        {
            preloaderUsers = new Dictionary<string, Dictionary<int, List<IPreloadObserver>>>();
        }

        if (idToGameObject == null)
        {
            idToGameObject = new Dictionary<int, UnityEngine.Object>();
        }

        if (idToTexture == null)
        {
            idToTexture = new Dictionary<int, UnityEngine.Object>();
        }

        if( nameToGameObject == null ) {
            nameToGameObject = new Dictionary<string, UnityEngine.Object>();
        }

        // Called last because it registers Resources prefabs through AddGameObject, which needs
        // idToGameObject and defaultAssetUsers to exist.
        InitAssetManager();
    }


   

    /// <summary>
    /// Loads each Resources asset only if it is still null and its name is not empty. The root and
    /// direct children of each loaded prefab are registered by ID through
    /// OnResourceAssetBundleLoad.
    /// </summary>
    public virtual void InitAssetManager()
    {

        if( defaultAssets == null && !string.IsNullOrEmpty(DefaultAssetsBundleName) ) 
        {
            defaultAssets = Resources.Load(DefaultAssetsBundleName) as GameObject;

            if (defaultAssets != null)
            {
                OnResourceAssetBundleLoad(defaultAssets);
            }
        }

        if (standardAssets == null && !string.IsNullOrEmpty(StandardAssetsBundleName))
        {
            standardAssets = Resources.Load(StandardAssetsBundleName) as GameObject;

            if (standardAssets != null)
            {
                OnResourceAssetBundleLoad(standardAssets);
            }
        }

        if (defaultTextureAssets == null && !string.IsNullOrEmpty(DefaultTexturesBundleName))
        {
            defaultTextureAssets = Resources.LoadAll(DefaultTexturesBundleName, typeof(Texture));
        }
    }

    /// <summary>
    /// Same loading as InitAssetManager but without the null checks, so the prefabs and texture
    /// list are always reloaded. IDs already in idToGameObject keep their old objects, because
    /// AddGameObject skips existing keys.
    /// </summary>
    public virtual void ResetAssetsManager()
    {
        if (!string.IsNullOrEmpty(DefaultAssetsBundleName))
        {
            defaultAssets = Resources.Load(DefaultAssetsBundleName) as GameObject;

            if (defaultAssets != null)
            {
                OnResourceAssetBundleLoad(defaultAssets);
            }
        }

        if (!string.IsNullOrEmpty(StandardAssetsBundleName))
        {
            standardAssets = Resources.Load(StandardAssetsBundleName) as GameObject;

            if (standardAssets != null)
            {
                OnResourceAssetBundleLoad(standardAssets);
            }
        }

        if (!string.IsNullOrEmpty(DefaultTexturesBundleName))
        {
            defaultTextureAssets = Resources.LoadAll(DefaultTexturesBundleName, typeof(Texture));
        }
    }

    /// <summary>
    /// Returns true only when the ID was not cached yet; a null object or an existing ID changes
    /// nothing and returns false. On a new entry, every observer waiting under this bundle name and
    /// ID gets its own copy. bundleName must match the key used when the observers were queued,
    /// which in GetObject is the data map's bundle name.
    /// </summary>
    protected virtual bool AddGameObject(int assetID, GameObject go, string bundleName)
    {
        bool added = false;
        if (go != null)
        {
            if (!idToGameObject.ContainsKey(assetID))
            {
                idToGameObject.Add(assetID, go);
                added = true;
            }

            if (added)
            {
                // do we have other users...eg. somebody that may have had to use a default object? Give it to them now!
                if (defaultAssetUsers.ContainsKey(bundleName) && defaultAssetUsers[bundleName].ContainsKey(assetID))
                {
                    List<IAssetObserver> users = defaultAssetUsers[bundleName][assetID];

                    foreach(IAssetObserver obs in users)
                    {
                        // Each observer gets a separate copy; the cached object stays untouched
                        // and is used as the template for later requests.
                        UnityEngine.Object go2 = Instantiate(go);

                        // Temp Call
                        if (Debug.isDebugBuild && go2.GetType() == typeof(GameObject))
                            LORVOLIAGameObject.LogMissingScripts(go2 as GameObject, "AssetID " + assetID);

                        obs.changeAsset( assetID, go2);
                    }

                    // clears them and removes from the dictionaries
                    defaultAssetUsers[bundleName][assetID] = null;
                    // Removing the entry means each waiting observer is notified once and is not
                    // kept alive by the manager.
                    defaultAssetUsers[bundleName].Remove(assetID);
                }
            }
        }

        return added;
    }

    /// <summary>
    /// Same rules as AddGameObject but for idToTexture: only the first texture for an ID is kept,
    /// and waiting observers each get an instantiated copy of it.
    /// </summary>
    public virtual bool AddTexture(int assetID, Texture tex, string bundleName)
    {
        if (tex != null && !idToTexture.ContainsKey(assetID))
        {
            idToTexture.Add(assetID, tex);

            if (defaultAssetUsers.ContainsKey(bundleName) && defaultAssetUsers[bundleName].ContainsKey(assetID))
            {
                List<IAssetObserver> users = defaultAssetUsers[bundleName][assetID];

                foreach (IAssetObserver obs in users)
                {
                    UnityEngine.Object go2 = Instantiate(tex);
                    obs.changeAsset(assetID, go2);
                }

                // clears them and removes from the dictionaries
                defaultAssetUsers[bundleName][assetID] = null;
                defaultAssetUsers[bundleName].Remove(assetID);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Linear, case-insensitive search of the Resources texture list. Entries that are not
    /// Texture2D are skipped, and it returns null when the list isn't loaded or nothing matches.
    /// </summary>
    protected virtual Texture2D getDefaultTexture(string textureName)
    {
        if (defaultTextureAssets == null)
        {
            DebugLog.Warn("Warning: The default textures is null and whatnot.");
            return null;
        }

        for (int i = 0; i < defaultTextureAssets.Length; ++i)
        {
            Texture2D tex = defaultTextureAssets[i] as Texture2D;

            // compare with OrdinalIgnoreCase string comparison option
            if (tex != null && tex.name.Equals(textureName, StringComparison.OrdinalIgnoreCase) )
            {
                return tex;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches the root itself or one of its direct children, case-insensitively; deeper
    /// descendants are not searched. Example: for a root "DefaultAssets" with child "Crate",
    /// "crate" returns the child, while a grandchild named "Lid" gives null.
    /// </summary>
    protected virtual UnityEngine.Object getAssetByName(GameObject rootObject, string objName)
    {
        if (rootObject == null)
            return null;            

        if (rootObject.name.Equals(objName, StringComparison.OrdinalIgnoreCase))
        {
            return rootObject;
        }

        for (int i = 0; i < rootObject.transform.childCount; ++i)
        {
            UnityEngine.Object go = rootObject.transform.GetChild(i).gameObject;

            // compare with OrdinalIgnoreCase string comparison option
            if (go != null && go.name.Equals(objName, StringComparison.OrdinalIgnoreCase))
            {
                return go;
            }
        }

        return null;
    }

    /// <summary>
    /// Example: "Furniture.Chair_Red" splits on '.' into "Furniture" and "Chair_Red", then
    /// "Chair_Red" splits on '_' to "Chair", giving DefaultSpecifier + "Chair". A name without '.'
    /// gives InvalidName.
    /// </summary>
    protected virtual string createDefaultAssetName(string name)
    {
        string[] split = name.Split(new char[] { '.' });
        if (split.Length > 1)
        {
            string[] spec = split[1].Split(new char[] { '_' });
            if (spec.Length > 0)
            {
                return DefaultSpecifier + spec[0];
            }
        }

        return InvalidName;
    }

    /// <summary>
    /// Forces a fresh copy of one asset: drops its cached template, unloads its bundle while
    /// keeping objects already created from it, queues the observer, and requests the bundle again.
    /// Unlike GetObject, the observer gets no placeholder; it is called only when AddGameObject
    /// caches the ID again after the download.
    /// </summary>
    public virtual void ForceGetGameObjectFromBundle(int assetID, IAssetObserver observer)
    {
        IDataMap assetMap = DataMapping.Instance.GetAssetDataMappingForID(assetID);

        if (assetMap == null)
        {
            DebugLog.Warn("Warning: Unable to create data mapping for ID: '" + assetID + "'. Unable to download bundle.");
            return;
        }

        // destroy existing object-- we have to redownload it.
        if (idToGameObject.ContainsKey(assetID))
        {
            idToGameObject.Remove(assetID);
        }

        IDataMap dataMap = DataMapping.Instance.GetAssetDataMappingForID(assetID);

        string bundleName = dataMap.GetBundleName();
        string defaultName = dataMap.GetObjectName();

        // The result is only logged; if the bundle was not loaded, the steps below still run.
        bool unloaded = UnLoadAssetBundle(bundleName, false);

        Debug.Log("Could unload bundle: " + unloaded);

        Debug.Log("observer != null" + (observer != null));

        if (observer != null)
        {
            if (!defaultAssetUsers.ContainsKey(bundleName))
            {
                defaultAssetUsers[bundleName] = new Dictionary<int, List<IAssetObserver>>();
            }

            if (!defaultAssetUsers[bundleName].ContainsKey(assetID))
            {
                defaultAssetUsers[bundleName][assetID] = new List<IAssetObserver>();
            }

            defaultAssetUsers[bundleName][assetID].Add(observer);
        }
        
        Debug.Log("checking for right name");
        // Bundles named like the Resources prefabs are never downloaded, so an observer queued for
        // one of them is not served by this call.
        if (bundleName != DefaultAssetsBundleName && bundleName != StandardAssetsBundleName)
        {
            Debug.Log("LoadAssetBundle " + bundleName + ", " + defaultName + ", " + assetID);
            LoadAssetBundle(bundleName, defaultName, assetID);
        }
    }

    /// <summary>
    /// GetGameObject and PreloadGameObject share idToGameObject; the preload form creates no
    /// instance and only reports success or failure to the preloader.
    /// </summary>
    public virtual void GetGameObject(int assetID, IAssetObserver observer)
    {
        GetObjectByDict(assetID, observer, null, idToGameObject);
    }

    public virtual void PreloadGameObject(int assetID, IPreloadObserver pObserver)
    {
        GetObjectByDict(assetID, null, pObserver, idToGameObject);
    }

    /// <summary>
    /// Looks in idToTexture first. When the ID isn't cached, the loaded bundle's main asset decides
    /// whether a GameObject or a texture is returned.
    /// </summary>
    public virtual void GetTexture(int assetID, IAssetObserver observer)
    {
        GetObjectByDict(assetID, observer, null, idToTexture);
    }

    // Pass in the Template ID Num for objects; the bundle and object names
    // are taken from the DataMapping.
    protected virtual void GetObjectByDict(int assetID, IAssetObserver observer, IPreloadObserver pObserver, Dictionary<int, UnityEngine.Object> dict)
    {
        // On a missing mapping a preloader is told false right away, while an observer gets
        // nothing and is not queued.
        IDataMap assetMap = DataMapping.Instance.GetAssetDataMappingForID(assetID);

        if (assetMap == null)
        {
            DebugLog.Warn("Warning: Unable to create data mapping for ID: '" + assetID + "'. Unable to download bundle.");
            if (pObserver != null)
            {
                pObserver.PreloadedAsset(assetID, false); // nothinng we can do...tell the preloader it's dead.
            }
            return;
        }

        string bundleName = assetMap.GetBundleName();
        string itemName = assetMap.GetObjectName();
        // Used as the name to find in the default assets on the paths where the bundle could not
        // supply the item.
        string defaultName = assetMap.GetDefaultObject();

        GetObject(assetID, observer, pObserver, dict, bundleName, itemName, defaultName);
    }

    // transposes out information with a user passed in string...comes from the above method.
    protected virtual void GetObject(int assetID, IAssetObserver observer, IPreloadObserver pObserver, Dictionary<int, UnityEngine.Object> dict,
                                   string bundleName, string itemName, string defaultName)
    {
        // Three cases: the ID is cached; the bundle is loaded but the ID is not cached yet; or the
        // bundle is not loaded, so a placeholder is handed out and the download is queued.
        UnityEngine.Object newObject = null;

        if( dict.ContainsKey(assetID) )
        {
            UnityEngine.Object foundObject = dict[assetID];

            // A cached entry reads as null once the stored Unity object is destroyed, because
            // Unity overrides == for destroyed objects. The fallback then searches the standard
            // and the default assets by itemName, not by defaultName.
            if (foundObject == null)
            {
                DebugLog.Warn("Warning: A downloaded gameobject asset is null! ID :" + assetID);


                // okay, this is literally setting up an objects default asset...because we can't find them on bundles.
                foundObject =   getAssetByName(standardAssets, itemName) ??
                                getAssetByName(defaultAssets, itemName);

                if (foundObject == null)
                {
                    DebugLog.Warn("Warning: Unable to hook up a default object for ID: " + assetID + "-'" + itemName + "'");

                }


                if (observer != null)
                {
                    if (foundObject == null)
                    {
                        DebugLog.Warn("Warning: Asset Manager is returning nothing! Asset bundle is found but no object within. Asset ID: " + assetID);
                    }
                    else
                    {
                        // The observer gets a copy; nothing is written back into the cache, so the
                        // next request repeats this fallback.
                        newObject = Instantiate(foundObject);

                        // Temp Call
                        if (Debug.isDebugBuild && newObject.GetType() == typeof(GameObject))
                            LORVOLIAGameObject.LogMissingScripts( newObject as GameObject, "AssetID " + assetID);

                        observer.changeAsset(assetID, newObject);
                    }
                }

                if (pObserver != null)
                {
                    pObserver.PreloadedAsset(assetID, (foundObject != null));
                }
            }
            else
            {

                if (observer != null)
                {
                    // Normal cache hit: a new copy for the observer, with the cached template
                    // kept.
                    newObject = Instantiate(foundObject);

                    // Temp Call
                    if (Debug.isDebugBuild && newObject.GetType() == typeof(GameObject))
                        LORVOLIAGameObject.LogMissingScripts( newObject as GameObject, "AssetID " + assetID);

                    observer.changeAsset(assetID, newObject);
                }

                if (pObserver != null)
                {
                    pObserver.PreloadedAsset(assetID, true);
                }
            }
        }
        else
        {
                // The bundle is in memory but this ID has not been pulled from it yet.
                if (loadedAssetBundleDictionary.ContainsKey(bundleName))
                {



                    // A GameObject main asset means the object is found by name under it;
                    // otherwise the bundle is treated as a texture bundle and the texture is
                    // loaded by name.
                    UnityEngine.Object assetBundle = loadedAssetBundleDictionary[bundleName].mainAsset;

                    // if this is null...it's a texture
                    if (assetBundle != null)
                    {
                        // The 'as' cast yields null for a main asset that is not a GameObject, and
                        // getAssetByName then returns null.
                        UnityEngine.Object loadedGO = getAssetByName(assetBundle as GameObject, itemName);

                        if (loadedGO != null)
                        {
                            // Always caches into idToGameObject, whatever dict was passed, and
                            // gives copies to observers queued earlier for this ID.
                            AddGameObject(assetID, loadedGO as GameObject, bundleName);

                            if (observer != null)
                            {
                                newObject = Instantiate(loadedGO);

                                // Temp Call
                                if (Debug.isDebugBuild && newObject.GetType() == typeof(GameObject))
                                    LORVOLIAGameObject.LogMissingScripts( newObject as GameObject, "AssetID " + assetID);

                                observer.changeAsset(assetID, newObject);
                            }
                        }

                        // Alert Preloader on fail or success
                        if (pObserver != null)
                            pObserver.PreloadedAsset(assetID, loadedGO != null);
                    }
                    else
                    {

                        // Only itemName is tried here; the suffixed texture name is tried only in
                        // DownloadCoroutine.
                        Texture2D loadedTexture = loadedAssetBundleDictionary[bundleName].Load(itemName, typeof(Texture2D)) as Texture2D;


                        if (loadedTexture != null)
                        {
                            // Cached in idToTexture, which also sends copies to observers that
                            // were waiting on this ID.
                            AddTexture(assetID, loadedTexture, bundleName);

                            if (observer != null)
                            {
                                newObject = Instantiate(loadedTexture);
                                observer.changeAsset(assetID, newObject);
                            }
                        }
                        else
                        {
                            // Fallback when the texture is missing: the standard assets are
                            // searched by itemName and the default assets by defaultName.
                            DebugLog.Warn("Warning: An asset in a downloaded bundle is null! ID :" + assetID);

                            UnityEngine.Object foundObject =    getAssetByName(standardAssets, itemName) ??
                                                                getAssetByName(defaultAssets, defaultName);

                            if (foundObject == null)
                            {
                                DebugLog.Warn("Warning: Unable to hook up a default object for ID: " + assetID + "-'" + itemName + "'");
                            }

                            if (observer != null)
                            {
                                if (foundObject == null)
                                {
                                    DebugLog.Warn("Warning: Asset Manager returning nothing for standards or defaults! Asset ID: " + assetID);
                                }
                                else
                                {
                                    newObject = Instantiate(foundObject);

                                    // Temp Call
                                    if (Debug.isDebugBuild && newObject.GetType() == typeof(GameObject))
                                        LORVOLIAGameObject.LogMissingScripts( newObject as GameObject, "AssetID " + assetID);

                                    observer.changeAsset(assetID, newObject);
                                }
                            }

                            if (pObserver != null)
                                pObserver.PreloadedAsset(assetID, foundObject != null);
                        }
                    }
                }
                else
                {
                    // it isn't in memory...we have to set up an object until it's loaded
                    UnityEngine.Object foundObject = getAssetByName(standardAssets, itemName);

                    // A match in the standard assets counts as final: the observer is not queued
                    // for a replacement and a preloader is told success at once. Without one, the
                    // default object becomes a placeholder, and both observer and preloader are
                    // queued until the bundle arrives.
                    if (foundObject == null)
                    {
                        foundObject = getAssetByName(defaultAssets, defaultName);

                        if (foundObject == null)
                        {
                            DebugLog.Warn("Warning: Unable to hook up a default object for ID: " + assetID + "-'" + defaultName + "'");
                        }

                        // Queued so that AddGameObject or AddTexture can send the real asset once
                        // the download caches this ID.
                        if (observer != null)
                        {
                            if (!defaultAssetUsers.ContainsKey(bundleName))
                            {
                                defaultAssetUsers[bundleName] = new Dictionary<int, List<IAssetObserver>>();
                            }

                            if (!defaultAssetUsers[bundleName].ContainsKey(assetID))
                            {
                                defaultAssetUsers[bundleName][assetID] = new List<IAssetObserver>();
                            }

                            defaultAssetUsers[bundleName][assetID].Add(observer);
                        }

                        // A preloader is answered later by onAssetBundleLoadDataMap or
                        // InformFailedBundlePreloaders, not now.
                        if (pObserver != null)
                        {
                            if (!preloaderUsers.ContainsKey(bundleName))
                                preloaderUsers[bundleName] = new Dictionary<int, List<IPreloadObserver>>();

                            if ( !preloaderUsers[bundleName].ContainsKey(assetID) )
                                preloaderUsers[bundleName][assetID] = new List<IPreloadObserver>();

                            preloaderUsers[bundleName][assetID].Add(pObserver);

                        }
                    }
                    else
                    {
                        if (pObserver != null)
                            pObserver.PreloadedAsset(assetID, true);
                    }

                    // The observer gets the standard object or the placeholder now; if neither
                    // exists it gets nothing here but stays queued.
                    if (observer != null)
                    {
                        if (foundObject == null)
                        {
                            DebugLog.Warn("Warning: Asset Manager returning nothing for standards or defaults! Asset ID: " + assetID);
                        }
                        else
                        {
                            newObject = Instantiate(foundObject);

                            // Temp Call
                            if (Debug.isDebugBuild && newObject.GetType() == typeof(GameObject))
                                LORVOLIAGameObject.LogMissingScripts( newObject as GameObject, "AssetID " + assetID);

                            observer.changeAsset(assetID, newObject);
                        }
                    }

                    // and tell fresh new assetbundle about what objects we need, 
                    // should already have a list
                    if (bundleName != DefaultAssetsBundleName && bundleName != StandardAssetsBundleName)
                    {
                        
                        // Requested even when a standard object was found. Example: ID 12 maps to
                        // bundle "Furniture", item "Chair", and there is no standard "Chair": the
                        // observer gets a default copy, is queued, and "Furniture" is downloaded.
                        // onAssetBundleLoadDataMap then finds the child "Chair", and AddGameObject
                        // sends the observer its real copy.
                        LoadAssetBundle(bundleName, itemName, assetID);
                    }
                }
        }

        newObject = null;
    }

    private string CreateAssetPath(string dataPath, string filename)
    {
        string path;
        
        if ( Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) 
        {
            path = WebProtocolPrefix + AssetBundleHostServer + "/"+ dataPath;
        } 
        else 
        {
            path = "file://";
            if( !System.IO.Path.IsPathRooted( dataPath ) ) {
                // None of these branches change path, so every non-web platform takes the same
                // route.
                if ( Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
                    // path is already correct: the absolute dataPath follows "file://" with no host.
                } else if ( Application.platform == RuntimePlatform.LinuxPlayer ) {
                    // path is already correct: the absolute dataPath follows "file://" with no host.
                } else if ( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
                    // path is already correct, dataPath handles it.
                }
                path += Application.dataPath + "/";
            }
            path += dataPath;
        }
        
        // Joins the filename with exactly one '/', whether or not the path already ends with one.
        path += path.EndsWith("/") ? filename : "/" + filename;
        return path;
    }
    
    /// <summary>
    /// Tries the locations in a fixed order: AdditionalPathsToAssetBundles, then
    /// EditorPathsToAssetBundles in the Windows editor only, then PathToAssetBundles. Each
    /// candidate is checked on disk through the Uri's LocalPath.
    /// </summary>
    public virtual void DownloadAsset( string filename ) {
        filename = appendAssetFilename(filename);
        
        string path = "";
        bool assetExists = false;
        
        // find actual AssetBundle
        foreach(string dataPath in AdditionalPathsToAssetBundles) {
            path = CreateAssetPath(dataPath, filename);
            
            System.Uri testUri = new System.Uri(path);
            assetExists = System.IO.File.Exists(testUri.LocalPath);

            if(assetExists)
                break;
        }
        
        // found path for asset bundles in editor
        if(!assetExists && Application.platform == RuntimePlatform.WindowsEditor) {
            foreach (string dataPath in EditorPathsToAssetBundles) {
                path = CreateAssetPath(dataPath, filename);
                
                System.Uri testUri = new System.Uri(path);
                assetExists = System.IO.File.Exists(testUri.LocalPath);

                if(assetExists)
                    break;
            }
        }
        
        // found path for asset bundles
        if(!assetExists) {
            path = CreateAssetPath(PathToAssetBundles, filename);
            
            System.Uri testUri = new System.Uri(path);
            assetExists = System.IO.File.Exists(testUri.LocalPath);
        }
        
        // The download still starts with the last path tried, so a missing file shows up later as
        // the coroutine's error branch.
        if(!assetExists)
            Debug.LogWarning("Asset " + filename + " not found!");

        // WWW request for actual download
        try
        {
            download = new WWW (path);
            // The filename passed on still has its extension; the coroutine cuts it at the first
            // '.' to recover the bundle key.
            StartCoroutine ( DownloadCoroutine( download, filename) );
        }
        catch(Exception e)
        {
            DebugLog.Error( "Error with WWW", e );
        }
        
    }

    /// <summary>
    /// Example: "Props" becomes "Props.assetbundle", while "Props.unity3d" is left as it is; any
    /// '.' counts as an extension.
    /// </summary>
    private string appendAssetFilename( string assetname ) {
        if( assetname.Split(new char[] {'.'}).Length < 2 ) {
            assetname += AssetBundleSufix;
        }
        return assetname;
    }

    public virtual IEnumerator DownloadCoroutine( WWW stream, string assetName)
    {
        // Waits one frame before the first check of the stream.
        yield return 0;

        int failCount = 0;
        // The stream is polled every 2 seconds for at most 11 waits, about 22 seconds. If it is
        // still not done, the loop gives up and the waiting preloaders are failed.
        while (!stream.isDone)
        {
            yield return new WaitForSeconds(2);

            if(++failCount > 10)
                break;
        }

        // On timeout both pending records are cleared so a later request can try again. Waiting
        // preloaders are failed, while observers in defaultAssetUsers keep their placeholders.
        if (!stream.isDone)
        {
            DebugLog.Error("Timed out loading asset: " + assetName);
            string bundleName = assetName.Split(new char[] { '.' })[0];
            assetBundlesDownloading.Remove(bundleName);
            bundlesDownloading.Remove(bundleName);
            InformFailedBundlePreloaders(bundleName);
            yield break;
        }

        // On a download error only the waiting preloaders are failed; nothing is added to
        // loadedAssetBundleDictionary.
        if (stream.isDone && !string.IsNullOrEmpty(stream.error))
        {
            DebugLog.Error("Failed to load asset: "+ assetName + ". Check that the file exists. Error: " + stream.error);
            string bundleName = assetName.Split(new char[] { '.' })[0];
            InformFailedBundlePreloaders(bundleName);
        }
        else if (stream.isDone)
        {
            DebugLog.Verbose("Download complete of: " + assetName);
            // Add it to the dictionary
            string bundleName = assetName.Split(new char[] { '.' })[0];

            // Temp Call
            if ( Debug.isDebugBuild && stream.assetBundle != null && stream.assetBundle.mainAsset != null && stream.assetBundle.mainAsset.GetType() == typeof(GameObject) ) {
                LORVOLIAGameObject.LogMissingScripts( stream.assetBundle.mainAsset as GameObject, "Asset " + assetName);
            }
            
            // A GameObject main asset is registered, its queued objects are hooked up, and its
            // pending queue is dropped.
            if( stream.assetBundle != null && stream.assetBundle.mainAsset != null
                && stream.assetBundle.mainAsset.GetType() == typeof(GameObject) ) {

                loadedAssetBundleDictionary.Add(bundleName, stream.assetBundle);
                // Looks up the queue by the main asset's name, so queued objects are hooked up
                // only when that name equals the bundle key.
                onAssetBundleLoadDataMap((GameObject)stream.assetBundle.mainAsset);

                assetBundlesDownloading.Remove(bundleName);
            }
            else if(stream.assetBundle != null && stream.bytes.Length > 0)
            {
                if (assetBundlesDownloading.ContainsKey(bundleName))
                {
                    // WARNING: This completely goes around the whole process of an AssetBundle with textures for mobile!

                    loadedAssetBundleDictionary.Add(bundleName, stream.assetBundle);

                    List<KeyValuePair<string, int>> templateIDList = AssetBundlesDownloading[bundleName];

                    foreach (KeyValuePair<string, int> tIDElement in templateIDList)
                    {
                        // Each queued ID is tried by its object name, then by that name plus
                        // TextureNameApendix. Example: "Wood", then "Wood_Tex".
                        IDataMap dataMapping = DataMapping.Instance.GetAssetDataMappingForID(tIDElement.Value);

                        string textureName = dataMapping.GetObjectName();

                        Texture2D assetTexture = stream.assetBundle.Load(textureName, typeof(Texture2D)) as Texture2D;

                        if( assetTexture == null ) // try it with the suffix. For loading assetbundles on mobil
                        {
                            textureName = GetDataMapImgName(dataMapping);
                            assetTexture = stream.assetBundle.Load(textureName, typeof(Texture2D)) as Texture2D;
                        }

                        if (assetTexture != null)
                        {
                            // Caching the texture also sends copies to waiting observers;
                            // preloaders queued for this bundle are not notified on this path.
                            AddTexture(tIDElement.Value, assetTexture, bundleName);
                        }
                    }

                    assetBundlesDownloading.Remove(bundleName);

                }
            }
        }
    }

    /// <summary>
    /// Returns false only when the name was never registered. Unload(false) frees the bundle but
    /// keeps objects already created from it, so cached templates and instances stay usable.
    /// </summary>
    public virtual bool UnLoadAssetBundle(string assetName, bool destroyObjects)
    {
        if (!loadedAssetBundleDictionary.ContainsKey(assetName))
        {
            DebugLog.Warn("Asset '" + assetName + "' has not been loaded!");
            return false;
        }

        AssetBundle ab = loadedAssetBundleDictionary[assetName];

        if (ab != null)
        {
            DebugLog.Warn("AssetManager::UnloadAssetBundle - Unloading AssetBundle '" + assetName + "'.");
            loadedAssetBundleDictionary.Remove(assetName);
            ab.Unload(false);
        }

        return true;
    }

    /// <summary>
    /// Reverse lookup by value, ending in the name-based overload; with duplicate values the last
    /// matching key wins.
    /// </summary>
    public virtual bool UnLoadAssetBundle(AssetBundle objectToUnload, bool destroyObjects)
    {
        if (!loadedAssetBundleDictionary.ContainsValue(objectToUnload))
        {
            DebugLog.Warn("Asset not found! Has it been loaded or already destroyed?");
            return false;
        }

        string assetName = "";

        foreach (KeyValuePair<string, AssetBundle> kvp in loadedAssetBundleDictionary)
        {
            if (kvp.Value == objectToUnload)
            {
                assetName = kvp.Key;
            }
        }

        if (assetName != "")
            return UnLoadAssetBundle(assetName, destroyObjects);
        else
            return false;
    }

    /// <summary>
    /// Iterates over a copy of the keys because each unload removes its entry, and changing a
    /// Dictionary while enumerating it throws.
    /// </summary>
    public virtual void UnloadAllAssetBundles()
    {
        if (loadedAssetBundleDictionary == null)
        {
            DebugLog.Debug("AssetManager::UnloadAllAssetBundles - Nothing to unload.");
        }
        else
        {
            DebugLog.Info("AssetManager::UnloadAllAssetBundles - Unloading assetbundles.");

            foreach (string assetName in new List<string>(loadedAssetBundleDictionary.Keys))
            {
                if (!UnLoadAssetBundle(assetName, true))
                {
                    DebugLog.Warn("Warning: Unable to unload assetbundle: " + assetName + ".");
                }
            }

            loadedAssetBundleDictionary = null;
            // Leaves an empty dictionary so later lookups and downloads still work after a full
            // unload.
            loadedAssetBundleDictionary = new Dictionary<string, AssetBundle>();
        }
    }

    /// <summary>
    /// Registers the prefab root, then each direct child whose name DataMapping knows. The prefab's
    /// own name is passed as the bundle name for the observer lookup in AddGameObject. An unmapped
    /// child is logged as an error; an unmapped root is skipped silently.
    /// </summary>
    public virtual void OnResourceAssetBundleLoad(GameObject assetBundleLoaded)
    {
        IDataMap dataMapping = DataMapping.Instance.GetAssetDataMapForName(assetBundleLoaded.name);

        if (dataMapping != null)
        {
            AddGameObject(dataMapping.GetTemplateID(), assetBundleLoaded, assetBundleLoaded.name);
        }

        for (int i = 0; i < assetBundleLoaded.transform.childCount; i++)
        {
            GameObject childObj = assetBundleLoaded.transform.GetChild(i).gameObject;

            if (childObj != null)
            {
                string childName = TransformObjectName(childObj);
                dataMapping = DataMapping.Instance.GetAssetDataMapForName(childName);

                if(dataMapping != null)
                {
                    AddGameObject(dataMapping.GetTemplateID(), childObj, assetBundleLoaded.name);
                }
                else
                {
                    DebugLog.Error("Unable to add game object with string key: " + childObj.name);
                }

            }
        }
    }

    /// <summary>
    /// Lets subclasses change the name used for the DataMapping lookup of each child; by default it
    /// is the object's own name, or empty for null.
    /// </summary>
    public virtual string TransformObjectName(GameObject childObj)
    {
        if (childObj != null)
        {
            return childObj.name;
        }

        return String.Empty;
    }

    /*
     *  This method retrieves the template ID of the decoded asset bundle, 
     *  and starts hooking up those game objects with this ID to those observers
     *  who are waiting for those assets.
     */
    private void onAssetBundleLoadDataMap(GameObject assetBundleLoaded)
    {
        if (assetBundlesDownloading.ContainsKey(assetBundleLoaded.name))
        {
            List<KeyValuePair<string, int>> templateIDList = assetBundlesDownloading[assetBundleLoaded.name];

            foreach (KeyValuePair<string, int> tIDElement in templateIDList)
            {
                Transform childObj = null;
                
                // A queued name equal to the root's name refers to the root itself; any other name
                // is looked up as a direct path under it.
                if( assetBundleLoaded.name == tIDElement.Key) {
                    childObj = assetBundleLoaded.transform;
                } else {
                    childObj = assetBundleLoaded.transform.FindChild(tIDElement.Key);
                }

                if (childObj != null)
                {
                    IDataMap dataMapping = DataMapping.Instance.GetAssetDataMappingForID(tIDElement.Value);

                    // The cache key comes from the data map of the queued ID, and the same
                    // template ID is used for the preloader lookup below.
                    AddGameObject(dataMapping.GetTemplateID(), childObj.gameObject, assetBundleLoaded.name);

                    if (preloaderUsers.ContainsKey(assetBundleLoaded.name) && preloaderUsers[assetBundleLoaded.name].ContainsKey(dataMapping.GetTemplateID()) )
                    {
                        List<IPreloadObserver> preloaders = preloaderUsers[ assetBundleLoaded.name ][ dataMapping.GetTemplateID() ];

                        foreach (IPreloadObserver preloader in preloaders)
                        {
                            if (preloader != null)
                            {
                                preloader.PreloadedAsset(dataMapping.GetTemplateID(), true);
                            }
                        }

                        // Successful preloaders are removed before the call below, so they are not
                        // also told false.
                        preloaderUsers[ assetBundleLoaded.name ][ dataMapping.GetTemplateID() ] = null;
                        preloaderUsers[ assetBundleLoaded.name ].Remove( dataMapping.GetTemplateID() );
                    }
                }


            }

            // Must run after the success pass: any preloaders still queued for this bundle, whose
            // objects were not found, are told false and the bundle's entry is removed.
            InformFailedBundlePreloaders(assetBundleLoaded.name);
        }
    }

    /// <summary>
    /// Copies the keys first because the loop below writes into the same dictionary while it would
    /// otherwise be enumerating it. Every preloader still queued under the bundle gets false, and
    /// then the whole bundle entry is removed.
    /// </summary>
    private void InformFailedBundlePreloaders(string bundleName)
    {
        if (preloaderUsers.ContainsKey(bundleName))
        {
            List<int> temp = new List<int>();

            foreach (int templateID in preloaderUsers[bundleName].Keys)
            {
                int key = templateID;
                temp.Add(key);
            }

            foreach (int obj in temp)
            {
                int key = obj;

                foreach (IPreloadObserver obs in preloaderUsers[bundleName][key])
                {
                    if (obs != null)
                    {
                        obs.PreloadedAsset(key, false);
                    }
                }

                preloaderUsers[bundleName][key] = null;

            }

            preloaderUsers.Remove(bundleName);
        }
    }

    private string GetDataMapDefaultImgName(IDataMap dataMap)    
    { 
        return GetDataMapImgName( dataMap, true );
    }

    private string GetDataMapImgName(IDataMap dataMap)          
    { 
        return GetDataMapImgName( dataMap, false );
    }

    /// <summary>
    /// Example: an object name "Wood", or the default object name when isDefault is true, becomes
    /// "Wood" + TextureNameApendix, i.e. "Wood_Tex".
    /// </summary>
    public virtual string GetDataMapImgName(IDataMap dataMap, bool isDefault) 
    {
        string tmp = "";

        if (isDefault)
        {
            tmp = dataMap.GetDefaultObject();
        }
        else
        {
            tmp = dataMap.GetObjectName();
        }

        tmp += TextureNameApendix;

        return tmp;
    }

    public virtual void DestroyObjectInstance( GameObject objToDestroy )
    {
        if (objToDestroy != null)
        {
            // Unity's Destroy is deferred to the end of the current frame, so the object is still
            // present until then.
            Destroy(objToDestroy);
        }
    }

    /// <summary>
    /// Drops only the cached template; instances already handed out and the loaded bundle are
    /// untouched. The next request for this ID resolves again through GetObject.
    /// </summary>
    public virtual bool RemoveGameObject(int templateID)
    {
        if (idToGameObject.ContainsKey(templateID))
        {
            return idToGameObject.Remove(templateID);
        }

        return false;
    }
}
