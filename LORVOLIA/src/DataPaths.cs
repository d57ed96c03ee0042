/*
 * Asset holding lists of paths for data maps, asset and scene bundles, language files and their
 * downloads, and modules.
 */
using System;
using UnityEngine;
 
[System.Serializable()]
public class DataPaths : ScriptableObject
{
	public string[] DataMapsPath;
	public string[] AssetBundlesPath;
	public string[] SceneBundlesPath;
	public string[] LangFilesPath;
	public string[] LangFilesDownloadURL;
	public string[] ModulesPath;
 
	public static readonly string DataPathsConfigAssetPath = "Assets/DataPathConfiguration.asset";
}
