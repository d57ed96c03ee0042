using System;
using System.IO;
using UnityEngine.Hosting;

namespace LORVOLIA.Tests
{
    // The data folder a test works in: the engine stand-in is reset and Application.dataPath
    // (persistentDataPath under it) points at a fresh temporary folder.
    static class TestData
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lorvolia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Engine.Reset();
            Engine.SetPaths(dir, Path.Combine(dir, "user"));
            return dir;
        }
    }
}
