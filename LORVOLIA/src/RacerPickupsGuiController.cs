/*
 * Drives a racer's HUD pickup slots and lock-on indicators from racer events. OnActivation takes
 * the racer and its pickup inventory from Player, hides the lock-on widgets, fills and highlights
 * each slot, then subscribes the handlers; OnDeactivation removes the same subscriptions and
 * clears the references, so the two must stay paired. SetupContents fills a slot with its icon,
 * charge count and category colour, while activePickupIndex records which slot is highlighted
 * through its tweens. A lock-on event starts a coroutine that keeps the reticle over the target
 * for lockonTime seconds, and race end sets a flag that suppresses later fail and warning popups.
 */
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class RacerPickupsGuiController : AbstractRacerGuiController
{
    /// <summary>
    /// SetupContents tints each icon by its pickup category, and the offensive colour also covers
    /// any unlisted category.
    /// </summary>
    public Color colorDefensive = new Color(0.1569f, 0.6039f, 1f);
    public Color colorOffensive = new Color(1f, 0.6196f, 0.1569f);
    public Color colorManipPositive = new Color(0.2f, 1f, 0.2f);
    public Color colorManipNegative = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// These arrays are indexed by slot and each is bounds-checked on its own, but several handlers
    /// loop over indices 0 to 2 whatever their lengths.
    /// </summary>
    public UISprite[] pickupIcons;
    public UISprite[] pickupMarks;
    public UILabel[] pickupCounts;
    public GameObject lockOnAnimObject;
    public GameObject lockOnWarning;
    public GameObject lockOnNoTarget;

    /// <summary>
    /// -1 means no slot is recorded as highlighted; only OnPickupsChanged updates this.
    /// </summary>
    private int activePickupIndex = -1;
    /// <summary>
    /// Seconds left on the current lock-on; HandleTargetLockon overwrites it from the event data
    /// and DoLockonAnim counts it down to zero.
    /// </summary>
    private float lockonTime = 3;
    /// <summary>
    /// Only HandleRaceEnd assigns this, and it is not reset in OnDeactivation.
    /// </summary>
    private bool finishedRace = false;

    private IRacerBase rBase;
    private IRacerPickups rPickups;

    private IRacerBase lockonTarget;

    /// <summary>
    /// Fetched once per activation; its speed is rescaled for every lock-on so the clip length
    /// matches the lock-on time.
    /// </summary>
    private AnimationState lockonAnim;
    protected override void OnActivation()
    {
        // With no Player, rBase and rPickups stay null, so slot setup and racer subscriptions are
        // skipped, but the race-end subscription still happens.
        if (Player != null)
        {
            rBase = Player.Racer;
        }
        
        if (rBase != null)
        {
            rPickups = rBase.ExternalPickups;
        }

        lockonTarget = null;

        lockonAnim = lockOnAnimObject.animation["LockOn_Group"];
        lockOnAnimObject.SetActiveRecursively(false);
        lockOnWarning.SetActiveRecursively(false);
        lockOnNoTarget.SetActiveRecursively(false);

        if (rBase != null)
        {
            for (int i = 0; i < pickupIcons.Length; i++)
            {
                // Only the slot matching the inventory's current index plays its tweens forward;
                // every other slot plays them in reverse.
                TogglePickupSlot(i, i == rBase.ExternalPickups.CurrentIndex);
                SetupContents(i);
            }

            // Each racer subscription here has a matching unsubscribe in OnDeactivation; adding a
            // handler needs both.
            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUPS_CHANGED, OnPickupsChanged);

            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUP_USED, OnPickupUsed);

            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandleRacerDead);

            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUP_ADDED, OnPickupAdded);

            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.LOCKON_TO_TARGET, HandleTargetLockon);

            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.LOCKON_FAIL, HandleLockonFail);

            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.LOCKON_WARNING, HandleLockonWarning);
        }

        EventSystem.GUI.SubscribeEventHandler((int)GUIEventDispatcher.EventType.PLAYER_FINISHED_RACE, HandleRaceEnd);
    }

    protected override void OnDeactivation()
    {
        if (rBase != null)
        {
            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUPS_CHANGED, OnPickupsChanged);

            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUP_USED, OnPickupUsed);

            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandleRacerDead);

            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUP_ADDED, OnPickupAdded);

            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.LOCKON_TO_TARGET, HandleTargetLockon);

            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.LOCKON_FAIL, HandleLockonFail);

            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.LOCKON_WARNING, HandleLockonWarning);
        }

        EventSystem.GUI.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.PLAYER_FINISHED_RACE, HandleRaceEnd);

        // References are dropped only after unsubscribing, because the unsubscribe calls need
        // rBase.
        rBase = null;
        rPickups = null;
        lockonTarget = null;
    }

    protected override void OnUpdate()
    {

    }

    private void TogglePickupSlot(int index, bool active)
    {
        // Each tween on the icon and on the mark is played forward to highlight or in reverse to
        // unhighlight, then Reset is called; a missing entry is skipped silently.
        if (pickupIcons.Length > index && pickupIcons[index] != null)
        {
            UITweener[] tweeners = pickupIcons[index].GetComponents<UITweener>();

            foreach (UITweener tween in tweeners)
            {
                tween.Play(active);
                tween.Reset();
            }
        }

        if (pickupMarks.Length > index && pickupMarks[index] != null)
        {
            UITweener[] tweeners = pickupMarks[index].GetComponents<UITweener>();

            foreach (UITweener tween in tweeners)
            {
                tween.Play(active);
                tween.Reset();
            }
        }
    }

    private void OnPickupAdded(object sender, ActionEventArgs args)
    {
        // The event args are not read, so all three slots are refreshed.
        for (int i = 0; i < 3; i++)
        {
            SetupContents(i);
        }
    }

    /// <summary>
    /// Refreshes only the highlighted slot, and does nothing while activePickupIndex is -1.
    /// </summary>
    public void SetupContents()
    {
        if (activePickupIndex >= 0)
        {
            SetupContents(activePickupIndex);
        }
    }

    private void SetupContents(int index)
    {
        // Negative indices return silently, whereas indices beyond the icon or count arrays log a
        // warning below.
        if (index < 0)
        {
            return;
        }

        if (pickupIcons.Length > index && pickupIcons[index] != null
            && pickupCounts.Length > index && pickupCounts[index] != null)
        {
            // Reads through rBase.ExternalPickups rather than rPickups, so rBase must be set when
            // this runs.
            IPickup pickup = rBase.ExternalPickups.GetPickup(index);

            // An empty slot, meaning a null pickup or one with no sprite name, hides both the icon
            // and its count label.
            if (pickup != null && !string.IsNullOrEmpty(pickup.SpriteName))
            {
                pickupIcons[index].enabled = true;
                pickupCounts[index].enabled = true;

                pickupIcons[index].spriteName = pickup.SpriteName;

                pickupCounts[index].text = rBase.ExternalPickups.GetCharges(index).ToString();

                switch (pickup.Category)
                {
                    case PickupCategories.DEFENSIVE:
                        pickupIcons[index].color = colorDefensive;
                        break;
                    case PickupCategories.MANIP_NEGATIVE:
                        pickupIcons[index].color = colorManipNegative;
                        break;
                    case PickupCategories.MANIP_POSITIVE:
                        pickupIcons[index].color = colorManipPositive;
                        break;
                    case PickupCategories.OFFENSIVE:
                    default:
                        pickupIcons[index].color = colorOffensive;
                        break;
                }
            }
            else
            {
                pickupIcons[index].enabled = false;
                pickupCounts[index].enabled = false;
            }
        }
        else
        {
            DebugLog.Warn("No index (" + index + ") found in pickups.");
        }
    }

    private void OnPickupsChanged(object sender, ActionEventArgs args)
    {
        for (int i = 0; i < 3; i++)
        {
            SetupContents(i);
        }

        // Example: with slot 0 highlighted and CurrentIndex now 2, slot 0 plays in reverse, slot 2
        // plays forward and activePickupIndex becomes 2; an unchanged index toggles nothing.
        int newActiveIndex = rBase.ExternalPickups.CurrentIndex;

        if (newActiveIndex != activePickupIndex)
        {
            int oldActiveIndex = activePickupIndex;
            activePickupIndex = newActiveIndex;

            if (oldActiveIndex != -1)
            {
                TogglePickupSlot(oldActiveIndex, false);
            }

            if (newActiveIndex != -1)
            {
                TogglePickupSlot(newActiveIndex, true);
            }
        }
    }

    private void OnPickupUsed(object sender, ActionEventArgs args)
    {
        if (args != null && args.Data != null && args.Data.ContainsKey("Index"))
        {
            // "Index" must hold a boxed int; only that slot is refreshed.
            SetupContents((int)args.Data["Index"]);
        }
    }

    private void HandleTargetLockon(object sender, ActionEventArgs args)
    {
        // Any running lock-on is stopped and its reticle hidden first, so a new lock-on, or one
        // with no target, always clears the old one.
        StopCoroutine("DoLockonAnim");
        lockOnAnimObject.animation.Stop();
        lockOnAnimObject.SetActiveRecursively(false);
        lockonTarget = null;
        
        if (args == null || args.Data == null)
        {
            DebugLog.Warn("Args passed to event handler are null!");
            return;
        }

        if (args.Data.ContainsKey("LockonTarget"))
        {
            lockonTarget = (IRacerBase)args.Data["LockonTarget"];
        }

        if (lockonTarget != null)
        {
            // "LockonTime" must be present as a boxed float whenever a target is given, or the
            // lookup or cast fails.
            lockonTime = (float)args.Data["LockonTime"];
            StartCoroutine("DoLockonAnim");
        }
    }

    private IEnumerator DoLockonAnim()
    {
        yield return 0;
        // Example: a 1.5 s clip with a 3 s lock-on gives speed 0.5, so the clip ends as the
        // countdown reaches zero.
        lockonAnim.speed = lockonAnim.length / lockonTime;
        lockOnAnimObject.SetActiveRecursively(true);
        lockOnAnimObject.animation.Play();

        while (lockonTime > 0)
        {
            if (GuiCam != null)
            {
                // The target's world position is projected through the game camera into viewport
                // coordinates, then back out through the GUI camera, so the reticle sits over the
                // target in UI space; when GuiCam is null the reticle stays where it is.
                Vector3 screenPos = GameCam.WorldToViewportPoint(lockonTarget.UnityObject.transform.position);
                Vector3 uiPos = GuiCam.ViewportToWorldPoint(screenPos);
                lockOnAnimObject.transform.position = uiPos;
            }
            

            lockonTime -= Time.deltaTime;
            yield return 0;
        }

        // The reticle stays visible for one second after the countdown before it is hidden.
        yield return new WaitForSeconds(1);
        lockOnAnimObject.SetActiveRecursively(false);
    }

    private void HandleRacerDead(object sender, ActionEventArgs args)
    {
        // Death cancels any lock-on and unhighlights all three slots, but leaves activePickupIndex
        // unchanged.
        StopCoroutine("DoLockonAnim");
        lockOnAnimObject.animation.Stop();
        lockOnAnimObject.SetActiveRecursively(false);
        lockonTarget = null;

        for (int i = 0; i < 3; i++)
        {
            TogglePickupSlot(i, false);
        }
    }

    private void HandleLockonFail(object sender, ActionEventArgs args)
    {
        if (!finishedRace)
        {
            // Cancelling first makes repeated failures restart the one-second timer, so an earlier
            // scheduled hide cannot cut a newer popup short.
            CancelInvoke("HideNoLockon");
            lockOnNoTarget.SetActiveRecursively(true);
            Invoke("HideNoLockon", 1);
        }
    }

    private void HideNoLockon()
    {
        lockOnNoTarget.SetActiveRecursively(false);
    }

    private void HandleLockonWarning(object sender, ActionEventArgs args)
    {
        if (!finishedRace && args != null && args.Data != null && args.Data.ContainsKey("Show"))
        {
            bool show = (bool)args.Data["Show"];
            // One second is used when the event carries no "Duration".
            float duration = 1;
            
            if (args.Data.ContainsKey("Duration"))
            {
                duration = (float)args.Data["Duration"];
            }
            
            CancelInvoke("HideLockonWarning");
            // A "Show" of false hides the warning at once, and the earlier CancelInvoke drops any
            // pending hide.
            lockOnWarning.SetActiveRecursively(show);
            
            if (show)
            {
                Invoke("HideLockonWarning", duration);
            }
        }
    }

    private void HideLockonWarning()
    {
        lockOnWarning.SetActiveRecursively(false);
    }
    
    private void HandleRaceEnd(object sender, ActionEventArgs args)
    {
        // Only stops later fail and warning popups from showing; ones already visible still hide
        // on their own timers.
        finishedRace = true;
    }
}
