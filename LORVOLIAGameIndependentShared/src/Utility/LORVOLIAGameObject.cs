using UnityEngine;

namespace LORVOLIA.GameIndependent.Shared.Utility
{
    /// <summary>
    /// GameObject helpers: searching a hierarchy, layers and collisions.
    /// </summary>
    public static class LORVOLIAGameObject
    {
        /// <summary>
        /// Logs every object in the hierarchy that holds a script which could not be loaded.
        /// </summary>
        public static void LogMissingScripts(GameObject go, string context)
        {
            if (go == null)
                return;

            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c == null)
                        DebugLog.DebugLog.Warn(context + ": missing script on " + t.name);
                }
            }
        }

        /// <summary>
        /// First object named name in go's hierarchy (go included); null if there is none.
        /// </summary>
        public static GameObject FindChildObject(GameObject go, string name, bool includeInactive = false)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(includeInactive))
            {
                if (t.name == name)
                    return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Nearest T on a parent of component (the component's own object not included).
        /// </summary>
        public static T FindFirstParent<T>(this Component component) where T : Component
        {
            for (Transform t = component.transform.parent; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return null;
        }

        public static int GetLayerMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                mask |= 1 << LayerMask.NameToLayer(layerName);
            }
            return mask;
        }

        /// <summary>
        /// Switches collisions between all colliders of the two hierarchies off (ignore) or on.
        /// </summary>
        public static void IgnoreCollision(GameObject a, GameObject b, bool ignore)
        {
            foreach (Collider colliderA in a.GetComponentsInChildren<Collider>(true))
            {
                foreach (Collider colliderB in b.GetComponentsInChildren<Collider>(true))
                {
                    Physics.IgnoreCollision(colliderA, colliderB, ignore);
                }
            }
        }

        /// <summary>
        /// Puts go and all its children into layer.
        /// </summary>
        public static void MoveToLayer(GameObject go, int layer)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// Enables or disables the colliders and renderers of every object in layer, so the
        /// objects can be switched on again later.
        /// </summary>
        public static void SetObjectsInLayerEnabled(int layer, bool enabled)
        {
            foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
            {
                if (go.layer != layer)
                    continue;

                foreach (Collider c in go.GetComponents<Collider>())
                    c.enabled = enabled;
                foreach (Renderer r in go.GetComponents<Renderer>())
                    r.enabled = enabled;
            }
        }
    }
}
