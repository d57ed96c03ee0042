/*
 * Groups target objects under one shared priority, with an optional condition that decides whether
 * the group applies.
 */
using UnityEngine;

namespace QRCModuleInterface.Ai
{
    public struct TargetObjects
    {
        private GameObject[] objects;
        private int priority;
        private System.Func<bool> condition;

        public GameObject[] Objects
        {
            get { return objects; }
        }

        public int Priority
        {
            get { return priority; }
        }
        public bool Condition
        {
            // A null condition always counts as met, which includes a default-constructed struct.
            // Otherwise the delegate runs on every read.
            get { return condition == null || condition(); }
        }

        public TargetObjects(GameObject[] objects, int priority) : this(objects, priority, null)
        {
        }

        public TargetObjects(GameObject[] objects, int priority, System.Func<bool> condition)
        {
            this.objects = objects;
            this.priority = priority;
            this.condition = condition;
        }
    }
}
