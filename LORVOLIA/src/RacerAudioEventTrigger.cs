using UnityEngine;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared;
using Fabric;

/// <summary>
/// Plays Fabric events for one racer's attribute events, filtered by enabled state and pad type.
/// For collisions it picks a crash sound from the surface and the damage.
/// </summary>
public class RacerAudioEventTrigger : EventTrigger
{
    public enum TriggerCondition
    {
        ENABLED,
        DISABLED,
        BOTH
    }

    public RacerAttributesEventDispatcher.EventTypes inspTrigger;
    public TriggerCondition inspCondition = TriggerCondition.BOTH;
    public TriggerVisualEffects.PadType inspPadEffect;
    public bool forcePlay;

    RacerAttributesEventDispatcher.EventTypes subscribedTrigger;
    ARacerBase subscribedRacer;
    ARacerArmor armor;

    /// <summary>
    ///  For Crash audio triggers. Determine how hard of a crash based on the percentage of armor lost
    /// </summary>
    const float LIGHT_COLLISION = 0.13f;

    static Dictionary<string, int> gd;

    // Unity Implemented //

    void Start()
    {
        this._eventTriggerType = Fabric.EventTriggerType.Scripted;
        Init();
    }

    public void Init()
    {
        // Get the racer component so that we can get the dispatcher for triggering
        ARacerBase[] racers = this.transform.root.gameObject.GetComponentsInChildren<ARacerBase>(true);

        // The racer is set before the server check, so OnDestroy also runs its unsubscribe on the
        // server.
        if (racers.Length > 0)
            subscribedRacer = racers[0];

        if (Network.isServer)
            return;

        if (subscribedRacer == null)
            return;

        armor = subscribedRacer.GetComponent<ARacerArmor>();

        // Kept so OnDestroy unsubscribes the trigger that was actually subscribed.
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
        if (FabricManager.Instance != null)
        {
            // Each check below can only clear perform, never set it back.
            bool perform = true;

            GameObject parent = this.transform.root.gameObject;

            // Some effects need to be played at the parent's max depth, (Wake effects)
            if (subscribedTrigger == RacerAttributesEventDispatcher.EventTypes.WATER_STATUS_RACER)
                parent = this.gameObject;

            if (args != null && args.Data != null)
            {
                // Check if we are contigent on the event being set to true or false
                if (args.Data.ContainsKey("Enabled"))
                {
                    bool enabled = (bool)args.Data["Enabled"];

                    // BOTH passes either value; an event without "Enabled" is never filtered here.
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

                    if (inspPadEffect != (TriggerVisualEffects.PadType)triggerType)
                    {
                        perform = false;
                    }
                }

                // Special case logic to determine which collision sounds to use
                if (subscribedTrigger == RacerAttributesEventDispatcher.EventTypes.ARMOR_DAMAGE_EFFECT_IMPACT)
                {
                    // Missing "Damage" counts as zero, which silences the crash.
                    float damage = 0f;
                    if (args.Data.ContainsKey("Damage"))
                        damage = (float)args.Data["Damage"];

                    // Collision events rewrite _eventName on every call, so the inspector event
                    // name is not used for them.
                    string material = GetColliderMaterial((string)args.Data["Source"]);

                    // Bail if we're not getting a proper hit (0 damage, no material).
                    if (damage <= 0 || material == string.Empty)
                    {
                        _eventName = string.Empty;
                        perform = false;
                    }
                    else
                    {
                        // Light or heavy depends on the damage as a share of full armor, not of
                        // the armor left.
                        if (damage < (LIGHT_COLLISION * armor.ArmorPoints))
                        {
                            _eventName = "Crash_Light_" + material;
                        }
                        else
                        {
                            _eventName = "Crash_Heavy_" + material;
                        }

                    }
                }
            }

            if (perform)
            {
                _parentGameObject = parent;

                // This is checked on the same parent the event will play on.
                bool isPlaying = EventManager.Instance.IsEventActive(_eventName, parent);

                if (_eventAction == EventAction.PlaySound)
                {
                    // Play sounds are not restarted while already playing unless forcePlay is set.
                    if (!isPlaying || forcePlay)
                    {
                        PostEvent();
                    }
                }
                else if (_eventAction == EventAction.StopSound)
                {
                    // Stop some wake effects
                    PostEvent();
                }
                else
                {
                    PostEvent();
                }
            }
        }
    }

    /// <summary>
    /// Determines which SoundEvent to play for collisions based on the name of the colliding object.
    /// </summary>
    /// <param name="material">Name of the object that was hit.</param>
    /// <returns></returns>
    string GetColliderMaterial(string material)
    {
        string retVal = string.Empty;

        // Names with and without Unity's " (Instance)" suffix map to the same surface. Ice uses
        // the Stone sounds.
        switch (material)
        {
            case "Ice":
            case "Ice (Instance)":
                retVal = "Stone";
                break;
            case "Racer":
            case "Racer (Instance)":
            case "Metal (Instance)":
                retVal = "Metal";
                break;
            default:
                // Unknown surfaces return empty, which makes the caller skip the crash sound.
                retVal = string.Empty;
                break;
        }

        return retVal;
    }
}
