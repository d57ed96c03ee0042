/*
 * Main-menu game state that builds a nested state machine of four menu sub-states linked by named
 * transitions. It also shows a logo window found by asset key, and it leaves with "profileLoaded"
 * once a profile loads. Entering with "LoadScene" set to true starts the stage load and defers
 * setup until React. A grid menu broadcast may arrive before or after the sub-states exist, so it
 * is cached and passed to the two sub-states that use it. Profile events are subscribed while
 * active and unsubscribed on deactivation.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;

public class GameMainMenuState : AbstractWindowLoadingGUIState, IStateMachineEventHandler
{
    #region Private Members

	private GUIMainMenuLogo mainMenuLogo;

    private FiniteStateMachineSystem internalStateMachine;
	private bool loadingLevel;

    private GUIMainMenuState mainMenuState;
    private GUINewGameState newGameState;
    private GUILoadProfileState loadProfileState;
    private GUIProfileManagementState profileManagementState;
	private GUICellMenu gridMenu;

    /// <summary>
    /// Asset key of the logo window: FindWindow is called with it, and WindowFound only accepts a
    /// window reported under it.
    /// </summary>
    private readonly int MainMenuHeadID = 150010;
    #endregion

    #region Constructors & Initialisation

	public GameMainMenuState() : base("GameMainMenuState")
	{
		// Subscribed in the constructor, so the grid can arrive before the sub-states exist; the
		// handler then keeps it until the sub-states are created.
		EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.GRIDGUI_HOOKED_UP, HandleGridGuiHookedup);
    }

	private void InitialiseMainMenuStates()
	{
		if (internalStateMachine == null)
		{
			internalStateMachine = new FiniteStateMachineSystem();

	   	    mainMenuState = new GUIMainMenuState();
            newGameState = new GUINewGameState();
            loadProfileState = new GUILoadProfileState();
            profileManagementState = new GUIProfileManagementState();
            // A grid that arrived earlier through HandleGridGuiHookedup is handed over here; a
            // later broadcast is handled by that method instead.
            if (gridMenu != null)
            {
                loadProfileState.GridGUI = gridMenu;
                profileManagementState.GridGUI = gridMenu;
            }

            mainMenuState.AddTransition("createProfClicked", profileManagementState);
            mainMenuState.AddTransition("loadgameClicked", loadProfileState);

            // A "back" from the new-game screen returns to profile management, not to the main
            // menu, while "back" from the other two screens goes to the main menu.
            newGameState.AddTransition("back", profileManagementState);
            loadProfileState.AddTransition("back", mainMenuState);
            profileManagementState.AddTransition("newProfile", newGameState);
            profileManagementState.AddTransition("back", mainMenuState);

            // Each non-main sub-state also gets an unnamed transition to the main menu state. This
            // is the target that ActivateSubStates and OnDeactivate pass to PerformTransition.
            loadProfileState.AddTransition(mainMenuState);
            profileManagementState.AddTransition(mainMenuState);
            newGameState.AddTransition(mainMenuState);

		    internalStateMachine.AddState(mainMenuState);
		    internalStateMachine.AddState(profileManagementState);
		    internalStateMachine.AddState(newGameState);
		    internalStateMachine.AddState(loadProfileState);
		}
	}

	private void ActivateSubStates()
	{
		internalStateMachine.IsActive = true;
		// Activation always lands on the main menu, so returning to this state never resumes a
		// sub-menu left open earlier.
		if (internalStateMachine.CurrentState != mainMenuState)
		{
			internalStateMachine.PerformTransition(mainMenuState);
		}
	}

   	private void HandleGridGuiHookedup(object sender, ActionEventArgs args)
    {
		if (args != null && args.Data != null && args.Data.ContainsKey("GridGUI"))
		{
			gridMenu = args.Data["GridGUI"] as GUICellMenu;
			// The grid is only pushed into sub-states that already exist; otherwise
			// InitialiseMainMenuStates reads it from gridMenu when it builds them.
			if (internalStateMachine != null)
			{
				loadProfileState.GridGUI = gridMenu;
			    profileManagementState.GridGUI = gridMenu;
			}
		}
    }

	#endregion

    #region  AbstractFiniteStateMachineState Methods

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
			InitialiseMainMenuStates();
		}
	}

	protected override void OnActivate()
	{
	    // FindWindow is only called while the logo is unknown; WindowFound assigns mainMenuLogo
	    // when the window is reported.
	    if (mainMenuLogo == null)
	    {
		    FindWindow(MainMenuHeadID);
	    }

	   if (!loadingLevel)
	   {
		   ActivateSubStates();
		   // The logo is only shown once it is found and initialised; a logo found later gets its
		   // visibility in WindowFound.
		   if (mainMenuLogo != null && mainMenuLogo.initialised)
		   {
		       mainMenuLogo.SetWindowVisible(true);
		   }
	   }

		// These subscriptions are added on each activation and removed in OnDeactivate, so profile
		// events only reach this state while it is active.
		EventSystem.Profiles.SubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_LOADED, HandleProfileLoaded);
		EventSystem.Profiles.SubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_LOAD_ERROR, HandleProfileLoadError);
	}

	protected override void OnDeactivate()
	{
		if (internalStateMachine != null)
		{
			// The sub-machine is reset to the main menu before going inactive, matching what
			// ActivateSubStates does on the way in.
			if (internalStateMachine.CurrentState != mainMenuState)
			{
				internalStateMachine.PerformTransition(mainMenuState);
			}
			internalStateMachine.IsActive = false;
		}

		if (mainMenuLogo != null && mainMenuLogo.initialised)
		{
		    mainMenuLogo.SetWindowVisible(false);
		}

		EventSystem.Profiles.UnsubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_LOADED, HandleProfileLoaded);
		EventSystem.Profiles.UnsubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_LOAD_ERROR, HandleProfileLoadError);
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
	    if (mainMenuLogo == null)
	    {
		    FindWindow(MainMenuHeadID);
	    }

		InitialiseMainMenuStates();
	}

	#endregion
	//! Reset this state into default conditions
    public override void React(Hashtable args)
    {
        // HookUpWindows runs before ActivateSubStates because activation needs the sub-machine,
        // which is not built when entry started a scene load.
        loadingLevel = false;

		HookUpWindows();
		ActivateSubStates();

		Hashtable data = new Hashtable();

		var stateStructure = GUIOptionsMainState.CreateStateStructure();

		data.Add("States", stateStructure);
		EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SETUP_OPTIONS_POPUP, new ActionEventArgs(data));
	}

	#region IAbstractGUIState Methods

	//! Opportunity to initialise anything that requires the GUI to have hooked it.
	public override void WindowFound(int assetKey, AbstractGUIWindow window)
	{
		if (assetKey == MainMenuHeadID)
		{
			mainMenuLogo = (GUIMainMenuLogo)window;
			// Visibility follows whether this state is active when the window is found, which
			// covers a logo found before or after activation.
			mainMenuLogo.SetWindowVisible(IsActive);
		}
	}

	private void HandleProfileLoaded(object sender, ActionEventArgs args)
	{
		DebugLog.Info("A Profile was loaded: " + Game.Instance.ProfileManager.ActiveProfile.Name);
		// The active profile is only logged here; leaving is requested with the reason
		// "profileLoaded" on this state's own machine.
		base.RequestLeave("profileLoaded");
	}

	private void HandleProfileLoadError(object sender, ActionEventArgs args)
	{
		DebugLog.Info("A Profile could not be loaded");
	}
	#endregion

	public void OnStateRequestedLeave( AbstractFiniteStateMachineState state, string transitionReason, Hashtable details )
	{
		// A reason the requesting sub-state knows is performed inside the sub-machine; any other
		// reason is passed up as this state's own leave request.
		if ( state.HasTransition( transitionReason ) )
		{
			internalStateMachine.PerformTransition( transitionReason, details );
		}
		else
		{
			base.RequestLeave( transitionReason, details );
		}
	}
}
