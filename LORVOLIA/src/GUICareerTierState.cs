/*
 * Builds the tier grid for the campaign stored in the cached details. Each tier gets a default
 * ship config from the campaign's ship list, and a profile event marks which tiers are unlocked
 * and works on those configs. A preview racer is then loaded for every config. Locked tiers show a
 * fixed image and cell config and cannot be clicked. Hovering an unlocked tier shows its text and,
 * once loaded, its racer preview. Selecting a tier records "Tier" and "CampaignTier" and sets the
 * shared racer holder before leaving with "next". Preview objects are destroyed on leave or
 * deactivation, and ones that finish loading after that are destroyed on arrival.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using System.Linq;
using Fabric;

public class GUICareerTierState : GUIGridState {
    private const int LOCKED_TIER_IMG = 224009;
    private const int LOCKED_CELL_CONFIG_ID = 1001003;
    private const int UNLOCKED_CELL_CONFIG_ID = 1001004;

    /// <summary>
    /// Keyed by tier template ID. Filled in Setup and later used to set the racer holder.
    /// </summary>
    private Dictionary<int, ShipConfigInfo> shipConfigsByTierId;
    private List<CampaignTier_DataMap> campaignTiers;
    /// <summary>
    /// Preview racer objects keyed by ship body ID, filled asynchronously by OnRacerLoaded. Null
    /// after leave or deactivation.
    /// </summary>
    private Dictionary<int, GameObject> shipObjsById;
    private RacerHolder racerHolder;
    /// <summary>
    /// Body ID of the unlocked tier under the cursor, or -1. A racer that finishes loading late is
    /// shown only if it matches this.
    /// </summary>
    private int hoveredShipId;
    private List<int> lockedTierIds;

    public GUICareerTierState(RacerHolder holder) : base("GUICareerTierState") {
        racerHolder = holder;
    }
	
	public override string BreadCrumbLV
	{
		get
		{
			return "LV_TIER";
		}	
	}

    protected override void Setup(Hashtable details) {
        shipConfigsByTierId = new Dictionary<int, ShipConfigInfo>();
        shipObjsById = new Dictionary<int, GameObject>();
        lockedTierIds = new List<int>();
        hoveredShipId = -1;

        // An earlier state must have stored a Campaign_DataMap under "Campaign"; this method uses
        // it without a null check.
        Campaign_DataMap campaign = cachedDetails["Campaign"] as Campaign_DataMap;

        List<int> tierIds = GetAvailableTierIds(campaign);
        List<int> allTierIds = new List<int>(campaign.GetTiers());

        // Setup shipConfigsById 
        Hashtable data = new Hashtable();
        data["Campaign"] = campaign.GetTemplateID();
        data["Tiers"] = tierIds;
        data["ShipConfigs"] = shipConfigsByTierId;

        // tierIds, allTierIds and the campaign's ship list are all read at the same index, so the
        // i-th ship belongs to the i-th tier and the campaign must list at least as many ships as
        // tiers. Example: tiers [A, B, C] filtered to [A, -1, -1] mark B and C as locked.
        for (int i = 0; i < allTierIds.Count; i++) {
            // Create the info
            Ships_DataMap shipDatamap = DataMapping.Instance.GetAssetDataMappingForID(campaign.GetShips()[i]) as Ships_DataMap;
            ShipConfigInfo info = ShipConfigInfo.GetDefaultInfo(shipDatamap);
            shipConfigsByTierId.Add(allTierIds[i], info);

            if (tierIds[i] == -1) { // Remember locked ids for highlighting
                lockedTierIds.Add(allTierIds[i]);
            }
        }

        // Unlock available ships
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.CAMPAIGN_TIER_SHIP_CONFIG_LIST, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(data));        

        // Load all the pew pew
        foreach(ShipConfigInfo info in shipConfigsByTierId.Values) {
            // Loading is asynchronous, and each result arrives in OnRacerLoaded.
            RacerFactory.CreateRacer(info, RacerUsage.CLIENT_OWN_PLAYER, OnRacerLoaded);
        }

        // Get the available tiers
        campaignTiers = null;
        // Keeps the data-map enumeration order rather than the campaign's tier order. The position
        // in this list is used as the tier number everywhere below.
        campaignTiers = new List<CampaignTier_DataMap>(
            DataMapping.Instance.GetAllDataMapsForType<CampaignTier_DataMap>()
                .Where(t => allTierIds.Contains(t.GetTemplateID()))
                .Cast<CampaignTier_DataMap>());
        
        int focusedIndex = 0;
        if (cachedDetails != null && cachedDetails["CampaignTier"] != null) {
            focusedIndex = campaignTiers.IndexOf(cachedDetails["CampaignTier"] as CampaignTier_DataMap);
            if (focusedIndex < 0) {
                focusedIndex = 0;
            }
        }

        BuildGrid<CampaignTier_DataMap>(campaign.GetGridConfig(),
                           campaign.GetCellPrefab(),
                           campaignTiers, 
                           focusedIndex);

        // disable the custom button
        if (GridGUI != null) {
            GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
        }	       
    }

    protected override void OnEnter(Hashtable details) {
        base.OnEnter(details);

        // Clear cached difficulty if the campaign has changed
        if (cachedDetails.ContainsKey("CampaignTier")) {
            CampaignTier_DataMap cachedTier = cachedDetails["CampaignTier"] as CampaignTier_DataMap;
            Campaign_DataMap campaign = cachedDetails["Campaign"] as Campaign_DataMap;

            if (!campaign.GetTiers().Contains(cachedTier.GetTemplateID())) {
                cachedDetails.Remove("CampaignTier");
            }
        }
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();

        // Clean up our shippies
        if (shipObjsById != null) {
            foreach (int shipId in shipObjsById.Keys) {
                GameObject.Destroy(shipObjsById[shipId]);
            }
            shipObjsById = null;
        }
    }

    protected override void OnLeave() {
        base.OnLeave();

        hoveredShipId = -1;
        
        if (GridGUI != null) {
            GridGUI.bgObjCam.StopShooting(true);
        }

        // Clean up our shippies
        if (shipObjsById != null) {
            foreach (int shipId in shipObjsById.Keys) {
                GameObject.Destroy(shipObjsById[shipId]);
            }
            shipObjsById = null;
        }

        // Setup current racer holder if nothing is selected already
        if (racerHolder.CurrentRacer == null && cachedDetails.ContainsKey("CampaignTier")) {
            CampaignTier_DataMap tier = cachedDetails["CampaignTier"] as CampaignTier_DataMap;
            racerHolder.SetRacer(shipConfigsByTierId[tier.GetTemplateID()]);
        }
    }

    protected override void OnItemHover(object item) {
		if(GridGUI != null)
		{	
	        CampaignTier_DataMap tier = item as CampaignTier_DataMap;
	        if (tier != null) {
	            // tierNumber is the zero-based grid position. For the third cell, VAR_PREV_TIER is
	            // "2" and VAR_TIER is "3".
	            int tierNumber = campaignTiers.IndexOf(tier);
	            int tierId = tier.GetTemplateID();

	            Dictionary<string, string> formattingVars = new Dictionary<string, string>();
	            formattingVars.Add("VAR_PREV_TIER", (tierNumber + 0).ToString());
	            formattingVars.Add("VAR_TIER", (tierNumber + 1).ToString());

                Ships_DataMap shipDatamap = DataMapping.Instance.GetAssetDataMappingForID(shipConfigsByTierId[tierId].BodyID) as Ships_DataMap;
                if (shipDatamap != null) {
                    formattingVars.Add("VAR_RACER", Lv.Get(shipDatamap.GetLV()).ToString());
                }

                // A locked tier clears the hover so a preview that loads later is not shown, and
                // it also stops the background camera and hides the racer texture.
                if (lockedTierIds.Contains(tier.GetTemplateID())) {
                    hoveredShipId = -1;
                    GridGUI.StandardInfo.SetData(tier.GetLV(), "LV_TIER_LOCKED", formattingVars);
                    GridGUI.bgObjCam.StopShooting(true);
                    GridGUI.RacerTexture.enabled = false;                    
                } else {
                    GridGUI.StandardInfo.SetData(tier.GetLV(), tier.GetLV_Description(), formattingVars);
                    hoveredShipId = shipConfigsByTierId[tierId].BodyID;
                    // If the preview has not loaded yet, nothing is shown here. OnRacerLoaded
                    // displays it on arrival because hoveredShipId now matches.
                    if (shipObjsById.ContainsKey(hoveredShipId)) {
                        GameObject obj = shipObjsById[hoveredShipId];
                        DisplayRacer(obj, tierNumber + 1);
                    }
                }
	        } else {
	            GridGUI.StandardInfo.SetData("Holy Crap!", "Whatever is in that cell is no ship manufacturer!");
	        }
		}
    }

    private void DisplayRacer(GameObject racerObj, int tier) {
        if (GridGUI != null) {
            GridGUI.DisplayRacer(racerObj, tier);
        }
    }

    private void OnRacerLoaded(Racer racer) {
        if (racer != null) {
            // A racer that finishes loading after the state became inactive is destroyed instead
            // of stored.
            if (IsActive) { // Still active?
                GameObject racerObj = racer.Base.gameObject;
                int shipId = racer.Base.ShipInfo.BodyID;
                racerObj.name = "Racer preview for ID " + shipId;
                shipObjsById[shipId] = racerObj;

                // Shows the preview at once when the pointer is already on its tier.
                if (shipId == hoveredShipId && GridGUI != null) { // Currently hovered
                    DisplayRacer(racerObj, racer.Base.ShipInfo.Tier);
                }
            } else {
                GameObject.Destroy(racer.Base.gameObject);
            }
        }
    }

    protected override void OnItemSelected(object item) {
        CampaignTier_DataMap tier = item as CampaignTier_DataMap;

        // Locked tiers are ignored here as well as being click-disabled in their cells.
        if (tier != null && !lockedTierIds.Contains(tier.GetTemplateID())) {
            int tierNumber = campaignTiers.IndexOf(tier);

            Campaign_DataMap campaign = cachedDetails["Campaign"] as Campaign_DataMap;

            // Stored one-based, so the first grid cell gives Tier 1.
            cachedDetails["Tier"] = tierNumber+1;
            cachedDetails["CampaignTier"] = tier;
			
			//set the selected ship (across scenes)
            racerHolder.SetRacer(shipConfigsByTierId[tier.GetTemplateID()]);

            RequestLeave("next", cachedDetails);
        }
    }

    // PRIVATE HELPERS
    private List<int> GetAvailableTierIds(Campaign_DataMap campaign) {
        // Passes the campaign's tier list to the profile filter, which may rewrite entries in
        // place; Setup reads -1 as locked. Restoring index 0 afterwards keeps the first tier
        // unlocked whatever the filter wrote there.
        List<int> tierIds = new List<int>(campaign.GetTiers());
        int rookieId = tierIds[0];

        Hashtable data = new Hashtable();
        data["ids"] = tierIds;
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(data));

        // Always unlock the first tier
        tierIds[0] = rookieId;

        return tierIds;
    }

    protected override int GetItemImage(object item) {
        CampaignTier_DataMap tier = item as CampaignTier_DataMap;
        if (tier != null) {
            // Locked cells show LOCKED_TIER_IMG instead of a ship image.
            if (lockedTierIds.Contains(tier.GetTemplateID())) {
                return LOCKED_TIER_IMG;
            }

            int tierNumber = campaignTiers.IndexOf(tier);
            int tierId = tier.GetTemplateID();
            
            // Uses the body ID in the tier's current config, not the campaign's ship list
            // directly.
            Ships_DataMap shipDatamap = DataMapping.Instance.GetAssetDataMappingForID(shipConfigsByTierId[tierId].BodyID) as Ships_DataMap;
           
           return shipDatamap.GetGuiImageID();
        }
        return -1;
    }
    
    protected override string GetItemText(object item)
    {
        CampaignTier_DataMap tier = item as CampaignTier_DataMap;
        if (tier != null) {

            int tierNumber = campaignTiers.IndexOf(tier);
            // The cell label is the one-based grid position.
            return (tierNumber + 1).ToString();   
        }
        return null;
    }
    
    protected override bool GetItemClickDisabled(object item) {
        CampaignTier_DataMap tier = item as CampaignTier_DataMap;
        if (tier != null) {
            if (lockedTierIds.Contains(tier.GetTemplateID())) {
                return true;
            }
        }

        return false;
    }

    protected override CellConfig_DataMap GetCellConfigDatamap(object item) {
        // The cast requires every grid item to implement IDataMap. Locked tiers get the locked
        // cell config; others use the campaign's cell prefab ID looked up as a cell config.
        IDataMap itemIDMap = (IDataMap) item;

        if (lockedTierIds.Contains(itemIDMap.GetTemplateID())) {
            return DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(LOCKED_CELL_CONFIG_ID);
        }

        Campaign_DataMap campaign = cachedDetails["Campaign"] as Campaign_DataMap;
        CellConfig_DataMap cellConfigDm = DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(campaign.GetCellPrefab());
        return  cellConfigDm;
    }
    
}
