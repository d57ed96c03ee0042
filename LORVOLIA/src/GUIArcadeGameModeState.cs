/*
 * Shows the game modes flagged as available in arcade as a grid and records the one the player
 * chooses. Activation clears earlier parameter values and subscribes to racer-changed events from
 * the racer holder, and deactivation unsubscribes. Setup rebuilds the mode list, preselects the
 * mode already stored under "GameMode" and shows or hides the current racer preview. Selecting
 * stores the mode's internal name and leaves with "next"; the custom button leaves for racer
 * customisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIArcadeGameModeState : GUIGridState {
	private RacerHolder racerHolder;
	/// <summary>
	/// Rebuilt on every Setup, so it follows the modules currently found.
	/// </summary>
	private List<AGameModeMeta> availableChallengeTypes;
	
	public GUIArcadeGameModeState(RacerHolder holder) : base("GUIArcadeGameModeState")
	{
		racerHolder = holder;
	}

	public override string BreadCrumbLV 
	{
		get 
		{
			return "LV_CHALLENGE";
		}
	}
	
	protected override void OnActivate ()
	{
		base.OnActivate ();
		var dict = cachedDetails["ParameterValues"] as Dictionary<string,object>;
		// Cleared in place, so the same dictionary object that the enum selection state writes
		// into stays in cachedDetails.
		if(dict != null) {
			dict.Clear();
		}
		// Paired with the unsubscribe in OnDeactivate, so the handler runs only while this state
		// is active.
		EventSystem.GameEvents.SubscribeFrom(racerHolder,GameEventDispatcher.EventType.RACER_CHANGED, OnRacerCreated);
	}
	
	protected override void OnDeactivate ()
	{
		base.OnDeactivate ();
		EventSystem.GameEvents.UnsubscribeFrom(racerHolder,GameEventDispatcher.EventType.RACER_CHANGED, OnRacerCreated);
	}

	protected override void Setup (System.Collections.Hashtable details)
	{
		availableChallengeTypes = new List<AGameModeMeta>(
			from x in Game.Instance.ModuleManager.FoundGameModeMetaInfo
		  where x.IsAvailableInArcade
			select x
			);
		
		int index = 0;
		if(cachedDetails != null && cachedDetails["GameMode"] != null) {
			var gameModeName = (string)cachedDetails["GameMode"];
			// GetMeta throws when the stored name matches no meta at all. A mode that exists but
			// is not arcade-available gives IndexOf -1, which falls back to the first cell.
			var meta = GetMeta(gameModeName);
			index = availableChallengeTypes.IndexOf(meta);
			if(index < 0) {
				index = 0;
			}
		}
		BuildGrid(1002008, 1000000, availableChallengeTypes, index);
		if(GridGUI != null) {
			GridGUI.CustomButton.gameObject.SetActiveRecursively(true);
			GridGUI.SetBackgroundToId(-1);
			if(racerHolder.CurrentRacer != null) {
				GridGUI.ShowLittleRacer(racerHolder.CurrentRacer.Base);
			} else {
				GridGUI.HideLittleRacer();
			}
		}
	}
	
	/// <summary>
	/// Refreshes the preview with the racer passed under "RacerObject"; it uses GridGUI without a
	/// null check.
	/// </summary>
	private void OnRacerCreated(object sender, ActionEventArgs args) {
		var racer = args.Data["RacerObject"] as ARacerBase;
		GridGUI.ShowLittleRacer(racer);
	}
	
	protected override void OnCustomClicked (GameObject go)
	{
		// The back reason travels in cachedDetails alongside the chosen mode, so it reaches the
		// customisation state.
		cachedDetails["BackReason"] = "backgamemode";
		RequestLeave("customiseracerGM", cachedDetails);
	}

	protected override void OnItemHover (object item)
	{
		if(GridGUI != null) {
			var mode = item as AGameModeMeta;
			if(mode != null) {
				GridGUI.StandardInfo.SetData(mode.NameLV, mode.DescriptionLV);
			} else {
				GridGUI.StandardInfo.SetData("Holy Crap!", "Whatever is in that cell is no game mode meta!");
			}
		}
	}

	protected override void OnItemSelected (object item)
	{
		var mode = item as AGameModeMeta;
		if(mode != null) {
			cachedDetails["GameMode"] = mode.InternalName;
			RequestLeave("next", cachedDetails);
		}
	}
	
	private AGameModeMeta GetMeta(string internalName)
	{
		AGameModeMeta[] metaArray = Game.Instance.ModuleManager.FoundGameModeMetaInfo.ToArray();
		return metaArray.Where(meta => meta.InternalName.Equals(internalName)).First();
	}
	
	protected override int GetItemImage (object item)
	{
		var mode = item as AGameModeMeta;
		if(mode != null){
			return mode.IconAssetId;
		}
		// -1 is returned for any cell that does not hold a game mode meta.
		return -1;
	}
}
