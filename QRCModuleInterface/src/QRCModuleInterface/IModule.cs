using UnityEngine;

namespace QRCModuleInterface {
    /// <summary>
    /// Interface that every module entry point class has to implement.
    /// </summary>
    public interface IModule {

        /// <summary>
        /// Gets an array of additional game modes.
        /// </summary>
        /// <returns>An array of additional game modes.</returns>
        AGameModeMeta[] AdditionalGameModes { get; }

        /// <summary>
        /// Gets the additional data map folder.
        /// </summary>
        string AdditionalDatamapFolder { get; }

        /// <summary>
        /// Gets the additional asset bundle folder.
        /// </summary>
        string AdditionalAssetBundleFolder { get; }

        /// <summary>
        /// Gets the additional scene folder.
        /// </summary>
        string AdditionalSceneFolder { get; }

        /// <summary>
        /// Gets the additional languages file folder.
        /// </summary>
        string AdditionalLangFilesFolder { get; }

        /// <summary>
        /// Gets the achievement observer.
        /// </summary>
        IAchievementObserver[] AchievementObservers { get; }
    }
}
