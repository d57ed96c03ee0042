/*
 * Runs a grid customisation screen whose display shows either a category's item object or the
 * player's current racer. Setup chooses between them. If the cached details hold a usable
 * category, it asks the asset manager for that category's template object, which comes back
 * through changeAsset. Otherwise, when automatic preview is on, it listens for racer changes and
 * mounts the current racer. On activation the summary checkbox is hooked up, and its value lives
 * in a static shared by every instance; deactivation undoes the hooks and destroys any item
 * object. Hovering either fills the summary panels or defers to OnCustomItemHover, and Back
 * publishes the current config as a profile event before leaving.
 */
using System;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using UnityEngine;

public class GUIBaseCustomisationState : GUIGridState, IAssetObserver
{
    /// <summary>
    /// When false, Setup neither subscribes to racer changes nor mounts the racer, so the subclass
    /// must manage the display itself.
    /// </summary>
    protected readonly bool autoRacerPreview;

    protected RacerHolder racerHolder;
    /// <summary>
    /// The item instance received in changeAsset and shown in the display; this state destroys it
    /// when it is replaced and when the state deactivates.
    /// </summary>
    private UnityEngine.Object itemDisplayObject;

    /// <summary>
    /// Static, so a summary choice made on one customisation screen carries over to every other one
    /// and to later visits.
    /// </summary>
    public static bool showSummary = false;

    /// <summary>
    /// The two-argument form always turns automatic racer preview on.
    /// </summary>
    public GUIBaseCustomisationState(RacerHolder userracer, string stateID)
            : base(stateID)
    {
        autoRacerPreview = true;
        racerHolder = userracer;
    }

    /// <summary>
    /// 		Constructor.
    /// 	</summary>
    /// <param name="userracer">
    /// 		The user's current configuration.
    /// 	</param>
    /// <param name="automaticRacerPreview">
    /// If true the ItemDisplay will be updated when the racer is created.
    /// If false the ItemDisplay is left to be managed by subclass.
    /// 	</param>
    public GUIBaseCustomisationState(RacerHolder userracer, bool automaticRacerPreview, string stateID)
        : base(stateID)
    {
        this.autoRacerPreview = automaticRacerPreview;
        racerHolder = userracer;
    }

