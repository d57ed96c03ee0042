/*
 * Runs the controller-options window. It requests the window when the state is built, accepts it
 * through either WindowFound or WindowLoaded, and shows it only while the state is active. Its
 * only handler is on the back button, which saves the custom input configuration and then asks to
 * leave with the backClicked transition.
 */
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIOptionsControllerState : AbstractWindowLoadingGUIState {

	GUIOptionsController controllerOptionsGUI;

	readonly int OptionsControllerWindowID = 150014;

	public GUIOptionsControllerState() : base("GUIOptionsControllerState") {
		if (controllerOptionsGUI == null) {
			// The reply for this ID is handled identically by both WindowFound and WindowLoaded
			// below.
			FindWindow(OptionsControllerWindowID);
		}
	}
	void ConnectEventHandlers() {
		if (controllerOptionsGUI == null) {
			return;
		}
		// Removing the handler before adding it leaves a single subscription, even when
		// OnActivate, WindowFound and WindowLoaded all run while the state is active.
		DisconnectEventHandlers();

		// A window found later is connected by WindowFound or WindowLoaded while the state is active.
		UIEventListener.Get(controllerOptionsGUI.BackButton.gameObject).onClick += HandleBackClicked;
	}

	void DisconnectEventHandlers() {
		if (controllerOptionsGUI == null) {
			return;
		}
		UIEventListener.Get(controllerOptionsGUI.BackButton.gameObject).onClick -= HandleBackClicked;
	}

	protected override void OnActivate() {
		ConnectEventHandlers();
		if (controllerOptionsGUI != null && controllerOptionsGUI.initialised) {
			controllerOptionsGUI.SetWindowVisible(true);
		}
	}

	protected override void OnDeactivate() {
		DisconnectEventHandlers();
		if (controllerOptionsGUI != null && controllerOptionsGUI.initialised) {
			controllerOptionsGUI.SetWindowVisible(false);
		}
	}
	public override void WindowFound(int assetKey, AbstractGUIWindow window) {
		if (assetKey == OptionsControllerWindowID) {
			controllerOptionsGUI = (GUIOptionsController)window;
			controllerOptionsGUI.SetWindowVisible(IsActive);
			if (IsActive) {
				ConnectEventHandlers();
			}
		}
	}

	public override void WindowLoaded(int assetKey, AbstractGUIWindow window) {
		if (assetKey == OptionsControllerWindowID) {
			controllerOptionsGUI = (GUIOptionsController)window;
			controllerOptionsGUI.SetWindowVisible(IsActive);
			if (IsActive) {
				ConnectEventHandlers();
			}
		}
	}

	void HandleBackClicked(UnityEngine.GameObject go) {
		// Within this state, only the back button saves. If the state is left any other way,
		// saveConfig is never called.
		Game.Instance.CustomInput.saveConfig();
		RequestLeave("backClicked");
	}
}
