// Stand-in for the Fabric audio middleware: keeps the posted events and which are active on which object; plays nothing, so parameters change nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public class EventManager : MonoBehaviour
    {
        private static EventManager instance;
        private readonly HashSet<KeyValuePair<string, GameObject>> active = new HashSet<KeyValuePair<string, GameObject>>();

        public static EventManager Instance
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

        internal void PostEvent(string eventName, EventAction action, GameObject parent)
        {
            KeyValuePair<string, GameObject> key = new KeyValuePair<string, GameObject>(eventName, parent);
            if (action == EventAction.PlaySound)
                active.Add(key);
            else
                active.Remove(key);
        }

        public bool IsEventActive(string eventName, GameObject parent)
        {
            return active.Contains(new KeyValuePair<string, GameObject>(eventName, parent));
        }

        /// <summary>
        /// This stub does nothing, whereas Fabric passes value to the named parameter of the event
        /// playing on parent.
        /// </summary>
        public void SetParameter(string eventName, string parameterName, float value, GameObject parent)
        {
        }
    }
}
