/*
 * Runs a menu with career, arcade and profile tabs by hosting its own finite state machine, whose
 * three states switch between each other through named transitions. FindWindows requests windows
 * by asset id, and WindowFound stores them in fields. Each activation then builds a fresh state
 * machine, injects the grid, breadcrumb and list windows into the new states, and connects button
 * and event handlers, in that order, because the handlers subscribe to the new machine's Changed
 * event. The last career or arcade choice is saved through profile events on each state change and
 * restored on activation. Leave requests from child states become inner transitions where possible
 * and are otherwise passed outward.
 */
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using System.Collections.Generic;

public class GUINavMenuState : AbstractWindowLoadingGUIState, IStateMachineEventHandler
{
    /// <summary>
    /// Asset ids that FindWindows requests and that WindowFound matches to decide which field, and
    /// which window type cast, a found window gets.
    /// </summary>
    private const int NavigationWindowID = 150017;
    private const int GridLayoutID = 150075;

    private const int BreadCrumbMenuID = 150076;

    private const int UnlocksPopupId = 150019;

    private const int StatsWindowId = 150079;
    private const int AchievementsWindowId = 150081;

    // Gui Objects

    private GUINavigationMenu navigationGUI;
    private GUICellMenu gridGUI;
    private GUIBreadCrumb breadCrumbGUI;
    private GUIUnlockPopup unlockPopup;
    private GUI_Statistics statsGui;
    private GUI_Achievements achievementsGui;

    // State Machine
    private FiniteStateMachineSystem internalStateMachine;

    // States
    private GUICareerState careerState;
    private GUIArcadeState arcadeState;
    private GUIProfileState profileState;

    public GUINavMenuState() : base("GUINavMenuState")
    {
        // Looks windows up early; OnActivate calls FindWindows again, and its null checks skip any
        // window already stored.
        FindWindows();
    }

    public GUIBreadCrumb BreadCrumbGUI
    {
        get
        {
            return breadCrumbGUI;
        }
    }

    /// <summary>
    /// Resets and drops any earlier machine, so every activation starts with new state objects.
    /// Career and arcade data come back in the Hashtable handed to each request event, under
    /// "TransitionList" and "CachedDetails". A missing key passes null to that constructor
    /// argument, since the Hashtable indexer returns null and the as cast keeps it.
    /// </summary>
    private void InitInternalStateMachine()
    {
        if (internalStateMachine != null)
        {
            internalStateMachine.ResetStateMachine();
            internalStateMachine = null;
        }

        // Create a new state machine
        internalStateMachine = new FiniteStateMachineSystem(this, false);

        // Get Module Caches
        Hashtable list = new Hashtable();
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.REQUEST_CAREER_STATE_DATA, new ActionEventArgs(list));
        careerState = new GUICareerState(list["TransitionList"] as List<string>, list["CachedDetails"] as Hashtable);

