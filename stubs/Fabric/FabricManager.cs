// Stand-in for the Fabric audio middleware: the manager singleton; components are found by name below it, loaded banks are kept by name.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public class FabricManager : MonoBehaviour
    {
        private static FabricManager instance;
        private readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static FabricManager Instance
        {
            get { return instance; }
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        public Component GetComponentByName(string name)
        {
            foreach (Component component in GetComponentsInChildren<Component>(true))
            {
                if (component.name == name)
                    return component;
            }
            return null;
        }

        public void LoadAsset(GameObject asset, string groupName)
        {
            if (asset != null)
                loaded[groupName + "_" + asset.name] = asset;
        }

        public void UnloadAsset(string name, bool destroy)
        {
            GameObject asset;
            if (loaded.TryGetValue(name, out asset))
            {
                loaded.Remove(name);
                if (destroy && asset != null)
                    Destroy(asset);
            }
        }
    }
}
