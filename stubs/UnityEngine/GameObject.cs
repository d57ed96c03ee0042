// Stand-in for the Unity engine (4.x API): GameObject (components, activation, find by name/tag, messages, Unity-4 shortcut properties).
using System;
using System.Collections.Generic;
using UnityEngine.Hosting;

namespace UnityEngine
{
    /// <summary>
    /// Nothing in this stub checks the layer value, while Unity rejects layers outside 0 to 31.
    /// </summary>
    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject constructing;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        readonly Transform tr;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool unused)
        {
            this.name = name;
            tr = (Transform)CreateComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }

        /// <summary>
        /// The setter accepts any string, while Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag
        {
            get { return tagName; }
            set { tagName = value; }
        }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return !destroyed;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            activeSelfFlag = value;
            Engine.Sync(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetFlagRecursively(tr, state);
            Engine.Sync(this);
        }

        static void SetFlagRecursively(Transform t, bool state)
        {
            t.gameObject.activeSelfFlag = state;
            foreach (Transform c in t.children) SetFlagRecursively(c, state);
        }

        internal Component CreateComponent(Type type)
        {
            GameObject previous = constructing;
            constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { constructing = previous; }
            c.owner = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent is added here, while Unity also adds
            // the second and third types the attribute can name.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = CreateComponent(componentType);
            Engine.Sync(c as Behaviour, activeInHierarchy);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Array GetComponents(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) found.Add(c);
            return Engine.TypedArray(type, found);
        }

        public T[] GetComponents<T>() { return (T[])(object)GetComponents(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            Array all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? (Component)all.GetValue(0) : null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        internal Array GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            CollectInChildren(tr, type, includeInactive, found);
            return Engine.TypedArray(type, found);
        }

        static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Object> found)
        {
            GameObject go = t.gameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in t.children) CollectInChildren(child, type, includeInactive, found);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return (T[])(object)GetComponentsInChildren(typeof(T), includeInactive); }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, false); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, true); }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tr.parent != null || go.name != first || !go.activeInHierarchy) continue;
                    Transform t = slash < 0 ? go.tr : go.tr.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (rooted) return null;
                foreach (GameObject go in Engine.objects)
                {
                    if (go.name != first || !go.activeInHierarchy) continue;
                    Transform t = slash < 0 ? go.tr : go.tr.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined finds nothing here and gives null, unlike Unity, which throws
        /// for an undefined tag; FindGameObjectsWithTag below likewise gives an empty array in that
        /// case.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (go.tagName == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (go.tagName == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
