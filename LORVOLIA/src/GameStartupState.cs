using System.Collections;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;

/// <summary>
/// Startup state of the game. Performs the activation of "MainMenu".
/// </summary>
public class GameStartupState : AbstractFiniteStateMachineState {

    #region Basic State methods

    /// <summary>
    /// Default Constructor for ids to avoid null reference while networking
    /// </summary>
    public GameStartupState() 
        : base("GameStartupState") {

    }

    /// <summary>
    /// Checks for load-level-required data and jumps into the base class to activate the given state
    /// </summary>
    /// <param name="details">Checks for "LoadScene" -> loads "GameStartup" if TRUE</param>
    protected override void OnEnter(Hashtable details) {
        //Make sure this application has the neccessary scene loaded to play
        if (details != null && details.ContainsKey("LoadScene") && (bool)details["LoadScene"]) {
            // Scene 0 is loaded before moving to the main menu, so the menu always starts from the
            // startup scene.
            Application.LoadLevel(0);    //Startup scene
        }

        GotoMainMenu();
    }

    /// <summary>
    /// React method. In Standalone mode that toggles the settings. For development clients the
    /// track is initialized for a development race.
    /// </summary>
    /// <param name="args">In Standalone mode may contain "Backwards" with the TRUE (FALSE) to go
    /// back (forward) through the states on the wheel.</param>
    public override void React(Hashtable args) {
        if (Game.Instance.IsStandalone) {

            // The "Backwards" value is read from args but not used by the settings toggle that
            // follows.
            bool backwards = false;
            if(args.ContainsKey("Backwards")) {
                backwards = (bool)args["Backwards"];
            }
            Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.OPTIONS_REQUEST,
                                                                            new ActionEventArgs());
        } else if(Game.Instance.IsClient && Game.Instance.IsDevelopment) {
            // Only development clients that are not standalone set up a dev race from these args.
            Game.Instance.InitTrackForDevLoad(args);
        }
    }

    /// <summary>
    /// Start race - called from teh gui when the play button is pressed while development mode is on
    /// </summary>
    /// <param name="data">gamemode information</param>
    public void StartGameMode(Hashtable data) {
        // The "DEV" flag makes the race state skip career data and later leave through the dev
        // transition. Add throws if "DEV" is already present.
        data.Add("DEV", true);
        RequestLeave("startRace", data);
    }

    /// <summary>
    /// Goto main menu - called from teh gui when the play all button is pressed.
    /// </summary>
    public void GotoMainMenu() {
        Hashtable data = new Hashtable();
        // Asks the next state to load its scene, so the menu does not appear over a leftover
        // track.
        data.Add("LoadScene", true);

        RequestLeave("gotoMainMenu", data);
    }
    #endregion
}
