/*
 * Coordinates the race GUI windows for a GameRaceState. HandleWindow receives loaded windows by
 * asset key and keeps them. Enable subscribes to GUI and profile events that toggle HUD parts,
 * pass part parameters, switch racer-HUD visibility and drive the saving spinner. Update opens the
 * options popup on a cancel or main-menu key. Observe should precede delivery of the on-track
 * window, and the handlers use windows that must already have been delivered.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using UnityEngine;


/// <summary>
/// Handles GUI elements for all race game modes.
/// see /Framework/GUI for game mode independent GUI elements
/// </summary>
public class GameRaceGuiSystem
{
    /// <summary>
    /// Guards Enable against subscribing the same handlers twice.
    /// </summary>
    private bool enabled;
    private GameRaceState parentState;

    private GUI_OnTrackRacer racerGui;
    private GUI_RaceResultsWindowController resultGui;
    private GUI_RaceResultsWindowController resultGuiSmall;
    private GUI_SavingSpinner savingGui;

    private AGameMode observedMatch; 
    private IPlayer observedPlayer;

    /// <summary>
    /// Asset keys that HandleWindow compares against to tell which window was loaded.
    /// </summary>
    public readonly int ONTRACK_GUI = 150016; // GUI_OnTrackRacer
    public readonly int RACERESULT_GUI = 150018; // single player race over
    public readonly int RACERESULT_SMALL_GUI = 150080; // multiplayer race over

	public readonly int SAVING_GUI = 150077; //saving circle

    public GameRaceGuiSystem( GameRaceState owner )
    {
        parentState = owner;
    }

    public void Enable()
    {
        if (!enabled)
        {
            enabled = true;
            EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, HandleSetupRaceGui);
            EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.SET_GAMEMODE_GUI_PARAMETER, HandleSetGuiParameter);
            EventSystem.GUI.SubscribeEventHandler((int)GUIEventDispatcher.EventType.TOGGLE_RACER_GUI_DISPLAY, HandleGUIVisibilityChange);

            EventSystem.Profiles.SubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_SAVE_STARTED, HandleSaveStart);
            EventSystem.Profiles.SubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_SAVE_FINISHED, HandleSaveFinish);
        }
    }


    public void Disable()
    {
        // Unsubscribes whether or not Enable ran. savingGui is not cleared.
        enabled = false;
        racerGui = null;
        resultGui = null;
        resultGuiSmall = null;
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, HandleSetupRaceGui);
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.SET_GAMEMODE_GUI_PARAMETER, HandleSetGuiParameter);
        EventSystem.GUI.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.TOGGLE_RACER_GUI_DISPLAY, HandleGUIVisibilityChange);

        EventSystem.Profiles.UnsubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_SAVE_STARTED, HandleSaveStart);
        EventSystem.Profiles.UnsubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILE_SAVE_FINISHED, HandleSaveFinish);
    }


    public void Update()
    {
        if ( enabled ) //Game Pause ('escape')
        {
            KeyCode keyRef;
            // Either key's release qualifies; keyRef receives the key that was released.
            if (QRCustomInputs.IsActionUp(QRCustomInputs.InputKeys.InternalCancelKey, out keyRef)
                || QRCustomInputs.IsActionUp(QRCustomInputs.InputKeys.InternalShowMainMenuKey, out keyRef))
            {
                //Only open popup when the key has exactly one use
                if ( QRCustomInputs.GetKeyUses( keyRef ).Count == 1 )
                {
                    // Both result windows must have been delivered by HandleWindow before this
                    // runs.
                    if ( !resultGui.gameObject.active && !resultGuiSmall.gameObject.active ) // doesn't show over the result windows
                    {
                        EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SHOW_OPTIONS_POPUP );
                    }
                }
            }
        }
    }


    public void Observe( AGameMode match, IPlayer player )
    {
        observedMatch = match;
        observedPlayer = player;
    }


    public void HandleWindow(int assetKey, AbstractGUIWindow window)
    {
        if ( assetKey == ONTRACK_GUI )
        {
            racerGui = (GUI_OnTrackRacer)window;
            // Passes the match and player stored by Observe, so Observe must come first.
            racerGui.Init( observedMatch, observedPlayer );
            racerGui.SetWindowVisible( false );
        }
        else if ( assetKey == RACERESULT_GUI )
        {
            resultGui = (GUI_RaceResultsWindowController)window;
            resultGui.owner = parentState;
        }
        else if ( assetKey == RACERESULT_SMALL_GUI )
        {
            resultGuiSmall = (GUI_RaceResultsWindowController)window;
            resultGuiSmall.owner = parentState;
        }
        else if ( assetKey == SAVING_GUI )
        {
            savingGui = (GUI_SavingSpinner)window;
            savingGui.SetWindowVisible( false );
        }
    }
	
	#region HudPart
    private void HandleSetupRaceGui( object sender, ActionEventArgs args)
    {
        if ( args != null && args.Data != null )
        {
            foreach ( var dataKey in args.Data.Keys )
            {
                // Each key is a template id and each value a bool state, forwarded per part to the
                // racer HUD.
                int key = (int)dataKey;
                bool state = (bool)args.Data[dataKey];
                racerGui.SetPartActive(key, state);
            }
        }
    }

    
    private void HandleSetGuiParameter(object sender, ActionEventArgs args)
    {
        if ( args != null && args.Data != null )
        {
            // The "id" entry selects the part; the whole table is then passed on.
            int key = (int)args.Data["id"];
            racerGui.SetGuiParameter( key, args.Data );
        }
    }
	#endregion
	
	
    public void ShowRaceResult(MatchResult result, MatchResultAnalysis analysis, AGameModeMeta metaInf)
    {
        // More than one result entry uses resultGui, otherwise resultGuiSmall; e.g. 4 racers pick
        // resultGui, 1 picks resultGuiSmall.
        GUI_RaceResultsWindowController usedResultGui = ( result.Count > 1 ) ? resultGui : resultGuiSmall;
        usedResultGui.SetWindowVisible( true );
        usedResultGui.SetData( observedMatch, result, analysis, metaInf );
        racerGui.SetWindowVisible( false );
    }


    public void SetRacerGuiVisible(bool state)
    {
        if (state)
        {
            // Showing the racer HUD always hides both result windows; hiding it leaves them
            // unchanged.
            resultGui.SetWindowVisible( false );
            resultGuiSmall.SetWindowVisible( false );
        }
        racerGui.SetWindowVisible( state );
    }


    private void HandleGUIVisibilityChange(object sender, ActionEventArgs args)
    {
        if (racerGui != null && args != null && args.Data != null && args.Data.ContainsKey("RacerGUIVisible"))
        {
            bool state = (bool)args.Data["RacerGUIVisible"];
            SetRacerGuiVisible( state );
        }
    }

    #region Saving GUI
    private void HandleSaveStart( object sender, ActionEventArgs args )
    {
        savingGui.SetWindowVisible( true );
		
		// Restart and leave stay disabled on both result windows until HandleSaveFinish re-enables
		// them.
		resultGui.restartButton.GetComponent<UIButton>().isEnabled = false;
		resultGui.leaveButton.GetComponent<UIButton>().isEnabled = false;
		resultGuiSmall.restartButton.GetComponent<UIButton>().isEnabled = false;
		resultGuiSmall.leaveButton.GetComponent<UIButton>().isEnabled = false;
    }
	
	private void HandleSaveFinish( object sender, ActionEventArgs args )
    {
        savingGui.SetWindowVisible( false );
		
		resultGui.restartButton.GetComponent<UIButton>().isEnabled = true;
		resultGui.leaveButton.GetComponent<UIButton>().isEnabled = true;
		resultGuiSmall.restartButton.GetComponent<UIButton>().isEnabled = true;
		resultGuiSmall.leaveButton.GetComponent<UIButton>().isEnabled = true;
		
		// Sends OnHover true to the currently selected object so a re-enabled button under the
		// cursor regains its hover state.
		UICamera.Notify(UICamera.selectedObject, "OnHover", true);
    }
    #endregion
}
