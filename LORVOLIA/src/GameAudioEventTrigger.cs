/*
 * Plays a Fabric sound whenever the central game event dispatcher raises the event type chosen in
 * the inspector, on clients only. Start marks the trigger as scripted and subscribes, and
 * OnDestroy unsubscribes the same event type.
 */
using UnityEngine;
using Fabric;

public class GameAudioEventTrigger : EventTrigger
{
    public GameEventDispatcher.EventType inspTrigger;
    GameEventDispatcher.EventType subscribedTrigger;

    // Unity Implemented //

    void Start()
    {
        this._eventTriggerType = Fabric.EventTriggerType.Scripted;
        Init();
    }

    void Init()
    {
        if (Network.isServer)
            return;

        if (Game.Instance == null)
            return;

        subscribedTrigger = inspTrigger;

        // Unsubscribing first keeps a repeated Init from registering DoTheAction twice for the
        // same event type.
        Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)subscribedTrigger, DoTheAction);
        Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler((int)subscribedTrigger, DoTheAction);
    }

    void OnDestroy()
    {
        if (Game.Instance != null)
        {
            // Uses subscribedTrigger rather than inspTrigger, so a changed inspector value still
            // removes the handler that was registered.
            Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)subscribedTrigger, DoTheAction);
        }
    }

    /// <summary>
    /// Executes the action that is setup as a delegate in the event dispatcher
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void DoTheAction(object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs args)
    {
        if (FabricManager.Instance != null)
        {
            PostEvent();
        }
    }

}
