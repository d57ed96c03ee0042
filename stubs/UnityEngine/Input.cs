// Stand-in for the Unity engine (4.x API): Input, read from the state the host sets (UnityEngine.Hosting.InputState).
using System.Collections.Generic;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public sealed class Input
    {
        public static bool GetKey(KeyCode key) { return InputState.thisFrame.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return InputState.thisFrame.Contains(key) && !InputState.lastFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !InputState.thisFrame.Contains(key) && InputState.lastFrame.Contains(key); }

        /// <summary>No stick or mouse movement reaches this host: every axis stands at rest.</summary>
        public static float GetAxis(string axisName) { return 0f; }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        public static Vector3 mousePosition { get { return InputState.mousePosition; } }
    }
}

namespace UnityEngine.Hosting
{
    /// <summary>What Input reads: keys (sampled at the start of each frame) and the mouse position.</summary>
    public static class InputState
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> thisFrame = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key);
            else keys.Remove(key);
        }

        internal static void BeginFrame()
        {
            lastFrame = thisFrame;
            thisFrame = new HashSet<KeyCode>(keys);
        }

        internal static void Clear()
        {
            keys.Clear();
            thisFrame = new HashSet<KeyCode>();
            lastFrame = new HashSet<KeyCode>();
            mousePosition = Vector3.zero;
        }
    }
}
