/*
 * Supplies this assembly's content to the host through IModule: the game modes found by
 * reflection, folder names for asset bundles, scene bundles and language files, and three
 * achievement observers. The static constructor runs once and caches constructors, so each later
 * read of AdditionalGameModes only has to invoke them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using QRCModuleInterface;

namespace QRCCoreMod
{
    public class CoreModule : IModule
    {
		private static ConstructorInfo[] gameModesMetas;

		static CoreModule()
		{
			// Finds every non-abstract subclass of AGameModeMeta in this assembly. It sorts them
			// by type name so the game modes come back in a stable order, then keeps each one's
			// public parameterless constructor.
			Assembly assembly = typeof(CoreModule).Assembly;
			Type[] types = assembly.GetTypes();
			var metasTypes = from t in types where t.IsSubclassOf(typeof(AGameModeMeta)) && !t.IsAbstract
				orderby t.Name select t;

			gameModesMetas = (from type in metasTypes select type.GetConstructor(new Type[] { })).Cast<ConstructorInfo>().ToArray();
		}

		public AGameModeMeta[] AdditionalGameModes
        {
			get
            {
				List<AGameModeMeta> additionalGameModes = new List<AGameModeMeta>();
				// Every read builds new meta instances, so two reads never return the same
				// objects.
				foreach (ConstructorInfo gameModeMeta in gameModesMetas)
				{
					additionalGameModes.Add((AGameModeMeta) gameModeMeta.Invoke(null));
				}

				return additionalGameModes.ToArray();
			}
        }

        public string AdditionalDatamapFolder
        {
            get
            {
                return null;
            }
        }

        public string AdditionalAssetBundleFolder
        {
            get
            {
                return "AssetBundles";
            }
        }

        public string AdditionalSceneFolder
        {
            get
            {
                return "SceneBundles";
            }
        }

        public string AdditionalLangFilesFolder
        {
            get
            {
                return "LangFiles";
            }
        }

        public IAchievementObserver[] AchievementObservers
        {
			get
            {
				// A new array of new observers is built on every read.
				return new IAchievementObserver[]
                {
					new KillsByManufacturerObserver(),
					new WinsByManufacturerObserver(),
					new WinsByTrackObserver(),
                };
            }
        }
    }
}
