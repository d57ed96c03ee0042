// Stand-in for the Unity engine (4.x API): the host (UnityEngine.Hosting) — world registry, frame loop, messages, coroutines, Invoke, destroy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Hosting
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> assets = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<LevelLoad> pendingLoads = new List<LevelLoad>();
        static readonly List<string> levelNames = new List<string> { "" };
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static float time, fixedTime, realTime, levelLoadTime, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static bool inFixedStep;
        internal static int frameCount, fixedCount, loadedLevel;
        internal static string loadedLevelName = "";
        internal static string dataPath = "", persistentDataPath = "";
        static bool quitSent;

        /// <summary>Seconds one frame advances Time.time (scaled by Time.timeScale).</summary>
        public static float FrameTime = 0.02f;

        /// <summary>True once Application.Quit() was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Raised when a level is loaded, after the old scene is destroyed and before OnLevelWasLoaded (Reset drops the handlers).</summary>
        public static event Action<string> LevelLoading;

        class Invocation { public MonoBehaviour owner; public string name; public float at, repeat; }
        class LevelLoad { public string name; public bool additive; public AsyncOperation op; }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (Object o in assets) o.destroyed = true;
            objects.Clear();
            assets.Clear();
            pendingDestroys.Clear();
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
            invokes.Clear();
            pendingLoads.Clear();
            levelNames.Clear();
            levelNames.Add("");
            time = fixedTime = realTime = levelLoadTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            FrameTime = 0.02f;
            frameCount = fixedCount = loadedLevel = 0;
            inFixedStep = false;
            loadedLevelName = "";
            QuitRequested = quitSent = false;
            LevelLoading = null;
            InputState.Clear();
            Application.logCallback = null;
            PlayerPrefs.Clear();
        }

        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Engine.dataPath = dataPath;
            Engine.persistentDataPath = persistentDataPath;
            PlayerPrefs.Clear();
        }

        public static int Run(int maxFrames)
        {
            int n = 0;
            while (!QuitRequested && (maxFrames <= 0 || n < maxFrames))
            {
                Frame();
                n++;
            }
            return n;
        }

        public static void Frame()
        {
            frameCount++;
            // Each frame advances by the fixed FrameTime, and realTime by FrameTime unscaled, so
            // both clocks are deterministic; Unity measures real elapsed time for them.
            float dt = FrameTime * timeScale;
            time += dt;
            realTime += FrameTime;
            InputState.BeginFrame();

            ForLive(b => { if (!b.started) { b.started = true; CallMessage(b, "Start"); } });

            // At most 50 fixed steps run in one frame, and the check below then drops any backlog
            // by setting fixedTime to time; Unity caps catch-up by its maximum allowed timestep
            // instead.
            for (int steps = 0; fixedTime + fixedDeltaTime <= time + 1e-5f && steps < 50; steps++)
            {
                fixedTime += fixedDeltaTime;
                fixedCount++;
                inFixedStep = true;
                try
                {
                    ForLive(b => { if (b.started) CallMessage(b, "FixedUpdate"); });
                    ResumeCoroutines(Coroutine.Phase.Fixed);
                }
                finally { inFixedStep = false; }
            }
            if (fixedTime + fixedDeltaTime <= time) fixedTime = time;

            ForLive(b => { if (b.started) CallMessage(b, "Update"); });
            ResumeCoroutines(Coroutine.Phase.Update);
            RunInvokes();
            ForLive(b => { if (b.started) CallMessage(b, "LateUpdate"); });
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);

            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
                if (d.Value <= time + 1e-4f)
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.Key);
                }

            // Each queued load, async or not, finishes here at the end of the frame it was asked
            // in, so its AsyncOperation is done by the next frame; Unity's LoadLevelAsync can take
            // several frames.
            while (pendingLoads.Count > 0)
            {
                LevelLoad load = pendingLoads[0];
                LoadNow(load);
                pendingLoads.Remove(load);
            }

            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                ForAwake(b => CallMessage(b, "OnApplicationQuit"));
                PlayerPrefs.Save();
            }
        }

        // ---- world and activation ----

        static void ForLive(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.live && !b.destroyed && b.owner.activeInHierarchy) action(b);
                }
            }
        }

        static void ForAwake(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.awoken && !b.destroyed) action(b);
                }
        }

        /// Brings Awake/OnEnable/OnDisable of the behaviours below go in line with their active and enabled state.
        internal static void Sync(GameObject go)
        {
            if (!go.destroyed) SyncTree(go.transform, go.activeInHierarchy);
        }

        static void SyncTree(Transform t, bool active)
        {
            GameObject go = t.gameObject;
            foreach (Component c in go.components.ToArray())
                Sync(c as Behaviour, active);
            foreach (Transform child in t.children.ToArray())
                SyncTree(child, active && child.gameObject.activeSelfFlag);
        }

        /// One behaviour alone, as AddComponent and enabled touch only theirs (an Awake adding a component does not
        /// run its own OnEnable before it returns).
        internal static void Sync(Behaviour b, bool active)
        {
            if (b == null || b.destroyed) return;
            if (active && !b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake");
            }
            bool shouldLive = active && b.enabledFlag && b.awoken && b.owner.activeInHierarchy && !b.destroyed;
            if (shouldLive && !b.live)
            {
                b.live = true;
                CallMessage(b, "OnEnable");
            }
            else if (!shouldLive && b.live)
            {
                b.live = false;
                CallMessage(b, "OnDisable");
            }
        }

        internal static Array TypedArray(Type type, List<Object> items)
        {
            Array array = Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
            return array;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float at)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                DestroyTree(go);
                go.transform.SetParentRaw(null);
            }
            else if (comp is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (comp != null)
            {
                DestroyComponent(comp);
                if (comp.owner != null) comp.owner.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
                assets.Remove(obj);
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            go.transform.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.live)
                {
                    b.live = false;
                    CallMessage(b, "OnDisable");
                }
                if (b.awoken) CallMessage(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- messages by reflection ----

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) { found = m; break; }
                    if (n <= 1 && found == null) found = m;
                }
            }
            methods[key] = found;
            return found;
        }

        static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// Calls a Unity message (no argument, or the one given) when the type declares it; an IEnumerator result runs as a coroutine.
        internal static void CallMessage(Object target, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(target.GetType(), name, hasArg);
            if (m == null) return;
            IEnumerator routine = Invoke(target, m, arg) as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null) StartCoroutine(mb, routine, name);
        }

        internal static object CallMethod(MonoBehaviour target, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, hasArg);
            if (m == null)
            {
                Debug.LogError("Method '" + name + "' not found on " + target.GetType().Name);
                return null;
            }
            return Invoke(target, m, arg);
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
        {
            List<GameObject> targets = new List<GameObject>();
            if (broadcast) Collect(go.transform, targets);
            else targets.Add(go);
            bool received = false;
            foreach (GameObject target in targets)
                foreach (Component c in target.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo m = FindMethod(c.GetType(), name, hasArg);
                    if (m == null) continue;
                    received = true;
                    IEnumerator routine = Invoke(c, m, arg) as IEnumerator;
                    if (routine != null) StartCoroutine((MonoBehaviour)c, routine, name);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            if (!t.gameObject.activeInHierarchy) return;
            into.Add(t.gameObject);
            foreach (Transform c in t.children) Collect(c, into);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.owner == null || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner != owner) continue;
                if (methodName != null && c.methodName != methodName) continue;
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.yieldFrame = frameCount;
                c.yieldFixed = fixedCount;
                WaitForSeconds wait = y as WaitForSeconds;
                c.resumeAt = wait != null ? time + wait.seconds : 0f;
                c.phase = y is WaitForFixedUpdate ? Coroutine.Phase.Fixed : y is WaitForEndOfFrame ? Coroutine.Phase.EndOfFrame : Coroutine.Phase.Update;
                return;
            }
        }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                if (c.owner.destroyed || !c.owner.owner.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    continue;
                }
                if (c.phase != phase || !Ready(c)) continue;
                Step(c);
                if (c.done) coroutines.Remove(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.phase == Coroutine.Phase.Fixed) return fixedCount > c.yieldFixed;
            if (c.phase == Coroutine.Phase.EndOfFrame) return frameCount >= c.yieldFrame;
            if (frameCount <= c.yieldFrame) return false;
            object y = c.waitFor;
            if (y is WaitForSeconds) return time + 1e-4f >= c.resumeAt;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (y is WWW) return ((WWW)y).isDone;
            return true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, name = name, at = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == owner && (name == null || i.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Exists(i => i.owner == owner && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.at > time + 1e-4f) continue;
                if (i.repeat > 0f) i.at += i.repeat;
                else invokes.Remove(i);
                CallMethod(i.owner, i.name, null, false);
            }
        }

        // ---- level loading ----

        internal static AsyncOperation QueueLevel(string name, bool additive)
        {
            LevelLoad load = new LevelLoad { name = name, additive = additive, op = new AsyncOperation() };
            pendingLoads.Add(load);
            return load.op;
        }

        internal static string LevelName(int index) { return index >= 0 && index < levelNames.Count ? levelNames[index] : index.ToString(); }

        internal static bool LoadingLevel { get { return pendingLoads.Count > 0; } }

        static void LoadNow(LevelLoad load)
        {
            if (!load.additive)
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            int index = levelNames.IndexOf(load.name);
            // A name not seen before is accepted and given the next index; Unity refuses a level
            // that is not in the build settings.
            if (index < 0)
            {
                index = levelNames.Count;
                levelNames.Add(load.name);
            }
            // No scene objects are created from the level; only its name, index and load time are
            // recorded and LevelLoading is raised, where Unity would instantiate the level's
            // contents.
            loadedLevelName = load.name;
            loadedLevel = index;
            levelLoadTime = time;
            Action<string> handler = LevelLoading;
            if (handler != null) handler(load.name);
            load.op.Finish();
            if (!load.additive) ForLive(b => CallMessage(b, "OnLevelWasLoaded", index, true));
        }
    }
}
