// Stand-in for the Unity engine (4.x API): Object (naming, destroy, instantiate, find, null-equality), ScriptableObject, UnityException, SendMessageOptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && c.owner != null ? c.owner.name : objectName; }
            set { Component c = this as Component; if (c != null && c.owner != null) c.owner.name = value; else objectName = value ?? ""; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (Object o in Engine.assets)
                if (!o.destroyed && type.IsInstanceOfType(o)) found.Add(o);
            return typeof(Object).IsAssignableFrom(type) ? (Object[])Engine.TypedArray(type, found) : found.ToArray();
        }

        public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.objectName = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPositionRaw = place ? position : source.transform.position;
            clone.transform.localRotationRaw = place ? rotation : source.transform.rotation;
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            Engine.Sync(clone);
            return go != null ? clone : (Object)map[comp];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, true);
            map[source] = clone;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelfFlag = source.activeSelfFlag;
            Transform st = source.transform, ct = clone.transform;
            map[st] = ct;
            ct.SetParentRaw(parent);
            ct.localPositionRaw = st.localPositionRaw;
            ct.localRotationRaw = st.localRotationRaw;
            ct.localScaleRaw = st.localScaleRaw;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = clone.CreateComponent(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                map[c] = cc;
            }
            foreach (Transform child in st.children.ToArray())
                CloneTree(child.gameObject, ct, map);
            return clone;
        }

        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        static readonly object skip = new object();

        // Unity copies what it serialises: public or [SerializeField] fields of plain, engine, [Serializable] or list types;
        // engine components are copied whole. References into the cloned tree are pointed at the copies.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (Array.IndexOf(coreTypes, t) >= 0) continue;
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from), mapped;
                    if (engineType)
                        f.SetValue(to, value is Object && map.TryGetValue(value, out mapped) ? mapped : value);
                    else if (Serialized(f) && (value = CloneValue(value, map, 0)) != skip)
                        f.SetValue(to, value);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null value stays null in the copy. Unity's serialiser never keeps null for a List,
            // array or [Serializable] class field, so Unity's copy gets an empty or newly
            // constructed value there instead.
            if (value == null) return null;
            Type type = value.GetType();
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            if (value is string || type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Object).Assembly) return value;
            if (depth > 8) return skip;
            if (type.IsArray)
            {
                Array src = (Array)value;
                if (src.Rank != 1) return skip;
                Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object item = CloneValue(src.GetValue(i), map, depth + 1);
                    if (item == skip) return skip;
                    dst.SetValue(item, i);
                }
                return dst;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object copy = CloneValue(item, map, depth + 1);
                    if (copy == skip) return skip;
                    list.Add(copy);
                }
                return list;
            }
            if (!type.IsSerializable || type.Assembly == typeof(object).Assembly || value is Delegate) return skip;
            if (type.IsValueType) return value;
            // An object reached twice is copied once, and both places share that copy. Unity's
            // serialiser stores [Serializable] class fields inline, so in Unity each place gets
            // its own copy.
            if (map.TryGetValue(value, out mapped)) return mapped;
            object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            map[value] = clone;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v;
                    if (Serialized(f) && (v = CloneValue(f.GetValue(value), map, depth + 1)) != skip) f.SetValue(clone, v);
                }
            return clone;
        }
    }

    /// <summary>
    /// This stub is empty; Unity's ScriptableObject also offers ScriptableObject.CreateInstance,
    /// which this stub lacks.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// This stub has only a parameterless constructor; Unity's UnityException also takes a message
    /// and an inner exception.
    /// </summary>
    public class UnityException : Exception
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
