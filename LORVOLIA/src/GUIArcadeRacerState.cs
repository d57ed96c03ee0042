/*
 * Builds the arcade racer-selection grid for the manufacturer cached under "Manufacturer". Setup
 * walks that manufacturer's campaigns, keeps the ship of each tier that survives the profile
 * unlock filter, publishes the resulting configs with ARCADE_SHIP_CONFIG_LIST, and then starts an
 * asynchronous racer load for each config. OnRacerLoaded stores each preview object by body ID and
 * shows it if that body is currently hovered. Selecting a cell caches ShipID and Tier, sets the
 * racer on the shared RacerHolder and leaves with "next". Preview objects are destroyed on
 * deactivate and on leave.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using System.Collections;

using ActionEventArgs = LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs;



using LORVOLIA.GameIndependent.Shared.DataMapping;

/**
 * State responsible for Racer selection within arcade mode.
 *
 * Racer selection is limited to the ships of unlocked campaign tiers
 * of the chosen manufacturer.
 *
 * The selected racer is stored in a RacerHolder and the state exits
 * with the "next" signal.
 */
public class GUIArcadeRacerState : GUIGridState {

	private const int GUI_IMAGE_ID = 223000;

	RacerHolder racerHolder;
	
	private List<Ships_DataMap> availableShips;
	private Dictionary<int, ShipConfigInfo> availableShipConfigs;
	private Dictionary<int, GameObject> shipObjsById;
	/// <summary>
	/// Body ID of the ship under the cursor. OnRacerLoaded compares against it, so a preview that
	/// arrives after the hover is still shown. It is reset to -1 on leave.
	/// </summary>
	private int hoveredShipId;

	public GUIArcadeRacerState(RacerHolder holder) : base("GUIArcadeRacerState")
	{
		this.racerHolder = holder;
	}

	public override string BreadCrumbLV
	{
		get { return "LV_TIER"; }
	}

