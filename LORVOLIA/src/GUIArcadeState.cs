using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;

/// <summary>
/// Hosts its own state machine for the arcade setup flow: manufacturer, racer, game mode, then mode
/// customisation, with side trips to racer customisation, track and enum selection.
/// </summary>
public class GUIArcadeState : AbstractWindowLoadingGUIState, IStateMachineEventHandler
{
    private List<string> stateTrailFromSave = new List<string>();
    private Hashtable cachedDetailsFromSave = new Hashtable();

    private FiniteStateMachineSystem internalStateMachine;

    private GUIArcadeManufacturerState arcadeManufacturerState;
    private GUIArcadeRacerState arcadeRacerState;
    private GUIArcadeGameModeState arcadeGamemodeState; // Game Mode Selection
    private GUIArcadeModeCustomiseState arcadeModeCustomisationState; // Opponents, Track, Rules

    private RacerHolder userArcadeRacer;

    private GUIRacerCustomisationState arcadeRacerCustomisationState;

    private GUIArcadeTrackState arcadeTrackState;
    private GUIArcadeEnumSelectionState arcadeEnumState;

    public GUIArcadeState(List<string> loadedStateTrail, Hashtable stateDetails)
        : base("GUIArcadeState")
    {
        // One racer holder is shared by the racer, game mode, mode customisation and racer
        // customisation states, so a change made in one is seen by the others.
        userArcadeRacer = new RacerHolder(RacerUsage.CLIENT_OWN_PLAYER);
        
        stateTrailFromSave = loadedStateTrail;
        cachedDetailsFromSave = stateDetails;

        // States and transitions must be registered before OnActivate replays a saved trail, since
        // each replayed crumb names one of these transitions.
        internalStateMachine = new FiniteStateMachineSystem(this, true);

        arcadeManufacturerState = new GUIArcadeManufacturerState();
        arcadeRacerState = new GUIArcadeRacerState(userArcadeRacer);
        arcadeGamemodeState = new GUIArcadeGameModeState(userArcadeRacer);
        arcadeModeCustomisationState = new GUIArcadeModeCustomiseState(userArcadeRacer);
        arcadeRacerCustomisationState = new GUIRacerCustomisationState(userArcadeRacer);

        arcadeTrackState = new GUIArcadeTrackState();
        arcadeEnumState = new GUIArcadeEnumSelectionState();


        // Mode selection transitions
        arcadeManufacturerState.AddTransition("next", arcadeRacerState);
        arcadeRacerState.AddTransition("next", arcadeGamemodeState);
        arcadeGamemodeState.AddTransition("next", arcadeModeCustomisationState);


        arcadeGamemodeState.AddTransition("customiseracerGM", arcadeRacerCustomisationState); // For editing their racer
        arcadeModeCustomisationState.AddTransition("customiseracerGMCust", arcadeRacerCustomisationState); // For editing their racer from customise game settings
        /// Game Mode Customisation transitions
        arcadeModeCustomisationState.AddTransition("trackSelection", arcadeTrackState); // For selecting track
        arcadeModeCustomisationState.AddTransition("enumSelection", arcadeEnumState); // For selecting enum

        // Racer customisation has two exits because it is reachable from both game mode and mode
        // customisation; each way back needs its own reason.
        arcadeRacerCustomisationState.AddTransition("backgamemode", arcadeGamemodeState);
        arcadeRacerCustomisationState.AddTransition("backgmcustom", arcadeModeCustomisationState);
        // Add states to fsm
        internalStateMachine.AddState(arcadeManufacturerState);
        internalStateMachine.AddState(arcadeRacerState);
        internalStateMachine.AddState(arcadeGamemodeState);
        internalStateMachine.AddState(arcadeModeCustomisationState);
        internalStateMachine.AddState(arcadeRacerCustomisationState);
        internalStateMachine.AddState(arcadeTrackState);
        internalStateMachine.AddState(arcadeEnumState);

    }

    public RacerHolder UserArcadeRacer
    { get { return userArcadeRacer; } }

    public GUIBreadCrumb BreadCrumbGUI { get; set; }

