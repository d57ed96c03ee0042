using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared;

/// <summary>
/// Adds or fades out a named sound effect on a racer event, using the same filters as
/// RacerAudioEventTrigger.
/// </summary>
public class RacerSoundEffectTrigger : MonoBehaviour
{
    public enum TriggerCondition
    {
        ENABLED,
        DISABLED,
        BOTH
    }

    public enum EffectAction
    {
        ADD,
        FADEOUT
    }

    public RacerAttributesEventDispatcher.EventTypes inspTrigger;
    public TriggerCondition inspCondition = TriggerCondition.BOTH;
    public TriggerVisualEffects.PadType inspPadEffect;
    public string effectName;
    public EffectAction effectAction;

    RacerAttributesEventDispatcher.EventTypes subscribedTrigger;
    ARacerBase subscribedRacer;

    // Unity Implemented //

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Get the racer component so that we can get the dispatcher for triggering
        ARacerBase[] racers = this.transform.root.gameObject.GetComponentsInChildren<ARacerBase>(true);

        if (racers.Length > 0)
            subscribedRacer = racers[0];

        // The racer is set before the server check, so OnDestroy also unsubscribes on the server.
        if (Network.isServer)
            return;

        if (subscribedRacer == null)
            return;

        subscribedTrigger = inspTrigger;

        // Unsubscribing first keeps a repeated Init from subscribing twice.
        subscribedRacer.RacerEventDispatcher.UnsubscribeFrom(subscribedRacer, subscribedTrigger, DoTheAction);
        subscribedRacer.RacerEventDispatcher.SubscribeFrom(subscribedRacer, subscribedTrigger, DoTheAction);
    }

    void OnDestroy()
    {
        if (subscribedRacer != null)
        {
            subscribedRacer.RacerEventDispatcher.UnsubscribeFrom(subscribedRacer, subscribedTrigger, DoTheAction);
        }
    }

    /// <summary>
    /// Executes the action that is setup as a delegate in the event dispatcher
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void DoTheAction(object sender, ActionEventArgs args)
    {
        if (SoundEffectManager.Instance != null)
        {
            bool perform = true;

            if (args != null && args.Data != null)
            {
                // Check if we are contigent on the event being set to true or false
                if (args.Data.ContainsKey("Enabled"))
                {
                    bool enabled = (bool)args.Data["Enabled"];

                    // BOTH passes either value; an event without "Enabled" is not filtered here.
                    if (enabled && inspCondition == TriggerCondition.DISABLED)
                    {
                        perform = false;
                    }
                    else if (!enabled && inspCondition == TriggerCondition.ENABLED)
                    {
                        perform = false;
                    }
                }

                // Check if the pad effect is the correct affect
                if (args.Data.ContainsKey("PadEffectType"))
                {
                    int triggerType = (int)args.Data["PadEffectType"];

                    // The int in the event data is compared as a PadType value.
                    if (inspPadEffect != (TriggerVisualEffects.PadType)triggerType)
                    {
                        perform = false;
                    }
                }

                // Check if there is a name associated with the event and use that for searching
                if (subscribedTrigger == RacerAttributesEventDispatcher.EventTypes.SHIP_THRUST_EFFECT)
                {
                    // Thrust events name their own effect, and that name replaces effectName for
                    // all later calls. A thrust event with no name does nothing.
                    if (args.Data.ContainsKey("Name"))
                    {
                        effectName = (string)args.Data["Name"];
                    }
                    else
                    {
                        perform = false;
                    }
                }
            }

            if (perform)
            {
                // Only ADD and FADEOUT are handled.
                if (effectAction == EffectAction.ADD)
                {
                    SoundEffectManager.Instance.AddEffect(effectName);
                }
                else if (effectAction == EffectAction.FADEOUT)
                {
                    SoundEffectManager.Instance.CauseFadeOut(effectName);
                }
            }
        }
    }
}