	protected override void Setup(Hashtable details)
	{
		ShipManufacturer_DataMap shipManu = cachedDetails["Manufacturer"] as ShipManufacturer_DataMap;
		
		if (shipManu != null)
		{
			List<Campaign_DataMap> campaigns
				= DataMapping.Instance.GetAllDataMapsForType<Campaign_DataMap>()
					.Where(x => x.GetManufacturerID() == shipManu.GetTemplateID())
					.ToList();

			availableShipConfigs = new Dictionary<int, ShipConfigInfo>();
			shipObjsById = new Dictionary<int, GameObject>();
			
			List<int> unlockedTiers = new List<int>();
			availableShips = new List<Ships_DataMap>();
			
			foreach (Campaign_DataMap campaign in campaigns)
			{
				// Reassigned for each campaign. Its indices line up with campaign.GetShips(), so
				// tierIndex picks the ship belonging to that tier.
				unlockedTiers = GetUnlockedTiers(campaign);
				
				for (int tierIndex = 0; tierIndex < unlockedTiers.Count; ++tierIndex)
				{
					// A value of -1 marks a tier the filter left out, so no ship is offered for
					// it.
					if (unlockedTiers[tierIndex] == -1)
					{
						continue;
					}
					
					Ships_DataMap ship = DataMapping.Instance.GetAssetDataMappingForID(campaign.GetShips()[tierIndex]) as Ships_DataMap;
					
					if (!availableShips.Contains(ship))
					{
						availableShips.Add(ship);
					}
					
					// Keyed by template ID, so a ship that appears in several campaigns keeps the
					// config created on its first occurrence.
					if (!availableShipConfigs.ContainsKey(ship.GetTemplateID()))
					{
						availableShipConfigs.Add(ship.GetTemplateID(), ShipConfigInfo.GetDefaultInfo(ship));
					}
				}
			}
			
			Hashtable data = new Hashtable();
			data["Manufacturer"] = shipManu.GetTemplateID();
			data["ShipConfigs"] = availableShipConfigs;
			
			EventSystem.Profiles.TriggerEvent(this, 
				ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_LIST,
					new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(data));
			
			foreach (ShipConfigInfo shipConfig in availableShipConfigs.Values)
			{
				// Each load reports back through OnRacerLoaded, which may run after this state has
				// already been deactivated.
				RacerFactory.CreateRacer(shipConfig, RacerUsage.CLIENT_OWN_PLAYER, OnRacerLoaded);
			}
			
			// The initial highlight goes to the holder's current body, but only when it belongs to
			// this manufacturer; otherwise the grid starts at index 0.
			int index = 0;
			if (racerHolder != null && racerHolder.CurrentConfig != null)
			{
				ShipConfigInfo info = (ShipConfigInfo)racerHolder.CurrentConfig;
				if (cachedDetails != null && cachedDetails["Manufacturer"] != null)
				{
					ShipManufacturer_DataMap manu = cachedDetails["Manufacturer"] as ShipManufacturer_DataMap;
					if (manu.GetTemplateID() == info.ManufacturerID)
					{
						List<Ships_DataMap> ships = availableShips.Where(t => t.GetTemplateID() == info.BodyID).ToList();
	
						if (ships != null && ships.Count > 0)
						{
							index = availableShips.IndexOf(ships[0]);
						}
					}
				}
				if (index < 0)
				{
					index = 0;
				}
			}
	
			BuildGrid<Ships_DataMap>(1002029, 1000000, availableShips, index);
			
			if (GridGUI != null)
			{
				GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	private List<int> GetUnlockedTiers(Campaign_DataMap campaign)
	{
		// The list is copied, so the filter below cannot change the campaign's own tier data.
		List<int> tiers = new List<int>(campaign.GetTiers());
		
		// the first tier stays available regardless of the filter
		int firstTier = tiers[0];
		
		Hashtable data = new Hashtable();
		data["ids"] = tiers;
		
		// The list is passed by reference inside data, so any change a handler makes to
		// data["ids"] shows up in tiers.
		EventSystem.Profiles.TriggerEvent(this,
			ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST,
				new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(data));
		
		tiers[0] = firstTier;
		
		return tiers;
	}
	
	private void OnRacerLoaded(Racer racer)
	{
		if (racer != null)
		{
			// When the state is inactive, or the previews were already cleared (shipObjsById is
			// null), the loaded object is destroyed instead of being kept in the scene.
			if (IsActive && shipObjsById != null)
			{
				GameObject spawnedRacerShellInstance = racer.Base.gameObject;
				int bodyId = racer.Base.ShipInfo.BodyID;
				spawnedRacerShellInstance.name = "Racer preview for ID " + bodyId;
				shipObjsById[bodyId] = spawnedRacerShellInstance;
				if (bodyId == hoveredShipId)
				{
					if (GridGUI != null && GridGUI != null)
					{
						GridGUI.DisplayRacer(spawnedRacerShellInstance, racer.Base.ShipInfo.Tier);
					}
				}
			}
			else
			{
				UnityEngine.Object.Destroy(racer.Base.gameObject);
			}
		}
	}
	
	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		
		if (shipObjsById != null)
		{
			foreach (int str in shipObjsById.Keys)
			{
				UnityEngine.Object.Destroy(shipObjsById[str]);
			}
			shipObjsById = null; //ok
		}
	}

	protected override void OnLeave()
	{
		base.OnLeave();
		
		hoveredShipId = -1;
		if (GridGUI != null)
		{
			GridGUI.bgObjCam.StopShooting(true);
		}
		if (shipObjsById != null)
		{
			foreach (int key in shipObjsById.Keys)
			{
				UnityEngine.Object.Destroy(shipObjsById[key]);
			}
			shipObjsById = null; //ok
		}
		
		// If the user left without picking a ship but an earlier ShipID is cached, the holder is
		// given that ship's config so a racer exists for the next state.
		if (racerHolder.CurrentRacer == null && cachedDetails.ContainsKey("ShipID"))
		{
			int shipId = (int)cachedDetails["ShipID"];
			
			ShipConfigInfo config = availableShipConfigs[shipId];
			racerHolder.SetRacer(config);
		}
	}
	
	protected override void OnItemHover(object item)
	{
		if (GridGUI != null)
		{
			Ships_DataMap ship = item as Ships_DataMap;
			
			if (ship != null)
			{
				ShipConfigInfo sci = availableShipConfigs[ship.GetTemplateID()];
				
				Dictionary<string, string>
					replacements = new Dictionary<string, string>();
					replacements.Add("VAR_TIER", 
						sci.Tier.ToString());
					
					replacements.Add("VAR_RACER",
						LORVOLIA.GameIndependent.Shared.Lang.Lv.Get(ship.GetLV(), null).ToString());
					
				GridGUI.StandardInfo.SetData(ship.GetLV(), ship.GetLV_DESC(), replacements);
				
				// Set before the lookup so that a preview still loading is displayed by
				// OnRacerLoaded once it arrives.
				hoveredShipId = sci.BodyID;
				if (shipObjsById.ContainsKey(hoveredShipId))
				{
					GameObject obj = shipObjsById[hoveredShipId];
					GridGUI.DisplayRacer(obj, sci.Tier);
				}
			}
			else
			{
				GridGUI.StandardInfo.SetData("Holy Crap!", "Whatever is in that cell is no ship manufacturer!");
			}
		}
	}

	protected override void OnItemSelected(object item)
	{
		Ships_DataMap ship = item as Ships_DataMap;
		
		if (ship != null)
		{
			// Tier is cached alongside ShipID so that later states can read the chosen ship's tier
			// from the details.
			cachedDetails["ShipID"] = availableShipConfigs[ship.GetTemplateID()].BodyID;
			cachedDetails["Tier"] = availableShipConfigs[ship.GetTemplateID()].Tier;
			racerHolder.SetRacer(availableShipConfigs[ship.GetTemplateID()]);
			RequestLeave("next", cachedDetails);
		}
	}
	
	protected override int GetItemImage (object item)
	{
		Ships_DataMap dm = item as Ships_DataMap;
		
		if (dm != null)
		{
			return dm.GetGuiImageID();
		}
		else 
		{
			// -1 tells the grid this cell has no ship image.
			return -1;
		}
	}
	
	protected override string GetItemText(object item)
	{
		
		Ships_DataMap ship = item as Ships_DataMap;
		if (ship != null)
		{
			ShipConfigInfo sci = availableShipConfigs[ship.GetTemplateID()];
			return sci.Tier.ToString();
		}
		else return null;
	}

	/// <summary>
	/// Keeps only the tracks whose first entry for the given tier is nonzero. Inside the switch,
	/// continue skips to the next track in the foreach. A tier outside 1–10 matches no case, so
	/// every track is kept. For example, with tier 3, a track whose GetTier3() is {0} is skipped,
	/// while one returning {5} is added.
	/// </summary>
	List<ITracks_DataMap> GetTracksForTier(int tier)
	{
		List<ITracks_DataMap> allTracks = DataMapping.Instance.GetAllDataMapsForType<ITracks_DataMap>();
		
		List<ITracks_DataMap> ret = new List<ITracks_DataMap>();
		
		foreach (ITracks_DataMap track in allTracks)
		{
			switch (tier)
			{
			case 1:
				if (track.GetTier1()[0] == 0) continue;
				break;
			case 2:
				if (track.GetTier2()[0] == 0) continue;
				break;
			case 3:
				if (track.GetTier3()[0] == 0) continue;
				break;
			case 4:
				if (track.GetTier4()[0] == 0) continue;
				break;
			case 5:
				if (track.GetTier5()[0] == 0) continue;
				break;
			case 6:
				if (track.GetTier6()[0] == 0) continue;
				break;
			case 7:
				if (track.GetTier7()[0] == 0) continue;
				break;
			case 8:
				if (track.GetTier8()[0] == 0) continue;
				break;
			case 9:
				if (track.GetTier9()[0] == 0) continue;
				break;
			case 10:
				if (track.GetTier10()[0] == 0) continue;
				break;
			}
			
			ret.Add(track);
		}
		
		return ret;
	}

}
