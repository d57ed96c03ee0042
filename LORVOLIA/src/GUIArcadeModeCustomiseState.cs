using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Serialisation;

using ProfileEventArgs = LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs;

using UnityEngine;

using GameModeInfo = System.Collections.Generic.Dictionary<string, object>;


using QRCModuleInterface;
using AMeta = QRCModuleInterface.AGameModeMeta;
using GGP = QRCModuleInterface.GameModeParameter;




/**
 * State responsible for allowing the user to customise their gamemode.
 *
 * A modifier window will be opened,
 * allowing the user to customise various aspects.
 *
 * Some changes will trigger a rebuild of the modifier window
 * and the replacement of some modifiers, not only elements within modifiers.
 *
 * When the user clicks Start,
 * the described behaviour will be used to construct a match,
 * and the loop will be started.
 */
public class GUIArcadeModeCustomiseState : AbstractWindowLoadingGUIState
{

	/// <summary>
	/// Asset key of the modifier window; WindowFound only takes a window whose key matches this
	/// value.
	/// </summary>
	private const int ModifierWindowId = 150078;
	
	private RacerHolder racerHolder;
	
	/** Known values selected for a config parameter,
	  * to be pased to our new gameMode.*/
	private IDictionary<string, object> ParameterValues;
	
	//Cached state data, like racer selection and so forth
	protected Hashtable cachedDetails;

	/// <summary>
	/// Shared by every instance of this state, so a later instance reuses the window found by an
	/// earlier one and does not look it up again.
	/// </summary>
	private static GUI_ArcadeModifierWindow staticModifierGui;
	//The GUI
	private GUI_ArcadeModifierWindow modifierGui;
	
	//grid for generic display like in upgrades/purchases(components)
	public GUICellMenu GridGUI; // viewing grid thingee
	
	private GUI_ArcadeModifier targetConfigModifier;
	private GUI_ArcadeModifier trackModifier;

	/// <summary>
	/// Takes the cached window when there is one; otherwise it asks for the window, and WindowFound
	/// completes the setup later.
	/// </summary>
	public GUIArcadeModeCustomiseState(RacerHolder holder) : base("GUIArcadeModeCustomiseState")
	{
		racerHolder = holder;
		Debug.Log("finding window "+ModifierWindowId);
		if (modifierGui == null)
		{
			if (staticModifierGui != null)
			{
				modifierGui = staticModifierGui;
			}
			else
			{
				FindWindow(ModifierWindowId);
			}
		}
	}
	
	public override string BreadCrumbLV
	{
		get { return "LV_CHALLENGE_CUSTOMISATION"; }
	}

	public Hashtable CachedDetails
	{
		get
		{
			// Returns a deep clone, so callers cannot change this state's cached details through
			// the returned table.
			return Serialiser.DeepClone(cachedDetails);
		}
	}
	
	protected override void OnEnter(Hashtable details)
	{
		cachedDetails = details;
	}
	
	protected override void OnActivate()
	{
		base.OnActivate();
		
		GridGUI.SetWindowVisible(true);
		
		GridGUI.ResetContentsView(true);
		
		GridGUI.CustomButton.gameObject.SetActiveRecursively(true); //ok
		GridGUI.CustomButton.isEnabled = true;
		
		GridGUI.BackButton.gameObject.SetActiveRecursively(true); //ok
		GridGUI.BackButton.isEnabled = false; //ok
		
		//need to build the grid once cells have been made
		EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED, 
			HandleCellSkeletonCreated);
		
		// The grid is built on CELLGUI_SKELETON_CREATED, so the subscription above has to be in place
		// before this call.
		CellManager.Instance.InitGrid(1002003); 
		
		GridGUI.GuiLoadingSpinner.SetActiveRecursively(false);
		
		// When the window has not been found yet, WindowFound runs InitModifierGui once it
		// arrives; otherwise setup runs now.
		if (modifierGui == null)
		{
			FindWindow(ModifierWindowId);
		}
		else
		{
			InitModifierGui();
		}
		
		EventSystem.GameEvents.SubscribeFrom(
			racerHolder, GameEventDispatcher.EventType.RACER_CHANGED,
			OnRacerCreated);
		
