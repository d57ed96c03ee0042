/*
 * Runs the main menu window. It looks up the window when the state activates, shows or hides the
 * window along with the state, and wires the window's five buttons to handlers. Continue asks the
 * profile manager to select the most recent profile. New Game and Load Game each request leaving
 * with their own transition name. Options fires a popup event, and Exit opens a confirmation
 * popup. While the state is active, it listens for closed popups and quits the application only
 * when a popup tagged with the exit intent is answered yes.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIMainMenuState : AbstractWindowLoadingGUIState {

	GUIMainMenu mainMenuGUI;

	readonly int MainMenuID = 150000;

	public GUIMainMenuState() : base("GUIMainMenuState") {
		// The GUIManager of the client game object, whether the scene held "LorvoliaGame" or Game
		// instantiated it from the prefab.
		GUIManager gui = Game.Instance.GuiManager;
		// This runs when the state object is built, so it happens before any OnActivate and before
		// any button can raise a popup event.
		gui.InitialisePopupManager();
	}

	void DisconnectEventHandlers () {
		if (mainMenuGUI != null && mainMenuGUI.initialised) {
			UIEventListener.Get(mainMenuGUI.ContinueButton.gameObject).onClick -= HandledContinueClicked;
			UIEventListener.Get(mainMenuGUI.NewGameButton.gameObject).onClick -= HandledNewGameClicked;
			UIEventListener.Get(mainMenuGUI.LoadGameButton.gameObject).onClick -= HandledLoadGameClicked;
			UIEventListener.Get(mainMenuGUI.OptionsButton.gameObject).onClick -= HandledOptionsClicked;
			UIEventListener.Get(mainMenuGUI.ExitGameButton.gameObject).onClick -= HandledExitGameClicked;
		}

		EventSystem.Popups.UnsubscribeBroadcast(GUIPopupEventDispatcher.EventType.POPUP_CLOSED, HandlePopupClosed);
	}

	void ConnectEventHandlers () {
		// Removing the handlers before adding them keeps each delegate attached only once. Without
		// this, calling OnActivate and then WindowFound while active would subscribe twice, and a
		// single click would run its handler twice.
		DisconnectEventHandlers();

		if (mainMenuGUI != null && mainMenuGUI.initialised) {
			UIEventListener.Get(mainMenuGUI.ContinueButton.gameObject).onClick += HandledContinueClicked;
			UIEventListener.Get(mainMenuGUI.NewGameButton.gameObject).onClick += HandledNewGameClicked;
			UIEventListener.Get(mainMenuGUI.LoadGameButton.gameObject).onClick += HandledLoadGameClicked;
			UIEventListener.Get(mainMenuGUI.OptionsButton.gameObject).onClick += HandledOptionsClicked;
			UIEventListener.Get(mainMenuGUI.ExitGameButton.gameObject).onClick += HandledExitGameClicked;
		}

		EventSystem.Popups.SubscribeBroadcast(GUIPopupEventDispatcher.EventType.POPUP_CLOSED, HandlePopupClosed);
	}

	protected override void OnActivate() {
		FindWindows();
		if (mainMenuGUI != null && mainMenuGUI.initialised) {
			mainMenuGUI.SetWindowVisible(true);
		}

		ConnectEventHandlers();
	}

	protected override void OnDeactivate() {
		DisconnectEventHandlers();
		if (mainMenuGUI != null && mainMenuGUI.initialised) {
			mainMenuGUI.SetWindowVisible(false);
		}
	}

	void FindWindows() {
		if (mainMenuGUI == null) {
			// If the window only arrives later through WindowFound, its buttons are connected
			// there while the state is active.
			FindWindow(MainMenuID);
		}
	}

	public override void WindowFound(int assetKey, AbstractGUIWindow window) {
		if (assetKey == MainMenuID) {
			mainMenuGUI = (GUIMainMenu)window;
			// A window found while the state is inactive stays hidden and gets no handlers until
			// OnActivate connects them.
			mainMenuGUI.SetWindowVisible(IsActive);
			if (IsActive) {
				ConnectEventHandlers();
			}
		}
	}

	void HandledContinueClicked(UnityEngine.GameObject go) {
		Game.Instance.ProfileManager.SelectMostRecentProfile();
	}

	void HandledNewGameClicked(UnityEngine.GameObject go) {
		RequestLeave("createProfClicked");
	}

	void HandledLoadGameClicked(UnityEngine.GameObject go) {
		RequestLeave("loadgameClicked");
	}

	void HandledOptionsClicked(UnityEngine.GameObject go) {
		EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SHOW_OPTIONS_POPUP);
	}

	void HandledExitGameClicked(UnityEngine.GameObject go) {
		// Show confirmation {title, message, yes}
		Hashtable details = new Hashtable();
		details.Add("Title", "LV_CONFIRM_EXIT_TITLE");
		details.Add("Message", "LV_CONFIRM_EXIT_MESSAGE");
		details.Add("YesText", "LV_CONFIRM_EXIT_YES");
		details.Add("ShowCancel", true);
		details.Add("Intent", GUIPopupIntent.Exit);
		EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SHOW_CONFIRM_POPUP, new ActionEventArgs(details));
	}

	void HandlePopupClosed(object sender, ActionEventArgs args) {
		Hashtable data = args.Data;
		// Closed popups that carry no Intent key are ignored, so other confirmations that have no
		// intent never reach Quit.
		if (!data.ContainsKey("Intent")) {
			return;
		}

		// Both conditions must hold. A yes on a different intent, or a cancel on the exit intent,
		// leaves the game running.
		if (data["Intent"].Equals(GUIPopupIntent.Exit) && (bool)args.Data["yes"]) {
			UnityEngine.Application.Quit();
		} 
	}
}
