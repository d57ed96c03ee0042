using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Fabric;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.LevelLoading;

/// <summary>
/// Level loading component. Keeps track of and loads all assets and bundles for the scene to be loaded.
/// </summary>
public class QRLevelLoader : LevelLoader, IPreloadObserver
{
	/// <summary>
	/// The time in seconds after which the level loaded is, no matter what
	/// </summary>
	protected const float preloadTimeout = 20.0f;

	/// <summary>
	/// Bundles that contain objects which will be preloaded during the loading screen
	/// </summary>
	public string[] preloadBundles;
	
	public string LastLoadedLevel { get; private set; }
	
	/// <summary>
	/// if this is true the scenebundle is loaded completly and the scene can be loaded
	/// </summary>
	protected bool sceneloadReady = false;

	private bool mLoadCompleted = false;

	protected List<int> mPreloadAssets = null;

	protected List<int> mPreloaded = null;

	protected List<int> mAudioAssets = null;

	/* IPreloadObserver */
	
	void IPreloadObserver.PreloadedAsset (int key, bool success)
	{
		// Keys never requested, or already counted down, are ignored, so a repeated callback
		// cannot drive the count below zero.
		if (mPreloaded.Contains(key))
		{
			mPreloaded.Remove(key);
		}
		
		// Runs on failure too; a failed preload counts as finished so loading is never held back
		// by it.
		CheckIfComplete();
	}
    
	/* Event trigger */
	
	protected override void TriggerEventForSceneLoadStart()
	{
		DebugLog.Info("Start coroutine for pre-load");

		if (EventArgs == null)
		{
			EventArgs = new ActionEventArgs(new Hashtable());
		}

		// Reset here so completion cannot fire until the new scene bundle has finished loading.
		sceneloadReady = false;
		mLoadCompleted = false;

		// The coroutine starts now but yields one frame, so mPreloaded stays null until then.
		StartCoroutine(PreloadAssets());

		// unload the fabric before other stuff to avoid errors
		if(FabricManager.Instance != null)
			Destroy(FabricManager.Instance.gameObject);

		if (EventTypeToTriggerBeforeLoad != -1)
		{
			DebugLog.Info("Triggering event for scene load start");
			Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, EventTypeToTriggerBeforeLoad, EventArgs);
			EventTypeToTriggerBeforeLoad = -1;
		}

