// Stand-in for the Unity engine (4.x API): Resources, TextAsset, AssetBundle and WWW — files are read, no engine assets exist.
using System;
using System.IO;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only TextAssets come back, read from dataPath/Resources with .bytes or .txt added;
            // Unity loads any asset type.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in new[] { ".bytes", ".txt" })
            {
                string file = Path.Combine(Engine.dataPath, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            }
            return null;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return typeof(Object).IsAssignableFrom(systemTypeInstance) ? (Object[])Array.CreateInstance(systemTypeInstance, 0) : new Object[0];
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public byte[] bytes { get { return data; } }
    }

    public sealed class AssetBundle : Object
    {
        internal AssetBundle(string name) { this.name = name; }

        /// <summary>
        /// Both mainAsset and Load give null here; Unity returns the bundle's assets.
        /// </summary>
        public Object mainAsset { get { return null; } }
        public Object Load(string name, Type type) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public sealed class WWW : IDisposable
    {
        readonly string url;
        readonly byte[] data = new byte[0];
        readonly string errorText;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                errorText = "Unsupported URL (only file:// is served): " + url;
                return;
            }
            string path = Uri.UnescapeDataString(url.Substring(7));
            if (!path.StartsWith("/") && path.IndexOf('/') > 0) path = path.Substring(path.IndexOf('/'));
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else errorText = "Couldn't open file " + path;
        }

        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return errorText; } }
        public byte[] bytes { get { return data; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (errorText != null) return null;
                if (bundle == null) bundle = new AssetBundle(Path.GetFileNameWithoutExtension(url));
                return bundle;
            }
        }

        public void Dispose() { }
    }
}