    protected override void Setup(Hashtable details)
    {
        if (GridGUI != null)
        {
            GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
            GridGUI.BackButton.gameObject.SetActiveRecursively(true);
            GridGUI.summaryCheckbox.gameObject.SetActiveRecursively(true);
        }

        // The category is read from cachedDetails, not from the details argument. A category whose
        // object name is empty or equals the placeholder string is treated as no category, so the
        // racer is shown instead.
        CustomisationCategory_DataMap cat = cachedDetails["Category"] as CustomisationCategory_DataMap;
        if (cat != null && !string.IsNullOrEmpty(cat.GetObjectName()) && !cat.GetObjectName().Equals("Unknown_-1_FixYourDataMappings"))
        {
            MountItemDisplay();
        }
        else if (racerHolder != null && autoRacerPreview)
        {
            // Removing the handler before adding it keeps a single registration when Setup runs
            // again without an OnDeactivate in between.
            EventSystem.GameEvents.UnsubscribeFrom(
                    racerHolder,
                    GameEventDispatcher.EventType.RACER_CHANGED,
                    this.OnRacerCreated);

            EventSystem.GameEvents.SubscribeFrom(
                    racerHolder,
                    GameEventDispatcher.EventType.RACER_CHANGED,
                    this.OnRacerCreated);

            MountRacerDisplay();
        }
        // The grid is filled in both branches, after the display has been chosen.
        PopulateGridCells(details);
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (GridGUI != null)
        {
            // Restores the last summary choice made on any customisation screen.
            this.GridGUI.IsSummaryChecked = showSummary;

            // Added on every activation and removed in OnDeactivate; the two must stay paired or
            // OnSummaryClicked would run once per extra registration.
            this.GridGUI.summaryCheckbox.onStateChange += OnSummaryClicked;
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (racerHolder != null && autoRacerPreview)
        {
            EventSystem.GameEvents.UnsubscribeFrom(
                    racerHolder,
                    GameEventDispatcher.EventType.RACER_CHANGED,
                    this.OnRacerCreated);
        }
        if (GridGUI != null)
        {
            this.GridGUI.summaryCheckbox.onStateChange -= OnSummaryClicked;
        }

        // Destroying the item object here, and dropping late arrivals in changeAsset, keeps it
        // from outliving the state.
        if (itemDisplayObject != null)
        {
            GameObject.Destroy(itemDisplayObject);
            itemDisplayObject = null;
        }
    }

    /// <summary>
    /// Populates the display with the player's current racer instance.
    /// </summary>
    protected void MountRacerDisplay()
    {
        if (racerHolder != null && racerHolder.CurrentRacer != null && GridGUI != null)
        {
            // The racer is shown at the tier of the current config.
            GridGUI.DisplayRacer(
                    racerHolder.CurrentRacer.Base.gameObject, racerHolder.CurrentConfig.Tier);
        }
    }

    protected void MountItemDisplay()
    {
        CustomisationCategory_DataMap c = cachedDetails["Category"] as CustomisationCategory_DataMap;
        if (c != null)
        {
            // The state passes itself as the observer, and the object is delivered to changeAsset
            // keyed by this template ID.
            AssetManager.Instance.GetGameObject(c.GetTemplateID(), this);
        }
    }

    /// <summary>
    ///  Provides the asset upon request.
    /// </summary>
    /// <param name="key">
    /// The ID of the object.
    /// </param>
    /// <param name="go">
    /// The instance itself.
    /// </param>
    public void changeAsset(int key, UnityEngine.Object go)
    {
        // An object that arrives after the state has gone inactive is destroyed and not shown.
        if (!IsActive)
        {
            if (go != null)
                GameObject.Destroy(go);
            return;
        }
        // The previous item is removed before the new one is checked, so even a mismatched arrival
        // clears the display.
        if (itemDisplayObject != null)
        {
            GameObject.Destroy(itemDisplayObject);
            itemDisplayObject = null;
        }
        // Only an object whose key matches the current category's template ID is shown. For
        // example, an object for template 5 arriving after the category switched to template 7 is
        // destroyed.
        if (go != null && cachedDetails.ContainsKey("Category") && ((CustomisationCategory_DataMap)cachedDetails["Category"]).GetTemplateID() == key)
        {
            GridGUI.DisplayRacer((GameObject)go, 0, true);
            itemDisplayObject = go;
        }
        else if (go != null)
        {
            GameObject.Destroy(go);
        }
    }

    protected override void OnItemHover(object item)
    {
        if (showSummary)
        {
            Debug.Log(item.ToString());
            if (GridGUI != null)
            {
                // Summary panels always show the current ship config and its main weapon, whatever
                // item is under the pointer.
                IShipConfigInfo currCfg = racerHolder.CurrentConfig;

                PrimaryWeapons_DataMap weapon = (PrimaryWeapons_DataMap)DataMapping.Instance.GetAssetDataMappingForID(currCfg.MainWeaponID);
                GridGUI.PartsInfo.SetShipConfig(currCfg);
                GridGUI.WeaponInfo.SetPart(weapon);
            }
        }
        else
        {
            OnCustomItemHover(item);
        }
    }

    /// <summary>
    /// Default for non-summary hovering; subclasses override this to show per-item info.
    /// </summary>
    protected virtual void OnCustomItemHover(object item)
    {
        Debug.LogWarning("This state does nothing on item hover!");
    }

    /// <summary>
    /// Stores the new mode, hides every info window, then replays the hover for the cell under the
    /// pointer so the panels refresh in the new mode.
    /// </summary>
    void OnSummaryClicked(bool state)
    {
        showSummary = state;
        if (GridGUI != null)
        {
            GridGUI.HideAllInfoWindows();
        }
        if (CellManager.Instance.HoverCell != null)
        {
            this.OnItemHover(CellManager.Instance.HoverCell.EventData);
        }
    }

    protected override void OnBackClicked(GameObject go)
    {
        // The button is disabled on the first click, so repeated clicks are ignored until it is
        // re-enabled.
        if (!GridGUI.BackButton.isEnabled)
            return;

        GridGUI.BackButton.isEnabled = false;
        Hashtable returnTable = new Hashtable();
        // With both campaign and tier cached, the campaign event carries their template IDs plus
        // the config; otherwise the arcade event carries only the config.
        if (cachedDetails != null && cachedDetails.ContainsKey("Campaign") && cachedDetails.ContainsKey("CampaignTier"))
        {
            returnTable["Campaign"] = ((Campaign_DataMap)cachedDetails["Campaign"]).GetTemplateID();
            returnTable["Tier"] = ((CampaignTier_DataMap)cachedDetails["CampaignTier"]).GetTemplateID();
            returnTable["ShipConfig"] = racerHolder.CurrentConfig;
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.CAMPAIGN_RACER_CONFIG_CHANGED, new ActionEventArgs(returnTable));
        }
        else if (cachedDetails != null && racerHolder != null && racerHolder.CurrentConfig != null)
        {
            returnTable["ShipConfig"] = racerHolder.CurrentConfig;
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_CHANGED, new ActionEventArgs(returnTable));
        }

        // Dropping the category means a later Setup on these details shows the racer instead of an
        // old category item.
        cachedDetails.Remove("Category");
        RequestLeave("back",cachedDetails);
    }

    /// <summary>
    /// Gets called when the racer is created.
    /// </summary>
    /// <param name="sender">
    /// Sender of the event.
    /// </param>
    /// <param name="args">
    /// Optional data object.
    /// </param>
    protected virtual void OnRacerCreated(System.Object sender, ActionEventArgs args)
    {
        // Re-mounts the current racer on every RACER_CHANGED event while subscribed.
        MountRacerDisplay();
    }

    /// <summary>
    /// Generates the UI grid for the specific state.
    /// </summary>
    protected virtual void PopulateGridCells(Hashtable Details)
    {

    }
}