    protected override void OnActivate()
    {
        ConnectEventHandlers();

        if (BreadCrumbGUI != null)
        {
            BreadCrumbGUI.SetStateMachine(internalStateMachine);
        }
        internalStateMachine.IsActive = true;

        // A null trail means nothing to restore, or that the trail was already replayed on an
        // earlier activation.
        if (stateTrailFromSave != null) // If we have a saved state, it won't be null
        {
            // Recreate the path!
            if (CanLoadSavedState() == true)
            {
                // Each crumb is passed to PerformTransition with the same cached details
                // hashtable, so every replayed state reads from one shared set of saved values.
                foreach (string crumb in stateTrailFromSave)
                {
                    // Ignore the first one - it's our starting point!
                    if (string.IsNullOrEmpty(crumb))
                        continue;

                    internalStateMachine.PerformTransition(crumb, cachedDetailsFromSave);
                }
            }

            // Finished with the state trail (the pointer to it will be null and the CrumbTrail will be empty)
            stateTrailFromSave = null;
            // Clearing both makes later activations start fresh instead of replaying the trail
            // again.
            cachedDetailsFromSave = null;
        }

    }

    /// <summary>
    /// Checks in order that the saved Manufacturer, ShipID and GameMode are still usable; any
    /// failure keeps the menu at its starting state rather than part way along the trail.
    /// </summary>
    bool CanLoadSavedState()
    {
        // If you can't read the details or the Manufacturer is not found/null
        if (cachedDetailsFromSave.ContainsKey("Manufacturer") == false || cachedDetailsFromSave["Manufacturer"] == null)
        {
            // We can't go any further than this state
            return false;
        }

        // If you can read the shipID variable: if it fails, we can't go further than manufacturer state
        if (cachedDetailsFromSave.ContainsKey("ShipID") == true)
        {
            // Check whether the ship ID is correctly associated with a template
            Ships_DataMap shipDM = DataMapping.Instance.GetAssetDataMappingForID((int)cachedDetailsFromSave["ShipID"]) as Ships_DataMap;
            // A ShipID with no ship datamap, for example one removed from the data, stops the
            // restore.
            if (shipDM == null)
            {
                return false; // Can't get ship from datamap
            }

            // Check if ship is unlocked
            // Check whether manufacturer and tier is unlocked
            List<Campaign_DataMap> campaigns = DataMapping.Instance.GetAllDataMapsForType<Campaign_DataMap>().Where(x => x.GetManufacturerID() == shipDM.GetManufacturer()).ToList();
            // The ship only counts if it sits at an unlocked tier slot of some campaign for its
            // manufacturer.
            bool toContinue = false;
            List<int> unlockedTiers = new List<int>();

            // If campaign is really unlocked, this should return at least 1 for each campaign
            foreach(Campaign_DataMap campaign in campaigns)
            {
                unlockedTiers = GetUnlockedTiers(campaign);
                // Tier index i is matched to ship index i, so GetShips() must have at least as
                // many entries as GetTiers().
                for (int i = 0; i < unlockedTiers.Count; ++i)
                {
                    // Entries set to -1 by the unlock filter are treated as locked tiers and
                    // skipped.
                    if(unlockedTiers[i] == -1)
                    {
                        continue;
                    }

                    // get the ship 
                    if(campaign.GetShips()[i] == shipDM.GetTemplateID())
                    {
                        toContinue = true;
                        break;
                    }
                }
            }

            if (toContinue == false)
                return false;
        }
        else
        { 
            return false; // If you cannot read shipID then you can't get any further than Manufacturer
        }

        // If you cannot read the game mode, we have at least the manufacturer and ship
        // Is this a valid game mode name? It might have been removed from the build
        if (cachedDetailsFromSave.ContainsKey("GameMode") == false ||         // If game mode is not in key
            Game.Instance.ModuleManager.FoundGameModeMetaInfo.Where(meta => meta.InternalName.Equals((string)cachedDetailsFromSave["GameMode"])).FirstOrDefault() == null)   // It is in key, but invalid
        {
            return false;
        }

        return true;   
    }

