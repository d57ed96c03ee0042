/*
 * Runs the career menus as a nested state machine: manufacturer, then campaign, tier and challenge
 * selection, with racer customisation reachable from the challenge screen and returning to it.
 * Child states ask to leave through OnStateRequestedLeave, which either moves the inner machine or
 * passes the request up to this state's parent. Each inner state change is reported as a profile
 * event carrying the transition trail and a copy of the current state's cached details. A trail
 * handed to the constructor is replayed once on activation. SetGridMenu must give the children
 * their shared grid window before they activate.
 */
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using Fabric;

public class GUICareerState : AbstractWindowLoadingGUIState, IStateMachineEventHandler {
    private FiniteStateMachineSystem internalStateMachine;
    private GUICareerManufacturerState manufacturerState;
    private GUICareerCampaignState campaignState;
    private GUICareerTierState tierState;
    private GUICareerChallengeState challengeState;
    private GUIRacerCustomisationState racerCustomisationState;
    /// <summary>
    /// Shared by the tier, challenge and customisation states, so a racer set in one of them is
    /// seen by the others.
    /// </summary>
    private RacerHolder userCarrerRacer;

    public RacerHolder UserCarrerRacer {
        get { return userCarrerRacer; }
    }

    /// <summary>
    /// Set from saved data in the constructor and consumed in OnActivate, after which both fields
    /// are set to null.
    /// </summary>
    private List<string> stateTrailFromSave = new List<string>();
    private Hashtable cachedDetailsFromSave = new Hashtable();
	
	public GUIBreadCrumb BreadCrumbGUI
	{
		get;
		set;
	}

    public GUICareerState(List<string> loadedStateTrail, Hashtable stateDetails) : base("GUICareerState") {
        userCarrerRacer = new RacerHolder(RacerUsage.CLIENT_OWN_PLAYER);

        stateTrailFromSave = loadedStateTrail;
        cachedDetailsFromSave = stateDetails;

        internalStateMachine = new FiniteStateMachineSystem(this, true);
        manufacturerState = new GUICareerManufacturerState();
        campaignState = new GUICareerCampaignState();
        tierState = new GUICareerTierState(userCarrerRacer);
        challengeState = new GUICareerChallengeState(userCarrerRacer);
        racerCustomisationState = new GUIRacerCustomisationState(userCarrerRacer);

        // Only these reasons move the inner machine. Any other reason a child requests is
        // forwarded to this state's own parent.
        manufacturerState.AddTransition("next", campaignState);
        campaignState.AddTransition("next", tierState);
        tierState.AddTransition("next", challengeState);
        challengeState.AddTransition("customiseracer", racerCustomisationState);
        racerCustomisationState.AddTransition("back", challengeState);

        internalStateMachine.AddState(manufacturerState);
        internalStateMachine.AddState(campaignState);
        internalStateMachine.AddState(tierState);
        internalStateMachine.AddState(challengeState);
        internalStateMachine.AddState(racerCustomisationState);
    }

    protected override void OnActivate() {
        ConnectEventHandlers();
		if(BreadCrumbGUI != null)
		{
        	BreadCrumbGUI.SetStateMachine(internalStateMachine);
		}
        internalStateMachine.IsActive = true;
        if (stateTrailFromSave != null) {
            // The trail is replayed only when the saved details hold both a manufacturer and a
            // campaign, and every transition receives the same details table. Either way the saved
            // data is dropped afterwards, so a later activation replays nothing.
            if (CanLoadSavedState()) {
                foreach(string transition in stateTrailFromSave) {
                    if (string.IsNullOrEmpty(transition)) {
                    } else {
                        internalStateMachine.PerformTransition(transition, cachedDetailsFromSave);
                    }

                }
            }

            stateTrailFromSave = null;
            cachedDetailsFromSave = null;
        }
    }

    private bool CanLoadSavedState() {
        if (!cachedDetailsFromSave.ContainsKey("Manufacturer") || cachedDetailsFromSave["Manufacturer"] == null) {
            return false;
        }
        if (!cachedDetailsFromSave.ContainsKey("Campaign") || cachedDetailsFromSave["Campaign"] == null) {
            return false;
        }

        return true;
    }

    protected override void OnDeactivate() {
        DisconnectEventHandlers();
        internalStateMachine.IsActive = false;
		
		if(BreadCrumbGUI != null)
		{
        	BreadCrumbGUI.SetStateMachine(null);
		}
    }

    protected void DisconnectEventHandlers() {
        internalStateMachine.Changed -= HandleStateChange;
    }

    protected void ConnectEventHandlers() {
        // Removing the handler first keeps a repeated activation from attaching it twice.
        DisconnectEventHandlers();
        internalStateMachine.Changed += HandleStateChange;
    }

    public override void WindowFound(int assetKey, AbstractGUIWindow window) {
    }

    public override void WindowLoaded(int assetKey, AbstractGUIWindow window) {
    }

    /// <summary>
    /// All five child states drive this one window. The grid states log an error on activation if
    /// it was never set.
    /// </summary>
    public void SetGridMenu(GUICellMenu guiObject) {
        manufacturerState.GridGUI = guiObject;
        campaignState.GridGUI = guiObject;
        tierState.GridGUI = guiObject;
        challengeState.GridGUI = guiObject;
        racerCustomisationState.GridGUI = guiObject;
    }

    protected void HandleStateChange(FiniteStateMachineSystem fsm) {
        if (fsm != internalStateMachine) {
            return;
        }

        Hashtable data = new Hashtable();

        // Insert the transition strings in reverse order in a list marking the trail
        List<string> stateTransitions = new List<string>();
        // Inserting each reason at the front and then reversing leaves the list in CrumbTrail's
        // enumeration order. For crumbs "next", "next" the result is ["next", "next"].
        foreach(FiniteStateMachineSystem.Crumb crumb in fsm.CrumbTrail) {
            stateTransitions.Insert(0, crumb.transitionReason);
        }
        stateTransitions.Reverse();
        data["TransitionList"] = stateTransitions;

        // Sort out the cached details
        if (fsm.CurrentState == racerCustomisationState) {
            data["CachedDetails"] = racerCustomisationState.GetCachedDetails();
        } else {
            GUIGridState gridState = fsm.CurrentState as GUIGridState;
            if (gridState != null) {
                data["CachedDetails"] = gridState.GetCachedDetails();
            }
        }

        // Trigger profile event for the profileCareerController
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.CAREER_STATE_UPDATE, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(data));
    }

    public void OnStateRequestedLeave(AbstractFiniteStateMachineState state, string transitionReason, Hashtable details) {
        if (string.IsNullOrEmpty(transitionReason)) {
            UnityEngine.Debug.LogError("Error in CareerState: Child state requested leave with empty transition reason! Don't know what to do. Back to main menu?");
        } else {
            // For example, the manufacturer screen's "mainMenuClicked" has no transition here, so
            // it goes up to this state's parent, while "next" advances the inner machine.
            if (state.HasTransition(transitionReason)) {
                internalStateMachine.PerformTransition(transitionReason, details);
            } else {
                RequestLeave(transitionReason, details);
            }
        }
    }
}
