using System;
using System.IO;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine;
using UnityEngine.Hosting;

namespace LORVOLIA.Tests.Game.Start
{
    // The game as the start builds it (Program.BuildStartScene) on new temp data and user folders, with the
    // menu scene served as an (empty) scene bundle from the data folder.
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
            // The datamaps are read once per program; this test's program starts here.
            typeof(DataMapping).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // Builds the start scene and runs the first frame (Game.Start); the command line is Game's.
        public static global::Game Run(params string[] commandLine)
        {
            LORVOLIACommandLine.Args = commandLine;
            global::Game game = Program.BuildStartScene();

            string bundles = Path.Combine(DataPath, "SceneBundles");
            Directory.CreateDirectory(bundles);
            File.WriteAllBytes(Path.Combine(bundles, "GUI_Main_Menu_Stage.scenebundle"), new byte[0]);
            ((QRLevelLoader)UnityEngine.Object.FindObjectOfType(typeof(QRLevelLoader))).AdditionalSceneBundleLocations = new[] { bundles + "/" };

            Engine.Frame();
            return game;
        }
    }
}
