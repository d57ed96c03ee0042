/*
 * Tests scene loading through a LevelLoader subclass that exposes the keys of its scene-bundle
 * dictionary. Each test writes an empty .scenebundle file into a fresh data folder from
 * TestData.NewDataDir and starts a load. It then pumps Engine frames before checking
 * Application.loadedLevelName or which bundles the loader still holds.
 */
using System.Collections.Generic;
using System.IO;
using LORVOLIA.GameIndependent.Shared.LevelLoading;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class LevelLoaderTests
    {
        // The game's loader joins LevelLoader as a subclass (QRLevelLoader); this one shows the scene bundles it holds.
        class Loader : LevelLoader
        {
            /// <summary>
            /// A live view of the keys of the protected maSceneBundles dictionary, so it reflects
            /// whatever the loader holds when it is read.
            /// </summary>
            public ICollection<string> Bundles { get { return maSceneBundles.Keys; } }
        }

        // Writes <folder>/<scene>.scenebundle (an empty bundle: the engine stand-in serves any file).
        static string WriteBundle(string folder, string scene)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, scene + ".scenebundle"), new byte[0]);
            return folder;
        }

        [Fact]
        public void ASceneBundleInTheDefaultFolderUnderTheDataPathIsLoaded()
        {
            WriteBundle(Path.Combine(TestData.NewDataDir(), "SceneBundles"), "Menu");
            // No bundle location is set here, so the test expects the loader to find SceneBundles
            // under the data folder by itself.
            Loader loader = new GameObject("Loader").AddComponent<Loader>();

            loader.StartAdditiveSceneLoad("Menu", true);
            // The load completes over frames, so ten are pumped before the level name is read.
            Engine.Run(10);

            Assert.Equal("Menu", Application.loadedLevelName);
        }

        [Fact]
        public void TheTrackLoadingSceneLoadedWithNoScenePendingLeavesTheLoadedTrack()
        {
            string bundles = WriteBundle(Path.Combine(TestData.NewDataDir(), "Bundles"), "Track");
            Loader loader = new GameObject("Loader").AddComponent<Loader>();
            // Keeps the loader alive across both scene changes so its bundles can be read at the
            // end.
            Object.DontDestroyOnLoad(loader.gameObject);
            loader.AdditionalSceneBundleLocations = new[] { bundles + "/" };
            loader.StartLoadScene("Track_Loading", "Track", false, false);
            Engine.Run(10);
            Assert.Equal("Track", Application.loadedLevelName);

            // No StartLoadScene call is pending when Track_Loading loads again; the assertion
            // expects Track to remain the only bundle held.
            Application.LoadLevelAsync("Track_Loading");
            Engine.Run(10);

            Assert.Equal(new[] { "Track" }, loader.Bundles);
        }
    }
}
