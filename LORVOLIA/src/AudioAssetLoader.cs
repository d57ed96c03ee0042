using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using Fabric;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Collects sound data maps for the listed assets and bundles, loads them, and hands each loaded
/// bank to Fabric under its master group.
/// </summary>
public class AudioAssetLoader : MonoBehaviour
{
	#region Public Members

	/// <summary>
	/// A list of all asset names we need to load. For now this is a list of
	/// all the audio in the tracks.
	/// </summary>
	public String[] audioAssetNames;
	/// <summary>
	/// A list of all the audio bundle names we need to load explicitly. This will always yield all the audio in those bundles.
	/// </summary>
    public String[] audioBundleNames;
	/// <summary>
	/// The "random" asset datamap names (parent objects).
	/// </summary>
    public String[] randomAudioBundles;
	private static Transform masterTrans;

	#endregion // Public Members
	#region Private Members
	
	/// <summary>
	/// We hold the start times of asset loading.
	/// </summary>
	private Dictionary<string, float> loadTimes;
	/// <summary>
	/// We hold the keys of the loaded datamaps.
	/// </summary>
    private Dictionary<string, Sound_DataMap> datamaps = new Dictionary<string, Sound_DataMap>();
	/// <summary>
	/// We also hold the Sound datamaps here for later use.
	/// </summary>
	private List<Sound_DataMap> soundDMs;
	/// <summary>
	/// We hold the path names of all audio assets here.
	/// </summary>
	private List<string> fullAssetPaths = new List<string>();

	#endregion // Private Members

	#region Public Functions

	/// <summary>
	/// Cleanup unused stuffs.
	/// </summary>
	public void UnloadAllAssets()
	{
		// Unloads only the banks recorded as loaded by HandleAssetLoaded.
		foreach (string asset in fullAssetPaths)
		{
			DebugLog.Info("Unloading audio asset " + asset);
			FabricManager.Instance.UnloadAsset(asset, false);
		}
		fullAssetPaths.Clear();
	}


	/// <summary>
	/// Actual asset loading of a single element.
	/// </summary>
	/// <param name="asset">The asset you wish to load.</param>
	private void LoadSingleAudioAsset(string asset)
	{
		Sound_DataMap datamap = null;
		// No break, so when several data maps share a name the last one is used.
		foreach (Sound_DataMap dm in soundDMs)
		{
			if (dm.GetObjectName() == asset)
			{
				datamap = dm;
			}
		}
		// The load-time entry marks an asset as requested, so a second call for it does nothing.
		if (datamap != null && !loadTimes.ContainsKey(asset))
		{
			loadTimes.Add(asset, Time.time);
			GameObjectLoader loader = new GameObjectLoader(datamap.GetTemplateID());
			loader.GameObjectLoaded += HandleAssetLoaded;
			loader.Load();
		}
	}
	/// <summary>
	/// Adds the element to the list of elements we'll load later.
	/// </summary>
	/// <param name="asset">The element you wish to add.</param>
	private void AddAssetToList(string asset)
	{
		if (!string.IsNullOrEmpty(asset))
		{
			Sound_DataMap dmap = null;

			List<Sound_DataMap> foundDMs = soundDMs.Where(p => p.GetObjectName() == asset).ToList();

			if (foundDMs.Count > 0)
			{
				// When several share a name the first is used here, not the last as in
				// LoadSingleAudioAsset.
				dmap = foundDMs.First();
			}
			if (dmap != null && !datamaps.ContainsKey(asset))
			{
				datamaps.Add(asset, dmap);
			}
			else
			{
				DebugLog.Warn("Could not add '" + asset + "' to the datamaps dictionary.");
			}
		}
	}

	/// <summary>
	/// Collects the audio assets in the preload lists.
	/// </summary>
	/// <returns>List of asset ids.</returns>
	public List<int> CollectAudioAssets()
	{
		List<int> datamapIds = new List<int>();
		// The server and clients without Fabric get an empty list and load nothing.
		if (Network.isServer || FabricManager.Instance == null)
		{
			return datamapIds;
		}
		datamaps.Clear();
		soundDMs = DataMapping.Instance.GetAllDataMapsForType<Sound_DataMap>();

		if (masterTrans == null)
		{	// Grab the Master track, it'll be useful in a short while.
			Transform tr = FabricManager.Instance.transform;
			masterTrans = tr.Find("Master");
		}

		// Grab the individual audio objects listed at the top
		foreach (string assetName in audioAssetNames)
		{
			AddAssetToList(assetName);
		}

		List<string> postCalculatedAssetBundles = new List<string>();
		// add explicitly defined bundles...
		postCalculatedAssetBundles.AddRange(audioBundleNames);

		// ...and random ones
		if (randomAudioBundles.Length > 0)
		{
			// Picks one of the random bundles for each collection, so the sound set can change
			// every race.
			int id = Random.Range(0, randomAudioBundles.Length);
			postCalculatedAssetBundles.Add(randomAudioBundles[id]);
		}
		foreach (string bundle in postCalculatedAssetBundles)
		{
			if (!String.IsNullOrEmpty(bundle))
			{
				List<string> foundObjects = soundDMs.Where(p => p.GetBundleName() == bundle).Select(p => p.GetObjectName()).ToList();
				foreach (string assetName in foundObjects)
				{
					AddAssetToList(assetName);
				}
			}
		}

		List<Sound_DataMap> dmlist = datamaps.Values.ToList();
        foreach (Sound_DataMap dm in dmlist)
        {	// We add all the ids from datamaps received. Their loading will be triggered later during the game.
            if (!datamapIds.Contains(dm.GetTemplateID()))
            {
                datamapIds.Add(dm.GetTemplateID());
            }
        }
		return datamapIds;
	}