        list = new Hashtable();
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.REQUEST_ARCADE_STATE_DATA, new ActionEventArgs(list));
        arcadeState = new GUIArcadeState(list["TransitionList"] as List<string>, list["CachedDetails"] as Hashtable);
		
        // The three states are linked so each can reach the other two. The names "careermode",
        // "arcademode" and "profile" are the ones the tab click handlers, OnActivate and
        // HandleStateChange rely on.
        profileState = new GUIProfileState();

        // Set Transitions
        careerState.AddTransition("arcademode", arcadeState);
        careerState.AddTransition("profile", profileState);

        arcadeState.AddTransition("careermode", careerState);
        arcadeState.AddTransition("profile", profileState);

		profileState.AddTransition("careermode", careerState);
		profileState.AddTransition("arcademode", arcadeState);

        // Add State to the State Machine
        internalStateMachine.AddState(careerState);
        internalStateMachine.AddState(arcadeState);
		internalStateMachine.AddState(profileState);
    }

    /// <summary>
    /// Requests only windows whose field is still null, so the popup, statistics and achievements
    /// windows kept across OnLeave are not searched for again.
    /// </summary>
    private void FindWindows()
    {
        if (navigationGUI == null)
        {
            FindWindow(NavigationWindowID);
        }

        if (breadCrumbGUI == null)
        {
            FindWindow(BreadCrumbMenuID);
        }

        if (gridGUI == null)
        {
            FindWindow(GridLayoutID);
        }

        if (unlockPopup == null)
        {
            FindWindow(UnlocksPopupId);
        }

        if (statsGui == null)
        {
            FindWindow(StatsWindowId);
        }

        if (achievementsGui == null)
        {
            FindWindow(AchievementsWindowId);
        }
    }

    /// <summary>
    /// Needs internalStateMachine to be non-null, so it may run only after
    /// InitInternalStateMachine. Removing a click handler that was never added leaves the onClick
    /// delegate unchanged.
    /// </summary>
    private void DisconnectEventHandlers()
    {
        // Unsubscribe from Grid Skeleton Event
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED, HandleCellSkeletonCreated);

        if (navigationGUI != null && navigationGUI.initialised)
        {
            UIEventListener.Get(navigationGUI.CareerButton.gameObject).onClick -= HandledCareerClicked;
            UIEventListener.Get(navigationGUI.ArcadeButton.gameObject).onClick -= HandledArcadeClicked;
            UIEventListener.Get(navigationGUI.ProfileButton.gameObject).onClick -= HandledProfileClicked;
            UIEventListener.Get(navigationGUI.OptionsButton.gameObject).onClick -= HandledOptionsClicked;
            UIEventListener.Get(navigationGUI.MainMenuButton.gameObject).onClick -= HandledMainMenuClicked;

        }

        EventSystem.Profiles.UnsubscribeBroadcast(ProfileEventDispatcher.EventType.ITEMS_UNLOCKED, OnItemsUnlocked);

        internalStateMachine.Changed -= HandleStateChange;
    }

    private void ConnectEventHandlers()
    {
        // Removing first keeps repeated calls from adding each handler twice.
        DisconnectEventHandlers();

        // Tab buttons are wired only once the navigation window exists and is initialised;
        // otherwise they stay without handlers for this activation.
        if (navigationGUI != null && navigationGUI.initialised)
        {
            UIEventListener.Get(navigationGUI.CareerButton.gameObject).onClick += HandledCareerClicked;
            UIEventListener.Get(navigationGUI.ArcadeButton.gameObject).onClick += HandledArcadeClicked;
            UIEventListener.Get(navigationGUI.ProfileButton.gameObject).onClick += HandledProfileClicked;
            UIEventListener.Get(navigationGUI.OptionsButton.gameObject).onClick += HandledOptionsClicked;
            UIEventListener.Get(navigationGUI.MainMenuButton.gameObject).onClick += HandledMainMenuClicked;
        }

        EventSystem.Profiles.SubscribeBroadcast(ProfileEventDispatcher.EventType.ITEMS_UNLOCKED, OnItemsUnlocked);

        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED, HandleCellSkeletonCreated);

        internalStateMachine.Changed += HandleStateChange;
    }

    protected override void OnActivate()
    {
        // The order matters: the states must exist before windows are injected into them, and the
        // machine must exist before ConnectEventHandlers subscribes to its Changed event.
        InitInternalStateMachine();
        FindWindows();
        InjectGridGUIToStates();
        InjectBreadCrumbGUIToStates();
        InjectMiscGUIsToStates();
        ConnectEventHandlers();

        // Raised after the handlers are connected, so any ITEMS_UNLOCKED broadcast it leads to
        // already reaches OnItemsUnlocked.
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.TRIGGER_PENDING_UNLOCKS);

        internalStateMachine.IsActive = true;

        // The profile system fills "Transition" with the last saved play mode. It is applied only
        // if the current state offers that transition. For example, "arcademode" from the career
        // state moves to arcade, while an empty or unknown name leaves the starting state as it
        // is.
        Hashtable profile = new Hashtable();
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.REQUEST_LAST_PLAY_MODE, new ActionEventArgs(profile));
        if (profile.ContainsKey("Transition"))
        {
            string transition = profile["Transition"] as string;
            if (!string.IsNullOrEmpty(transition) && internalStateMachine.CurrentState.HasTransition(transition))
            {
                internalStateMachine.PerformTransition(transition);
            }
        }

        if ((navigationGUI != null) && navigationGUI.initialised)
        {
            // Only career and arcade have a tab ticked here; in the profile state the tab checks
            // are left as they were.
            navigationGUI.SetWindowVisible(true);

            // handle tab button checks appropriately
            if (internalStateMachine.CurrentState == careerState)
            {
                navigationGUI.CareerButton.TabCheck.isChecked = true;
            }
            else if (internalStateMachine.CurrentState == arcadeState)
            {
                navigationGUI.ArcadeButton.TabCheck.isChecked = true;
            }
        }
    }

    /// <summary>
    /// Hides the navigation, breadcrumb and grid windows and clears the racers of the career and
    /// arcade states. Those states exist only once OnActivate has run, so deactivation must follow
    /// an activation.
    /// </summary>
    protected override void OnDeactivate()
    {
        DisconnectEventHandlers();

        internalStateMachine.IsActive = false;

        if ((navigationGUI != null) && navigationGUI.initialised)
        {
            navigationGUI.SetWindowVisible(false);
        }

        if (breadCrumbGUI != null && breadCrumbGUI.initialised)
        {
            breadCrumbGUI.SetWindowVisible(false);
        }

        if (gridGUI != null && gridGUI.initialised)
        {
            gridGUI.SetWindowVisible(false);
        }

        careerState.UserCarrerRacer.SetRacer(null);
        arcadeState.UserArcadeRacer.SetRacer(null);
    }

    /// <summary>
    /// Clears the grid's contents and forgets the navigation, breadcrumb and grid windows, so the
    /// next FindWindows requests them again. The popup, statistics and achievements windows stay
    /// stored.
    /// </summary>
    protected override void OnLeave()
    {
        if (gridGUI != null && gridGUI.initialised)
        {
            gridGUI.ResetContentsView(true);
        }

        navigationGUI = null;
        breadCrumbGUI = null;
        gridGUI = null;
    }

    /// <summary>
    /// Stores each found window in the field for its asset id, casting it to that field's type; a
    /// window of another type under one of these ids throws InvalidCastException. The grid is also
    /// broadcast as GRIDGUI_HOOKED_UP under the key "GridGUI".
    /// </summary>
    public override void WindowFound(int assetKey, AbstractGUIWindow window)
    {
        // grab the navigation box
        if (assetKey == NavigationWindowID)
        {
            navigationGUI = (GUINavigationMenu)window;
        }

        if (assetKey == GridLayoutID)
        {
            gridGUI = (GUICellMenu)window;

            Hashtable details = new Hashtable();
            details["GridGUI"] = gridGUI;
            EventSystem.GUI.TriggerEvent(this, GUIEventDispatcher.EventType.GRIDGUI_HOOKED_UP, new ActionEventArgs(details));
        }

        if (assetKey == BreadCrumbMenuID)
        {
            breadCrumbGUI = (GUIBreadCrumb)window;
        }

        if (assetKey == UnlocksPopupId)
        {
            unlockPopup = (GUIUnlockPopup)window;
        }

        if (assetKey == StatsWindowId)
        {
            statsGui = (GUI_Statistics)window;
        }
        else if (assetKey == AchievementsWindowId)
        {
            achievementsGui = (GUI_Achievements)window;
        }

    }

    /// <summary>
    /// Clicking the active tab does nothing. Otherwise the machine moves to career, and the arcade
    /// button stays disabled until the next CELLGUI_SKELETON_CREATED broadcast re-enables all three
    /// tab buttons.
    /// </summary>
    private void HandledCareerClicked(GameObject go)
    {
        if (internalStateMachine.CurrentState == careerState)
        {
            return;
        }

        internalStateMachine.PerformTransition("careermode");
        navigationGUI.ArcadeButton.isEnabled = false;
    }

    /// <summary>
    /// Same pattern as the career tab: the career button stays disabled until the next
    /// CELLGUI_SKELETON_CREATED broadcast.
    /// </summary>
    private void HandledArcadeClicked(GameObject go)
    {
        if (internalStateMachine.CurrentState == arcadeState)
        {
            return;
        }

        internalStateMachine.PerformTransition("arcademode");
        navigationGUI.CareerButton.isEnabled = false;
    }

    /// <summary>
    /// Here the profile button itself is disabled, until the next CELLGUI_SKELETON_CREATED
    /// broadcast enables it again.
    /// </summary>
    private void HandledProfileClicked(GameObject go)
    {
        if (internalStateMachine.CurrentState == profileState)
        {
            return;
        }

		internalStateMachine.PerformTransition("profile");
        navigationGUI.ProfileButton.isEnabled = false;
    }

    private void HandledOptionsClicked(GameObject go)
    {
		EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SHOW_OPTIONS_POPUP);
    }

    /// <summary>
    /// Asks this state's owner to leave with the reason "mainMenuClicked"; no inner transition is
    /// attempted.
    /// </summary>
    private void HandledMainMenuClicked(GameObject go)
    {
		RequestLeave("mainMenuClicked");
    }

    /// <summary>
    /// Handles leave requests from the inner machine's states. If the requesting state has a
    /// transition named by the reason, the request becomes an inner move, so a child asking for
    /// "profile" switches tabs. Any other reason is passed outward with its details through
    /// RequestLeave.
    /// </summary>
    public void OnStateRequestedLeave(AbstractFiniteStateMachineState state, string transitionReason, Hashtable details)
    {
        if (state.HasTransition(transitionReason))
        {
            internalStateMachine.PerformTransition(transitionReason, details);
        }
        else
        {
            RequestLeave(transitionReason, details);
        }
    }

    /// <summary>
    /// Expects args.Data["Unlocks"] to hold an int array, and needs the popup window to have been
    /// found before an unlock is broadcast.
    /// </summary>
    private void OnItemsUnlocked(object sender, ActionEventArgs args)
    {
        unlockPopup.ShowUnlockedItems((int[])args.Data["Unlocks"]);
    }

    /// <summary>
    /// With no inner machine, only the navigation window is hidden. Otherwise all three tab buttons
    /// are enabled again, undoing what the click handlers disabled.
    /// </summary>
    private void HandleCellSkeletonCreated(object sender, ActionEventArgs args)
    {
        if (internalStateMachine == null)
        {
			navigationGUI.SetWindowVisible(false);
            return;
        }

        // reset buttons
        navigationGUI.CareerButton.isEnabled = true;
        navigationGUI.ArcadeButton.isEnabled = true;
        navigationGUI.ProfileButton.isEnabled = true;
    }

    // STATE MACHINE WINDOW INJECTION METHODS
    private void InjectGridGUIToStates()
    {
        // Each injector hands the same window instance to the states. The injectors must run after
        // InitInternalStateMachine, because the states are rebuilt on every activation.
        careerState.SetGridMenu(gridGUI);
        arcadeState.SetGridMenu(gridGUI);
        profileState.SetGridMenu(gridGUI);
    }

    private void InjectBreadCrumbGUIToStates()
    {
        careerState.BreadCrumbGUI = breadCrumbGUI;
        arcadeState.BreadCrumbGUI = breadCrumbGUI;
        profileState.BreadCrumbGUI = breadCrumbGUI;
    }

    /// <summary>
    /// Only the profile state receives the statistics and achievements windows.
    /// </summary>
    private void InjectMiscGUIsToStates()
    {
        profileState.SetListWindows(statsGui, achievementsGui);
    }

    /// <summary>
    /// Ignores changes from any other machine. Entering career or arcade sends the transition name
    /// that leads back to it, under the same "Transition" key that OnActivate reads. Entering
    /// profile sends no update.
    /// </summary>
    protected void HandleStateChange(FiniteStateMachineSystem fsm)
    {
        if (fsm != internalStateMachine)
        {
            return;
        }

        if (internalStateMachine.CurrentState == careerState || internalStateMachine.CurrentState == arcadeState)
        {
            Hashtable profile = new Hashtable();
            profile["Transition"] = (internalStateMachine.CurrentState == careerState) ? "careermode" : "arcademode";
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.LAST_PLAY_MODE_UPDATE, new ActionEventArgs(profile));
        }
    }
}
