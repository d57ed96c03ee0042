/*
 * Garage game state that owns a nested state machine holding one navigation-menu sub-state.
 * Entering with "LoadScene" set to true starts loading the menu stage and skips building the
 * sub-machine. React later clears the loading flag, builds and activates the sub-machine, and asks
 * the popup system to set up the options popup. Leave requests from sub-states are either handled
 * inside the sub-machine or passed up to this state's own machine.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;

public class GameGarageState: AbstractFiniteStateMachineState, IStateMachineEventHandler
{
    #region  Private Members

	private FiniteStateMachineSystem internalStateMachine;
	private bool loadingLevel;

    GUINavMenuState navMenuState;

    #endregion

    #region  Constructors & Initialisation

	public GameGarageState() : base("GameGarageState")
	{
	}

	private void InitialiseGarageMenuStates()
	{
	   	// The null check lets OnEnter, HookUpWindows and React all call this, while only the first
	   	// call builds the sub-machine.
	   	if (internalStateMachine == null)
		{
			internalStateMachine = new FiniteStateMachineSystem(this, false);

            navMenuState = new GUINavMenuState();

	   	    internalStateMachine.AddState(navMenuState);
		}
	}

	private void ActivateSubStates()
	{
		// This needs InitialiseGarageMenuStates to have run first, since the machine is used
		// without a null check.
		internalStateMachine.IsActive = true;
	}

	#endregion

    #region  AbstractFiniteStateMachineState Methods

	protected override void OnActivate()
	{
	   // While a scene load is pending, activation is skipped; React activates the sub-states once
	   // it runs.
	   if (!loadingLevel)
	   {
		   ActivateSubStates();
	   }
	}

	protected override void OnDeactivate()
	{
		// The profile save is requested on every deactivation, before the sub-states are switched
		// off.
		EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.SAVE);

		// The sub-state machine may not be built yet when deactivating right after a LoadScene
		// entry.
		if (internalStateMachine != null)
			internalStateMachine.IsActive = false;
	}

	protected override void OnEnter(Hashtable details)
	{
		if (details != null && details.ContainsKey ("LoadScene") && (bool)details["LoadScene"] == true)
		{
			loadingLevel = true;
			Game.Instance.Levelloader.EventTypeToTriggerBeforeLoad = 8;
			Game.Instance.Levelloader.EventTypeToTriggerAfterLoad = 0;
			Game.Instance.Levelloader.StartLoadScene("GUI_Main_Menu_Stage", false, false, Lv.GetRandom("load_hint"));
		}
		else
		{
			InitialiseGarageMenuStates();
		}
	}

	protected override void DoDuringState()
	{
		if (internalStateMachine != null)
			internalStateMachine.Update();
	}

	#endregion

    #region  IStateMachineEventHandler Methods

	public void HookUpWindows()
	{
		InitialiseGarageMenuStates();
	}

	#endregion
	//! Reset this state into default conditions
    public override void React(Hashtable args)
    {
        loadingLevel = false;

		HookUpWindows();
		ActivateSubStates();

		Hashtable data = new Hashtable();

		var stateStructure = GUIOptionsMainState.CreateStateStructure();

		data.Add("States", stateStructure);
		EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SETUP_OPTIONS_POPUP, new ActionEventArgs(data));
	}

	public void OnStateRequestedLeave(AbstractFiniteStateMachineState state, string transitionReason, Hashtable details)
	{
		// A reason the requesting sub-state knows is handled inside the sub-machine; any other
		// reason becomes a leave request on this state.
		if (state.HasTransition(transitionReason))
		{
			internalStateMachine.PerformTransition(transitionReason, details);
		}
		else
		{
			base.RequestLeave(transitionReason, details);
		}
	}
}