	/// <summary>
	/// Loads the desired audio assets. Default behavior is to load them as a coroutine, so loading is spread
	/// accross more frames and doesn't tank theframe rate.
	/// </summary>
	public void LoadAudioAssets()
	{
		LoadAudioAssets(true);
	}

	/// <summary>
	/// Loads the desired audio assets. This variant uses an argument to control coroutine mode.
	/// </summary>
	/// <param name="asCoroutine">Use coroutine to load assets.</param>
	public void LoadAudioAssets(bool asCoroutine)
	{
		loadTimes = new Dictionary<string, float>();
		// Does nothing until CollectAudioAssets has run.
		if (soundDMs != null)
		{
            if (asCoroutine)
			{
				StartCoroutine(LoadListedAssetsAsync());
			}
            else
			{
                LoadListedAssets();
			}
		}
	}

	private IEnumerator LoadListedAssetsAsync()
	{
		List<string> ids = datamaps.Keys.ToList();
		foreach (var asset in ids)
		{
			// Waits one frame before each load, so n assets need at least n frames.
			yield return 0;
			LoadSingleAudioAsset(asset);
		}
	}

	private void LoadListedAssets()
	{
		List<string> ids = datamaps.Keys.ToList();
		foreach (var asset in ids)
		{
			LoadSingleAudioAsset(asset);
		}
	}
	#endregion // Public Functions

	#region Private Functions

	/// <summary>
	/// Handles what to do after the assets are done loading.
	/// </summary>
	/// <param name="sender">GameObjectLoader that loaded it.</param>
	/// <param name="e">EventArgs</param>
	private void HandleAssetLoaded(object sender, EventArgs e)
	{
		GameObject loadedObject = ((GameObjectLoader)sender).LoadedObject;
		// Strip off the "(Clone)" from the name...
		int cloneIdc = loadedObject.name.IndexOf("(Clone)");
		// Assumes the name carries "(Clone)"; if it does not, IndexOf gives -1 and Substring
		// throws.
		loadedObject.name = loadedObject.name.Substring(0, cloneIdc);

		// Do we want to load this asset in Fabric?
		if (!datamaps.ContainsKey(loadedObject.name))
		{
			DebugLog.Warn("'" + loadedObject.name + "' not found in datamap list!");
			UnityEngine.Object.Destroy(loadedObject);
			return;
		}
		// Build the FABRIC master path...
        string groupName = FabricManager.Instance.gameObject.name + "_Master_" + datamaps[loadedObject.name].GetMasterGroup();
		// ... and the individual bank name
        string assetName = groupName + "_" + loadedObject.name;
		// Finally actually load it.
		if (FabricManager.Instance.gameObject != null)
		{
			FabricManager.Instance.LoadAsset(loadedObject, groupName);
		}

		if (!fullAssetPaths.Contains(assetName))
		{
			fullAssetPaths.Add(assetName);
		}

		if (!loadTimes.ContainsKey(loadedObject.name))
		{
			DebugLog.Warn("'" + loadedObject.name + "' not in load times dictionary!");
		}
		else
		{
			DebugLog.Debug("Asset \"" + loadedObject.name + "\" loaded in " + (Time.time - loadTimes[loadedObject.name]) + "s.");
			loadTimes.Remove(loadedObject.name);
		}
        
        Hashtable ht = new Hashtable();
        ht.Add("ID", ((GameObjectLoader)sender).AssetID);
        // AUDIOASSET_LOADED carries the loaded asset's ID for listeners.
        Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.AUDIOASSET_LOADED, new ActionEventArgs(ht));
		// Removed after loading, so a later load attempt for this name is refused above.
		datamaps.Remove(loadedObject.name);
	}

	private IEnumerator FabricAssetLoad(GameObject go, string name)
	{
		yield return 0;
		if (FabricManager.Instance.gameObject != null)
		{
			FabricManager.Instance.LoadAsset(go, name);
		}
	}

	#endregion // Private Functions
}
