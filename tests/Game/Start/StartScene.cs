using System;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;

namespace LORVOLIA.Tests.Game.Start
{
    // What Unity's start scene holds for Game to start, built through the engine stand-in: the object
    // "LorvoliaGame" with QRLevelLoader, GUIManager, FeedbackSystem, QRCustomInputs and the AssetManager they
    // load through, and an object with Game whose editor fields are set before its Awake.
    public static class StartScene
    {
        public static string DataPath { get { return Application.dataPath; } }
        public static string UserPath { get { return Application.persistentDataPath; } }

        public static void NewFolders()
        {
            Engine.Reset();
            string root = Path.Combine(Path.GetTempPath(), "lv-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Data"));
            Engine.SetPaths(Path.Combine(root, "Data"), Path.Combine(root, "User"));
        }

        // Creates the scene's objects and runs the first frame (Game.Start); the command line is Game's.
        public static global::Game Run(params string[] commandLine)
        {
            LORVOLIACommandLine.Args = commandLine;
            GameObject client = new GameObject("LorvoliaGame");
            QRLevelLoader loader = client.AddComponent<QRLevelLoader>();
            loader.preloadBundles = new string[0];
            // The menu scene comes as a scene bundle; its content is what a test builds (Engine.LevelLoading).
            string bundles = Path.Combine(DataPath, "SceneBundles");
            Directory.CreateDirectory(bundles);
            File.WriteAllBytes(Path.Combine(bundles, "GUI_Main_Menu_Stage.scenebundle"), new byte[0]);
            loader.AdditionalSceneBundleLocations = new[] { bundles + "/" };
            client.AddComponent<GUIManager>();
            client.AddComponent<FeedbackSystem>();
            client.AddComponent<QRCustomInputs>();
            client.AddComponent<AssetManager>();

            GameObject main = new GameObject("MainGameObject");
            main.SetActive(false);
            global::Game game = main.AddComponent<global::Game>();
            game.DatamappingFolder = "Datamaps/";
            main.SetActive(true);
            Engine.Frame();
            return game;
        }
    }
}
