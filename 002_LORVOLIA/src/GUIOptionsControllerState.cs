using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

/// <summary>
/// Controller options screen; leaving it saves the input configuration.
/// </summary>
public class GUIOptionsControllerState : AbstractWindowLoadingGUIState {

	GUIOptionsController controllerOptionsGUI;

	readonly int OptionsControllerWindowID = 150014;

	public GUIOptionsControllerState() : base("GUIOptionsControllerState") {
		if (controllerOptionsGUI == null) {
			FindWindow(OptionsControllerWindowID);
		}
	}
	void ConnectEventHandlers() {
		DisconnectEventHandlers();

		// Requires controllerOptionsGUI to be set before the first activation.
		UIEventListener.Get(controllerOptionsGUI.BackButton.gameObject).onClick += HandleBackClicked;
	}

	void DisconnectEventHandlers() {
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
		}
	}

	/// <summary>
	/// Both the found and the loaded callbacks assign the window, whichever comes first.
	/// </summary>
	public override void WindowLoaded(int assetKey, AbstractGUIWindow window) {
		if (assetKey == OptionsControllerWindowID) {
			controllerOptionsGUI = (GUIOptionsController)window;
			controllerOptionsGUI.SetWindowVisible(IsActive);
		}
	}

	void HandleBackClicked(UnityEngine.GameObject go) {
		// The input configuration is saved on every back click, before leaving.
		Game.Instance.CustomInput.saveConfig();
		RequestLeave("backClicked");
	}
}