    /// <summary>
    /// Returns the campaign tier IDs with locked ones set to -1 by the profile filter event; the
    /// first tier is always restored so it counts as unlocked. Example: [10, 11, 12] filtered to
    /// [-1, -1, 12] comes back as [10, -1, 12].
    /// </summary>
    List<int> GetUnlockedTiers(Campaign_DataMap campaign)
    {
        // Copied so the filter event edits this list and not the campaign's own tier data.
        List<int> existingTierIDs = new List<int>(campaign.GetTiers());

        // get and set the first element!
        int firstElem = existingTierIDs[0];

        // Pass to the event
        Hashtable details = new Hashtable();
        details["ids"] = existingTierIDs;
        
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST, new ActionEventArgs(details));

        // set back the first element!
        existingTierIDs[0] = firstElem;

        return existingTierIDs;
    }

    protected override void OnDeactivate()
    {
        DisconnectEventHandlers();

        internalStateMachine.IsActive = false;

        if (BreadCrumbGUI != null)
        {
            BreadCrumbGUI.SetStateMachine(null);
        }
    }

    protected void DisconnectEventHandlers()
    {
        internalStateMachine.Changed -= HandleStateChange;
    }

    protected void ConnectEventHandlers()
    {
        // Unhooking first keeps the handler from being attached twice if the state is activated
        // again.
        DisconnectEventHandlers();
        internalStateMachine.Changed += HandleStateChange;
    }

    public override void WindowFound(int assetKey, AbstractGUIWindow window)
    {
    }

    public override void WindowLoaded(int assetKey, AbstractGUIWindow window)
    {
    }

    public void SetGridMenu(GUICellMenu guiObject)
    {
        arcadeManufacturerState.GridGUI = guiObject;
        arcadeRacerState.GridGUI = guiObject;
        arcadeGamemodeState.GridGUI = guiObject;
        arcadeModeCustomisationState.GridGUI = guiObject;
        arcadeRacerCustomisationState.GridGUI = guiObject;
        arcadeTrackState.GridGUI = guiObject;
        arcadeEnumState.GridGUI = guiObject;

    }

    /// <summary>
    /// Sends the current crumb trail and the current state's cached details to the profile so the
    /// menu path can be restored later.
    /// </summary>
    protected void HandleStateChange(FiniteStateMachineSystem fsm)
    {
        // Ignores change events from any other state machine.
        if (fsm != internalStateMachine)
            return;

        Hashtable details = new Hashtable();

        List<string> transitionList = new List<string>();
        foreach (FiniteStateMachineSystem.Crumb crumb in fsm.CrumbTrail)
        {
            // Inserting at the front and then reversing leaves the list in the CrumbTrail's own
            // enumeration order.
            transitionList.Insert(0, crumb.transitionReason);
        }
        transitionList.Reverse();
        details["TransitionList"] = transitionList;

        
        // Only these state types expose cached details; for others no CachedDetails key is sent.
        if (fsm.CurrentState is GUIGridState)
        {
            details["CachedDetails"] = ((GUIGridState)fsm.CurrentState).GetCachedDetails();
        }
        else if (fsm.CurrentState is GUIArcadeModeCustomiseState)
        {
            details["CachedDetails"] = ((GUIArcadeModeCustomiseState)fsm.CurrentState).CachedDetails;
        }
        else if (fsm.CurrentState is GUIRacerCustomisationState)
        {
            details["CachedDetails"] = ((GUIRacerCustomisationState)fsm.CurrentState).GetCachedDetails();
        }

        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.ARCADE_STATE_UPDATE, new ActionEventArgs(details));
    }

    public void OnStateRequestedLeave(AbstractFiniteStateMachineState state, string transitionReason, Hashtable details)
    {

        // An empty reason fits neither a local transition nor the parent, so the request is logged
        // and dropped.
        if (string.IsNullOrEmpty(transitionReason))
        {
            Debug.LogError("Error in ArcadeState: Child state requested leave with empty transition reason! Don't know what to do. Back to main menu?");
            return;
        }

        // Transitions known to the child are handled inside this machine; any other reason is
        // passed up to the parent state.
        if (state.HasTransition(transitionReason))
        {
            internalStateMachine.PerformTransition(transitionReason, details);
            return;
        }

        RequestLeave(transitionReason, details);
    }
}