		//this is how we show the racer! ok
		if (racerHolder.CurrentRacer != null)
		{
			GridGUI.ShowLittleRacer(racerHolder.CurrentRacer.Base);
		}
		else
		{
			GridGUI.HideLittleRacer();
		}
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		
		// disable and enable buttons
		if (modifierGui != null)
		{
			UIEventListener.Get(modifierGui.StartButton.gameObject).onClick -= OnStartClicked;
		}
		
		UIEventListener.Get(GridGUI.BackButton.gameObject).onClick -= OnBackClicked;
		UIEventListener.Get(GridGUI.CustomButton.gameObject).onClick -= OnCustomClicked;
		
		EventSystem.GameEvents.UnsubscribeFrom(racerHolder, GameEventDispatcher.EventType.RACER_CHANGED,
			OnRacerCreated);
		
		EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED,
			HandleCellSkeletonCreated);
		
		// The grid is cleared here because SetupModifierGUI adds every modifier again on the next
		// activation.
		if (modifierGui != null)
		{
			modifierGui.ClearGrid();
			modifierGui.SetWindowVisible(false);
		}
	}
	
	/// <summary>
	/// Coroutine that rebuilds the modifier grid, filling each parameter from its cached value when
	/// that value is still valid and from its default otherwise.
	/// </summary>
	public IEnumerator SetupModifierGUI()
	{
		yield return null;  //not sure why but SetActiveRecursively() fails if called before the first yield
		
		string gameModeName = (string)cachedDetails["GameMode"];
		
		AMeta meta = GetMeta(gameModeName);
		
		ParameterValues = new Dictionary<string, object>();
		
		if (meta != null)
		{
			// Copies the meta's parameter map so that reassigning entries, such as AILevel, does
			// not replace the meta's own entries.
			Dictionary<string, GGP> Parameters = new Dictionary<string,GGP>(meta.ParameterInfo);
			Dictionary<string, object> cachedValues = cachedDetails["ParameterValues"] as Dictionary<string, object>;
			
			modifierGui.ClearGrid();
			
			if (Parameters.ContainsKey("AILevel"))
			{
				GGP aiLevelParam = Parameters["AILevel"];
				aiLevelParam.ValidSet = new List<object>();
				aiLevelParam.ValidSet.Add(300001);
				aiLevelParam.ValidSet.Add(300003);
				aiLevelParam.ValidSet.Add(300005);
				aiLevelParam.ValidSet.Add(300009);
				Parameters["AILevel"] = aiLevelParam;
			}
			
			foreach (KeyValuePair<string, GGP> info in Parameters)
			{
				GGP param = info.Value;
				object def = param.DefaultValue;
			
				if (info.Key == "TrackID")
				{
					bool isHTT = meta.InternalName == "HitTheTarget";
					List<int> httTrackIds = new List<int>();
					
					if (isHTT)
					{
						// track/target combos
						foreach (TrackWaypointConfig_DataMap httConfig
						         in DataMapping.Instance.GetAllDataMapsForType<TrackWaypointConfig_DataMap>())
						{
							httTrackIds.Add(httConfig.GetTrackID());
						}
					}
					
					// Tier was stored by the racer screen; a track is offered only when its
					// "Tier<n>" data holds a positive first entry.
					int tier = (int)cachedDetails["Tier"];
					
					List<int> trackIds = new List<int>();
					
					foreach (ITracks_DataMap track
					         in DataMapping.Instance.GetAllDataMapsForType<ITracks_DataMap>())
					{
						int[] tiers = (int[])track.Data["Tier" + tier];
						bool hasTierConfig = tiers != null && tiers.Length > 0 && tiers[0] > 0;
						// In HitTheTarget mode a track also needs at least one waypoint config; in
						// other modes this check always passes.
						bool hasHTTConfig = (!isHTT) || httTrackIds.Contains(track.GetTemplateID());
					
						if (hasTierConfig && hasHTTConfig)
						{
							trackIds.Add(track.GetTemplateID());
						}
					}
					
					Hashtable Data = new Hashtable();
					Data["ids"] = trackIds;
					
					// The profile filter receives trackIds by reference in the "ids" entry, so it
					// can narrow that same list.
					EventSystem.Profiles.TriggerEvent(this, 
						ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST,
						new ProfileEventArgs(Data));
					
					List<object> ValidSet = new List<object>();
					
					foreach (int id in trackIds)
					{
						if (id > 0)
						{
							ValidSet.Add(id);
						}
					}
					
					// This assumes at least one track survives the filtering, because an empty
					// ValidSet throws here.
					def = ValidSet[0];
					param.ValidSet = ValidSet;
				}
				else if (info.Key == "TargetConfigID")
				{
					// reset them, we are going to change it as a result of track selection - 0 is not 
					// valid in new data so we cannot use it as a fallback
					param.ValidSet = new List<object>();
					// def should be correct
				}
				
				//if we find a previous value and it's valid, then we use that instead
				//as the defaults.
				object cachedValue = null;
				
				// A cached value must be in ValidSet when ValidSet is set, and must lie between
				// min and max only when both bounds are set. A cached value that fails is removed
				// from the cache.
				if (cachedValues != null && cachedValues.ContainsKey(info.Key))
				{
					cachedValue = cachedValues[info.Key];
				
					bool isValid = true;
					
					// TargetConfigID was just given an empty ValidSet, so any cached value for it
					// always fails here and the default is used.
					isValid &= ((param.ValidSet == null) || param.ValidSet.Contains(cachedValue));
					isValid &= ((param.MinimumValue == null) || (param.MaximumValue == null) ||
						((param.MinimumValue.CompareTo(cachedValue) <= 0) && 
						(param.MaximumValue.CompareTo(cachedValue) >= 0)));
				
					if (!isValid)
					{
						cachedValue = null;
						cachedValues.Remove(info.Key);
					}
				}
				
				if (cachedValue != null)
				{
					// Reads from cachedValues rather than cachedValue; these match because an
					// invalid entry was removed above.
					ParameterValues.Add(info.Key, cachedValues[info.Key]);
				}
				else
				{
					ParameterValues.Add(info.Key, def);
				}
			
				if (info.Value.IsUserDefinable)
				{
					GUI_ArcadeModifier modifier = modifierGui.AddParameter(info.Key, param, ParameterValues[info.Key]);
					modifier.CustomiseState = this;
					
					if (info.Key == "TargetConfigID")
					{
						targetConfigModifier = modifier;
					}
					else if (info.Key == "TrackID")
					{
						trackModifier = modifier;
					}
				}
			}
		}
		
		// Fills the target list for the chosen track. trackModifier keeps its value from an
		// earlier run, so this can also fire when the current mode has no track modifier.
		if (trackModifier != null)
		{
			OnValueChanged(trackModifier);
		}
		
		
		
		// Repositions after OnValueChanged, so the TargetConfigID modifier it added is included in
		// the layout.
		modifierGui.Grid.Reposition();
		
		// store the values we read in (incl depends on track)
		cachedDetails["ParameterValues"] = ParameterValues;
	
		GridGUI.StandardInfo.SetData(meta.NameLV, meta.DescriptionLV);
	}
	
	private AMeta GetMeta(string internalName)
	{
		AMeta[] metas = Game.Instance.ModuleManager.FoundGameModeMetaInfo.ToArray();
		
		// First() throws when no meta has this internal name.
		return metas.Where(meta => meta.InternalName.Equals(internalName)).First();
	}
	
	public override void WindowFound(int assetKey, AbstractGUIWindow window)
	{
		Debug.Log("found window "+assetKey);
		if (assetKey == ModifierWindowId)
		{
			// why only new (encapsulation)
			staticModifierGui = modifierGui = (GUI_ArcadeModifierWindow)window;
			
			InitModifierGui();
		}
	}
	
	private void InitModifierGui()
	{
		targetConfigModifier = null;
		
		// The window may arrive while this state is inactive; in that case it stays hidden and
		// OnActivate runs the setup later.
		modifierGui.SetWindowVisible(IsActive);
		
		if (IsActive)
		{
			Game.Instance.StartCoroutine(SetupModifierGUI());
			
			// Removed again in OnDeactivate; each activation adds exactly one handler.
			UIEventListener.Get(modifierGui.StartButton.gameObject).onClick += OnStartClicked;
		}
	}
	
	protected void OnBackClicked(GameObject go)
	{
		GridGUI.BackButton.isEnabled = false;
		
		RequestLeave(null, cachedDetails);
	}
	
	protected void OnStartClicked(GameObject go)
	{
		GridGUI.CustomButton.isEnabled = false;
		GridGUI.BackButton.isEnabled = false;
		
		GridGUI.GuiLoadingSpinner.SetActiveRecursively(true);
		modifierGui.SetWindowVisible(false);
		
		string gameModeName = (string)cachedDetails["GameMode"];
		
		AMeta meta = GetMeta(gameModeName);
		
		IDictionary<string, object> matchInfo = BuildMatchInfo();
		
		MatchBuilder builder = new MatchBuilder(meta, matchInfo, racerHolder,
				new RacerHolder(RacerUsage.CLIENT_NETWORKPLAYER));
		
		builder.AddUserPlayerFromProfile();
		builder.AddAi();
		builder.StartRace(ReadyToLaunch, true);
	}
	
	private void ReadyToLaunch(Hashtable data)
	{
		RequestLeave("startRace", data);
	}
	
	
	protected void OnCustomClicked(GameObject go)
	{
		// go to proper racer customise
		cachedDetails["BackReason"] = "backgmcustom";
		
		RequestLeave("customiseracerGMCust", cachedDetails);
	}
	
	private void OnRacerCreated(object sender, ActionEventArgs args)
	{
		ARacerBase racer = args.Data["RacerObject"] as ARacerBase;
		
		GridGUI.ShowLittleRacer(racer);
	}
	
	protected IDictionary<string, object> BuildMatchInfo()
	{
		string gameModeName = (string)cachedDetails["GameMode"];
		AMeta meta = GetMeta(gameModeName);
		
		Dictionary<string, object> ret = new Dictionary<string, object>();
		
		ret["IsArcade"] = true;
		
		IDictionary<string, object> paramValues = modifierGui.GetValues();
		
		foreach (KeyValuePair<string, object> modifierInfo in paramValues)
		{
			// Values the user chose in the window overwrite the resolved ones, so parameters the
			// user cannot set keep their cached or default values.
			ParameterValues[modifierInfo.Key] = modifierInfo.Value;
		}
		
		// These keys are set before the parameter loop, so a parameter with the same name cannot
		// overwrite them.
		ret["PadConfig"] = 0;
		// used in turbo assignment
		ret["Tier"] = cachedDetails["Tier"];
		
		foreach (KeyValuePair<string, GGP> info in meta.ParameterInfo)
		{
			if (!ret.ContainsKey(info.Key) && ParameterValues.ContainsKey(info.Key))
			{
				ret[info.Key] = ParameterValues[info.Key];
			}
		}
		
		return ret;
	}
	
	protected void HandleCellSkeletonCreated(object sender, ActionEventArgs args)
	{
		// One-time handler. The Back and Custom buttons only respond once the grid cells exist.
		EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED, 
			HandleCellSkeletonCreated);
		
		GridGUI.BackButton.isEnabled = true;
		
		UIEventListener.Get(GridGUI.BackButton.gameObject).onClick += OnBackClicked;
		UIEventListener.Get(GridGUI.CustomButton.gameObject).onClick += OnCustomClicked;
	}
	
	public void OnValueChanged(GUI_ArcadeModifier modifier)
	{
		string gameModeName = (string)cachedDetails["GameMode"];
		AMeta meta = GetMeta(gameModeName);
		
		// The targets depend on the track. For each waypoint config on the chosen track, its
		// template ID becomes a valid target, and the first one is selected.
		if (modifier.Key == "TrackID" && meta.ParameterInfo.ContainsKey("TargetConfigID"))
		{
			List<object> hittarget_ids = new List<object>();
			
			// for HTT only, this is a little bit hacky
			foreach (TrackWaypointConfig_DataMap httConfig in DataMapping.Instance.GetAllDataMapsForType<TrackWaypointConfig_DataMap>())
			{
				if (httConfig.GetTrackID() == (int)modifier.Value)
				{
					hittarget_ids.Add(httConfig.GetTemplateID());
				}
			}
			
			GGP toSet = meta.ParameterInfo["TargetConfigID"];
			toSet.ValidSet = hittarget_ids;
			// Fails when the chosen track has no waypoint configs, because the target list is then
			// empty.
			modifierGui.AddParameter("TargetConfigID", toSet, hittarget_ids[0]);
		}
	}
	
}
