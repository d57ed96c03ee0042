/*
 * Finds plug-in modules by loading each DLL in every module subfolder of the data and persistent
 * folders, then creating each exported IModule class found in it. The modules' contributions are
 * then wired into the game. Their datamap folders are appended to DataMapping. Their game mode
 * metas and achievement observers are gathered into lists. Their asset bundle and scene folders
 * are placed ahead of the paths already held by AssetManager and the level loader. Both
 * constructors do all of this once through Init, and GetLangFilePaths later builds language folder
 * paths from the same module-to-folder map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using UnityEngine;

using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class ModuleManager
{
	/// <summary>
	/// Keys are module instances; each value is the subfolder the module's DLL was loaded from,
	/// which every later step joins with the module's relative folder names.
	/// </summary>
	private Dictionary<IModule, string> foundModulesAndPaths;
	private List<AGameModeMeta> foundGameModeMetaInf;
	private List<IAchievementObserver> foundAchievementObservers;

	/// <summary>
	/// Modules are found as public, non-abstract classes implementing IModule.
	/// </summary>
	private Type interfaceType = typeof(IModule);

	/// <summary>
	/// With no folder given, a folder named Modules is searched under both roots.
	/// </summary>
	public ModuleManager()
	{
		Init("Modules");
	}

	public ModuleManager(string modulesFolder)
	{
		Init(modulesFolder);
	}

	public Dictionary<IModule, string> FoundModulesAndPaths
	{
		get
		{
			return foundModulesAndPaths;
		}
	}

	public List<AGameModeMeta> FoundGameModeMetaInfo
	{
		get
		{
			return foundGameModeMetaInf;
		}
	}

	public List<IAchievementObserver> FoundAchievementObservers
	{
		get
		{
			return foundAchievementObservers;
		}
	}

	private void Init(string folderName)
	{
		foundModulesAndPaths = new Dictionary<IModule, string>();
		foundGameModeMetaInf = new List<AGameModeMeta>();
		foundAchievementObservers = new List<IAchievementObserver>();
		// Order matters: modules must be found before their datamaps, lists and paths are gathered
		// from them, and the lists read the parameter maps the modules' datamaps add.
		InitModules(folderName);
		LoadDatamaps();
		PopulateLists();
		SetAssetBundlePaths();
		SetSceneBundlePaths();
	}

	private void InitModules(string folderName)
	{
		// Both the shipped data folder and the persistent folder are searched, each with one
		// subfolder per module.
		string[] directories = { 
			Path.Combine(Application.dataPath, folderName), 
			Path.Combine(Application.persistentDataPath, folderName)
		};

		foreach (string directory in directories)
		{
			if (!Directory.Exists(directory))
			{
				Debug.LogWarning(directory + " doesn't exist, skipping.");
				continue;
			}
			
			// Only direct subfolders are scanned, and GetFiles reads only their top level, so DLLs
			// lying in the root or nested deeper are not loaded.
			string[] subDirectories = Directory.GetDirectories(directory);
			
			foreach (string subDir in subDirectories)
			{
				string[] dllFiles = Directory.GetFiles(subDir, "*.dll");
				// A subfolder holding several DLLs maps every module from them to that same
				// folder.
				foreach (string dllFile in dllFiles)
				{
					ExamineDll(subDir, dllFile);
				}
			}
		}
	}

	/// <summary>
	/// A failure while loading the assembly or listing its types is caught here and skips the whole
	/// DLL, while a failure creating a single type is caught inside CreateInstance and the loop
	/// continues.
	/// </summary>
	private void ExamineDll(string sd, string fileName)
	{
		Debug.Log("Examining file " + fileName);
		
		try
		{
			Assembly dllAssembly = Assembly.LoadFrom(fileName);
			foreach (Type type in dllAssembly.GetExportedTypes())
			{
				// IsAssignableFrom also accepts classes that get IModule through a base class;
				// interfaces and abstract classes are filtered out because they cannot be created.
				if (interfaceType.IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
				{
					CreateInstance(sd, type);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Cannot get type from assembly " + fileName + ", reason:" + e.GetType() + ": " + e.Message);
		}
	}

	private void CreateInstance(string sd, Type type)
	{
		try
		{
			Debug.Log("Found class " + type.ToString() + " implementing " + interfaceType.ToString() + ". Trying to create instance...");
			// Needs a public parameterless constructor; failures are logged and the type is
			// skipped.
			object instantiatedType = Activator.CreateInstance(type);
			IModule instantiatedInterface = instantiatedType as IModule;
			// The result is always an IModule after the filter in ExamineDll, so this check only
			// guards the cast.
			if (instantiatedInterface != null)
			{
				// The module's folder is stored so its relative subfolders can be resolved later.
				foundModulesAndPaths.Add(instantiatedInterface, sd);
				Debug.Log(string.Format("Instantiated a {0} and added it to list.", type.ToString()));
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Cannot instantiate type " + type + ", reason:" + e.GetType() + ": " + e.Message);
		}
	}

	private void PopulateLists()
	{
		var igmpMaps = DataMapping.Instance.GetAllDataMapsForType<IGameModeParameters_DataMap>().OfType<IDataMap>().ToList();
		// These maps already include entries appended from module datamap folders, since
		// LoadDatamaps runs earlier.
		GameModeParameter.Defaults = igmpMaps;

		foreach (IModule module in foundModulesAndPaths.Keys)
		{
			// Modules that return null here contribute nothing and do not cause an error.
			if (module.AdditionalGameModes != null)
			{
				foundGameModeMetaInf.AddRange(module.AdditionalGameModes);
			}
			
			if (module.AchievementObservers != null)
			{
				foundAchievementObservers.AddRange(module.AchievementObservers);
			}
		}

		// Duplicates across modules are removed using the type's equality.
		foundGameModeMetaInf = foundGameModeMetaInf.Distinct().ToList();
	}

	private void LoadDatamaps()
	{
		// Forces the base data maps to load before module folders are appended to them.
		DataMapping.Instance.GetDataMappings();

		foreach (KeyValuePair<IModule, string> modulePair in foundModulesAndPaths)
		{
			if (modulePair.Key.AdditionalDatamapFolder != null)
			{
				// Paths are joined with "/" and end in a slash; a module in .../Modules/Foo with
				// datamap folder Data gives .../Modules/Foo/Data/.
				string sd = modulePair.Value + "/" + modulePair.Key.AdditionalDatamapFolder + "/";
				try
				{
					DataMapping.Instance.AppendFromDirectory(sd);
				}
				catch (Exception ex)
				{
					// A failing folder is only logged, so the remaining modules' datamaps are
					// still appended.
					Debug.LogError("Error while appending datamaps: " + (ex != null ? ex.Message : "unknown error"));
				}
			}
		}
	}

	private void SetAssetBundlePaths()
	{
		List<string> pathsToAssetBundles = new List<string>();

		foreach (KeyValuePair<IModule, string> modulePair in foundModulesAndPaths)
		{
			if (modulePair.Key.AdditionalAssetBundleFolder != null)
			{
				// Module folders come first, followed by the paths already configured.
				string sd = modulePair.Value + "/" + modulePair.Key.AdditionalAssetBundleFolder + "/";
				pathsToAssetBundles.Add(sd);
			}
		}

		// For module folders A and B and an existing path X, the new array is A, B, X, so module
		// folders are listed before the configured ones.
		pathsToAssetBundles.AddRange(AssetManager.Instance.AdditionalPathsToAssetBundles);
		AssetManager.Instance.AdditionalPathsToAssetBundles = pathsToAssetBundles.ToArray();
	}

	private void SetSceneBundlePaths()
	{
		List<string> pathsToAssetBundles = new List<string>();

		foreach (KeyValuePair<IModule, string> modulePair in foundModulesAndPaths)
		{
			if (modulePair.Key.AdditionalSceneFolder != null)
			{
				string sd = modulePair.Value + "/" + modulePair.Key.AdditionalSceneFolder + "/";
				pathsToAssetBundles.Add(sd);
			}
		}

		// Scene folders follow the same pattern: module folders first, then the locations the
		// level loader already had.
		pathsToAssetBundles.AddRange(Game.Instance.Levelloader.AdditionalSceneBundleLocations);
		Game.Instance.Levelloader.AdditionalSceneBundleLocations = pathsToAssetBundles.ToArray();
	}

	/// <summary>
	/// Builds a new list on each call in the same path form as the other folders, and returns an
	/// empty list when no module names a language folder.
	/// </summary>
	public List<string> GetLangFilePaths()
	{
		List<string> paths = new List<string>();

		foreach (KeyValuePair<IModule, string> modulePair in foundModulesAndPaths)
		{
			if (modulePair.Key.AdditionalLangFilesFolder != null)
			{
				paths.Add(modulePair.Value + "/" + modulePair.Key.AdditionalLangFilesFolder + "/");
			}
		}

		return paths;
	}
}