		Game.Instance.CustomInput.AllowMousePointer = true;
	}
	
	private IEnumerator PreloadAssets()
	{
		// Wait for level to be loaded
		yield return 0;

		// Preload wanted assets of level including remaining bundles and settings

		mPreloadAssets = CollectPreloadAssets();
		// Both lists start empty so CheckIfComplete can read their counts before any audio is
		// collected.
		mPreloaded = new List<int>();
		mAudioAssets = new List<int>();

		if (mPreloadAssets != null)
		{
			// mPreloaded is the countdown copy; mPreloadAssets keeps the full requested set.
			mPreloaded.AddRange(mPreloadAssets);
	
			for (int i = 0; i < mPreloadAssets.Count; i++)
			{
				AssetManager.Instance.PreloadGameObject(mPreloadAssets[i], this);
			}
		}
	}
	
	protected override void TriggerEventForSceneLoadComplete ()
	{
		//unload unused bundles
		foreach (var bundle in maSceneBundles.Values)
			if (bundle!=null)
				bundle.Unload(false);
		// Bundles are unloaded with false so objects already taken from them stay alive.
		maSceneBundles.Clear();
		
		// Set volume of fabric components
		if (FabricManager.Instance != null)
		{
			foreach (string k in GUI_AudioConfig.Volumes.Keys)
			{
				// Components are looked up by the manager's own name plus the volume key.
				Fabric.Component audioSource = FabricManager.Instance.GetComponentByName(FabricManager.Instance.name + k);
				
				if (audioSource != null)
				{
					audioSource.SetVolume(GUI_AudioConfig.Volumes[k]);
				}
			}
		}
		
		Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.AUDIOASSET_LOADED, HandleAudioLoaded);
		
		DebugLog.Info("Start coroutine for audio load");
		StartCoroutine(LoadSceneAudioAssets());
		// Safety net: after 20 seconds without progress the level is declared loaded anyway.
		Invoke("HandlePreloadTimeOut", preloadTimeout);
	}
    
	/// <summary>
	/// Loads all static audio assets of the scene.
	/// </summary>
	private IEnumerator LoadSceneAudioAssets()
	{
		// Wait for assets to be preloaded
		yield return 0;

		UnityEngine.Random.seed =  Mathf.RoundToInt(Time.time);

		mAudioAssets = new List<int>();

		// Ids are deduplicated across all loaders first, so one finished-audio event clears an id
		// shared by several loaders.
		List<AudioAssetLoader> audioLoaders = FindSceneObjectsOfType(typeof(AudioAssetLoader)).OfType<AudioAssetLoader>().ToList();

		foreach (AudioAssetLoader al in audioLoaders)
		{
			List<int> ids = al.CollectAudioAssets();
			foreach (int i in ids)
			{
				if (!mAudioAssets.Contains(i)) mAudioAssets.Add(i);
			}
		}
		foreach (AudioAssetLoader al in audioLoaders)
		{
			al.LoadAudioAssets();
		}

		// The third completion condition; the other two are the empty preload and audio lists.
		sceneloadReady = true;

		// With no audio ids nothing would ever call CheckIfComplete, so it is called once here.
		CheckIfComplete();	//in case no audio assets were loaded
	}

	/// <summary>
	/// triggers the after-load event to indicate scene loading has finished
	/// </summary>
	private void TriggerCompleteEvent()
	{
		mLoadCompleted = true;
		Resources.UnloadUnusedAssets();
		// Runs before the after-load event so the freed memory is reclaimed before gameplay
		// starts.
		GC.Collect();
		
		Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.AUDIOASSET_LOADED, HandleAudioLoaded);

		// Trigger event that everything is done.
		DebugLog.Info("Triggering event for scene load complete: " + msSceneLoading);
		EventArgs.Data["LevelName"] = msSceneLoading;
		LastLoadedLevel = msSceneLoading;
		// Cleared after copying to LastLoadedLevel; the event data keeps the name for listeners.
		msSceneLoading = string.Empty;
		Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, EventTypeToTriggerAfterLoad, EventArgs);
		// Reset to -1 so the after-load event fires only once per load.
		EventTypeToTriggerAfterLoad = -1;
	}

	protected override void UpdateDuringLoad()
	{
		Hashtable ht = new Hashtable();
		ht.Add("LoadingProgress", LoadingProgress);
		Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.UPDATE_LOADING_OVERLAY, new ActionEventArgs(ht));
	}

	protected List<int> CollectPreloadAssets ()
	{
		List<int> assets = new List<int>();

		foreach (string bName in preloadBundles)
		{
			// Every data map whose bundle name matches is preloaded, with each template id added
			// once.
			List<IDataMap> maps = DataMapping.Instance.GetDataMappings().Values.Where(p => p.GetBundleName() == bName ).ToList();
			foreach (IDataMap map in maps)
			{
				if (!assets.Contains(map.GetTemplateID()))
					assets.Add(map.GetTemplateID());
			}
		}

		//add all parts needed by the player ship
		if (Game.Instance.ShipInfo!=null)
		{
			int id_main = Game.Instance.ShipInfo.MainWeaponID;
			PrimaryWeapons_DataMap dmap = DataMapping.Instance.GetAssetDataMappingForID(id_main) as PrimaryWeapons_DataMap;
			// Only the munition type of the main weapon is added; other ship parts are not
			// preloaded here.
			if (dmap!=null && !assets.Contains(dmap.GetMunitionstyp()))
				assets.Add(dmap.GetMunitionstyp());
		}

		return assets;
	}
    
	/// <summary>
	/// Executed when an audio source id finished loading.
	/// </summary>
	private void HandleAudioLoaded(object sender, ActionEventArgs args)
	{
		if (args != null && args.Data != null && args.Data.ContainsKey("ID"))
		{
			int id = (int)args.Data["ID"];
			if (mAudioAssets.Contains(id))
			{
				mAudioAssets.Remove(id);
			}
		}
		
		CheckIfComplete();
	}
    
	private void CheckIfComplete()
	{
		// Every progress report restarts the timeout, so it measures 20 seconds of inactivity, not
		// total load time.
		CancelInvoke("HandlePreloadTimeOut");

		if (mLoadCompleted)
			return;

		if (mPreloaded.Count <= 0 && mAudioAssets.Count <= 0 && sceneloadReady)
		{
			TriggerCompleteEvent();
		}
		else
		{
			Invoke("HandlePreloadTimeOut", preloadTimeout);
		}
	}
    
	private void HandlePreloadTimeOut()
	{
		DebugLog.Warn("(Pre)Loading-Timeout!");

		string text = "Waiting for these Preloads: ";

		foreach (int i in mPreloaded)
		{
			text += i + " ";
		}
		DebugLog.Warn(text);

		text = "Waiting for these Audio Assets: ";

		foreach (int i in mAudioAssets)
		{
			text += i + " ";
		}
		DebugLog.Warn(text);

		// Completion is forced even with ids still pending; they are only logged above.
		TriggerCompleteEvent();
	}
}
