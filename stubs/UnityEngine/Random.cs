// Stand-in for the Unity engine (4.x API): Random, LayerMask (with the game's layer table) and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

        /// <summary>0..1, both ends included.</summary>
        public static float value { get { return (float)(s_Rng.Next() / (double)(int.MaxValue - 1)); } }

        /// <summary>min..max, both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>min..max-1 (max excluded); min if max &lt;= min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, and the game's own named layers on free slots from 8 on.
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Track", "TrackForward", "TrackBackward", "TrackWall", "TrackWallForward", "TrackWallBackward",
            "TrackShell", "RacerBodies", "GUI_Standard",
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_Names, layerName);
        }
    }

    public struct Keyframe
    {
        public float time, value;
    }

    public sealed class AnimationCurve
    {
        private readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public Keyframe[] keys { get { return m_Keys.ToArray(); } }

        /// <summary>Adds a key in time order; -1 if a key already stands at that time.</summary>
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == time) return -1;
            m_Keys.Insert(i, new Keyframe { time = time, value = value });
            return i;
        }

        public void RemoveKey(int index) { m_Keys.RemoveAt(index); }
    }
}
