/*
 * Shows the window for naming a new profile and creates that profile in the slot picked on entry.
 * The window is requested at construction and again on entry if still missing. WindowFound stores
 * it, matches its visibility to IsActive, and wires it when active. Activation attaches the back,
 * apply and submit handlers and shows the window; deactivation undoes both.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUINewGameState : AbstractWindowLoadingGUIState {

	GUINewProfile newprofileGUI;
	readonly int NewProfileWindowID = 150015;
	/// <summary>
	/// Stays -1 until OnEnter sets it.
	/// </summary>
	int slotNumber = -1;

	/// <summary>
	/// The lookup starts at construction, so the window can already be known before the state is
	/// first entered.
	/// </summary>
	public GUINewGameState() : base("GUINewGameState") {
		if (newprofileGUI == null) {
			FindWindow(NewProfileWindowID);
		}
	}

	void DisconnectEventHandlers() {
		if (newprofileGUI != null && newprofileGUI.initialised) {
			UIEventListener.Get(newprofileGUI.NameInput.gameObject).onSubmit -= HandledApplyClicked;
			UIEventListener.Get(newprofileGUI.BackButton.gameObject).onClick -= HandledBackClicked;
			UIEventListener.Get(newprofileGUI.ApplyButton.gameObject).onClick -= HandledApplyClicked;
		}
	}

	void ConnectEventHandlers() {
		// Removing before adding means a second activation still leaves just one subscription per
		// event.
		DisconnectEventHandlers();

		if (newprofileGUI != null && newprofileGUI.initialised) {
			// Submitting the name field applies just like the button.
			UIEventListener.Get(newprofileGUI.NameInput.gameObject).onSubmit += HandledApplyClicked;
			UIEventListener.Get(newprofileGUI.BackButton.gameObject).onClick += HandledBackClicked;
			UIEventListener.Get(newprofileGUI.ApplyButton.gameObject).onClick += HandledApplyClicked;
		}
	}

	/// <summary>
	/// A window not yet found is skipped here; WindowFound wires it later if the state is active by
	/// then.
	/// </summary>
	protected override void OnActivate() {
		ConnectEventHandlers();
		if (newprofileGUI != null && newprofileGUI.initialised) {
			newprofileGUI.SetWindowVisible(true);
		}
	}

	protected override void OnDeactivate() {
		DisconnectEventHandlers();
		if (newprofileGUI != null && newprofileGUI.initialised) {
			newprofileGUI.SetWindowVisible(false);
		}
	}

	protected override void OnEnter(Hashtable details) {
		// Slots are 1-based: grid index 0 becomes slot 1. details must hold an int SelectedSlot.
		slotNumber = (int)details["SelectedSlot"] + 1;
		if (newprofileGUI == null) {
			FindWindow(NewProfileWindowID);
		}
	}

	public override void WindowFound(int assetKey, AbstractGUIWindow window) {
		if (assetKey == NewProfileWindowID) {
			newprofileGUI = (GUINewProfile)window;
			// A window found while the state is inactive stays hidden until OnActivate shows it.
			newprofileGUI.SetWindowVisible(IsActive);
			if (IsActive) {
				ConnectEventHandlers();
			}
		}
	}

	void HandledBackClicked(UnityEngine.GameObject go) {
		RequestLeave("back");
	}

	void HandledApplyClicked(UnityEngine.GameObject go) {
		// The name is read from the field at click time and paired with the slot set in OnEnter.
		if (ValidNameEntered(newprofileGUI.NameInput.text)) {
			// This state does not leave after creating; what follows is left to ProfileManager.
			Game.Instance.ProfileManager.CreateProfile(newprofileGUI.NameInput.text, slotNumber);
		}
	}

	bool ValidNameEntered(string name) {
		return true;
	}
}
