/*
 * Mutable value holding a target's game object, its position and its priority.
 */
using QRCModuleInterface.Racer;
using UnityEngine;

namespace QRCModuleInterface.Ai
{
    public struct TargetObject
    {
        public GameObject GameObject { get;  set; }
        public Vector3 Position { get;  set; }
        public int Priority { get;  set; }
    }
}
