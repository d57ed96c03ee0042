/*
 * Implements IModule with fixed values: four folder names for extra datamaps, asset bundles, scene
 * bundles and language files, plus null for extra game modes and achievement observers.
 */
using QRCModuleInterface;

namespace DLC_0_EA
{
    public class Module : IModule
    {
        #region IModule Members

        public string AdditionalDatamapFolder
        {
            get { return "Datamaps"; }
        }

        public string AdditionalAssetBundleFolder
        {
            get { return "AssetBundles"; }
        }

        public string AdditionalSceneFolder
        {
            get { return "SceneBundles"; }
        }

        public string AdditionalLangFilesFolder
        {
            get { return "LangFiles"; }
        }

        /// <summary>
        /// Callers get null here, not an empty array, so no extra game modes are supplied.
        /// </summary>
        public AGameModeMeta[] AdditionalGameModes
        {
            get { return null; }
        }

        public IAchievementObserver[] AchievementObservers
        {
            get { return null; }
        }

        #endregion
    }
}
