/*
 * A lazily created singleton mapper that loads data maps on first use. It reads each asset first
 * as a .bytes file on disk and, failing that, from Unity Resources. The constructor builds the
 * tables and runs a loader over DatamapsPath under Application.dataPath. AppendFromDirectory runs
 * another loader over any directory, and while it runs the appending flag changes how file paths
 * are built and quiets error logs.
 */
using System;
using System.IO;
using LORVOLIA.GameIndependent.Shared.DebugLog;

namespace LORVOLIA.GameIndependent.Shared.DataMapping
{
    public class DataMapping : AssetMapper
    {
        protected DataMapping()
        {            
            // The base class leaves both tables null, so they must exist before the loader starts
            // adding records.
            this.m_aDataMappings = new System.Collections.Generic.Dictionary<int, IDataMap>();
            this.m_aQuickLookUp = new System.Collections.Generic.Dictionary<System.Type, System.Collections.Generic.List<int>>();
            UnityEngine.Debug.Log(String.Format("Instantiating DataMapping with datapath {0}{1}", 
                UnityEngine.Application.dataPath, DatamapsPath));
            // DatamapsPath is read here, so it must be set before the first Instance access.
            // Changing it later does not reload anything.
            BinaryDataMapLoader loader = new BinaryDataMapLoader(DatamapsPath);
            loader.Load(this);
        }

        public override void AppendFromDirectory(string path)
        {
            // While this is set, asset paths are taken as given rather than under
            // Application.dataPath, and missing files are not logged as errors.
            appending = true;
            UnityEngine.Debug.Log("Appending from " + path);
            BinaryDataMapLoader loader = new BinaryDataMapLoader(path);
            loader.Load(this);
            appending = false;
        }

        public override System.Reflection.Assembly GetDatamapAssembly()
        {
            // Assembly-CSharp is the name of Unity's default script assembly, which the loader
            // scans for _DataMap types.
            return System.Reflection.Assembly.Load(new System.Reflection.AssemblyName("Assembly-CSharp"));
        }

        public override void Log(string line)
        {
            LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Info(line);
        }

        public override void LogWarning(string line)
        {
            LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Warn(line);
        }

        public override void LogError(string line)
        {
            LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Error(line);
        }

        /// <summary>
        /// For example, outside appending, resName Datamaps/Weapon.bdm reads Application.dataPath
        /// plus /Datamaps/Weapon.bdm.bytes, and falls back to the Resources key
        /// Datamaps/Weapon.bdm.
        /// </summary>
        public override byte[] GetDataMapAssetData(string resName)
        {
            byte[] result = null;
            string path = null;
            if (appending)
            {
                path = resName + ".bytes";
            }
            else
            {
                path = UnityEngine.Application.dataPath + "/" + resName + ".bytes";
            }
            try
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    result = new byte[fs.Length];
                    // A short read is treated like a missing file and sends the lookup to
                    // Resources.
                    int retval = fs.Read(result, 0, (int)fs.Length);
                    if (retval != fs.Length)
                        result = null;
                }
            }
            catch(Exception e)
            {
                if(appending == false)
                    DebugLog.DebugLog.Error("Could not load datamap asset data for " + resName, e);

                result = null;
            }

            //if fail, load from resources
            if (result == null)
            {
                if(appending == false)
                    DebugLog.DebugLog.Info("Could not load data map file " + path + ", will try to load from resources");

                object obj = UnityEngine.Resources.Load(resName);

                // Only a TextAsset is accepted. Any other asset type under that key counts as not
                // found.
                UnityEngine.TextAsset txtAsset = obj as UnityEngine.TextAsset;
                if (txtAsset != null)
                    result = txtAsset.bytes;
            }
            else
            {
                DebugLog.DebugLog.Debug("Loaded data map file " + path);
            }

            if (result == null)
            {
                if(appending == false)
                    DebugLog.DebugLog.Error("Could not load data map file " + resName + " from resources either");
            }

            return result;
        }

        public static String DatamapsPath = "";

        public static DataMapping Instance
        {
            get 
            {
                if(mInstance == null)
                {
                    mInstance = new DataMapping();
                }
                return mInstance;
            }
        }

        private bool appending = false;

        private static DataMapping mInstance;
    }
}
