// Stand-in for the Fabric audio middleware: an event trigger component that posts its event to the EventManager.
using UnityEngine;

namespace Fabric
{
    public enum EventAction { PlaySound, StopSound }

    public enum EventTriggerType { COMPONENT, Scripted }

    public class EventTrigger : MonoBehaviour
    {
        public string _eventName = string.Empty;
        public EventAction _eventAction = EventAction.PlaySound;
        public EventTriggerType _eventTriggerType;
        public GameObject _parentGameObject;

        public void PostEvent()
        {
            if (EventManager.Instance != null)
                EventManager.Instance.PostEvent(_eventName, _eventAction, _parentGameObject != null ? _parentGameObject : gameObject);
        }
    }
}
