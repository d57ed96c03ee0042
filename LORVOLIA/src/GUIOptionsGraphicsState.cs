/*
 * Runs the graphics-options window. It requests the window when the state is built, stores the
 * window when WindowFound or WindowLoaded reports it, and shows it only while the state is active.
 * The back button is wired only when the window is already initialised at activation, or when it
 * finishes loading while the state is active. Pressing it makes the window save its configuration
 * and then asks to leave with backClicked.
 */
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIOptionsGraphicsState : AbstractWindowLoadingGUIState {

	GUIOptionsGraphics optionsGraphicsGUI;

	readonly int OptionsGraphicsWindowID = 150012;

	public GUIOptionsGraphicsState () : base("GUIOptionsGraphicsState") {
		if (optionsGraphicsGUI == null) {
			FindWindow(OptionsGraphicsWindowID);
		}
	}

	/// <summary>
	/// This reads optionsGraphicsGUI without a null check, so it may only be called after the
	/// window has been stored.
	/// </summary>
	void ConnectEventHandlers() {
		DisconnectEventHandlers();

		UIEventListener.Get(optionsGraphicsGUI.BackButton.gameObject).onClick += HandleBackClicked;
	}

	void DisconnectEventHandlers() {
		UIEventListener.Get(optionsGraphicsGUI.BackButton.gameObject).onClick -= HandleBackClicked;
	}

	protected override void OnActivate() {
		// Handlers are connected only when the window is ready; a window that loads later is
		// connected once it has finished loading.
		if (optionsGraphicsGUI != null && optionsGraphicsGUI.initialised) {
			ConnectEventHandlers();
			optionsGraphicsGUI.SetWindowVisible(true);
		}
	}

	protected override void OnDeactivate() {
		if (optionsGraphicsGUI != null && optionsGraphicsGUI.initialised) {
			DisconnectEventHandlers();
			optionsGraphicsGUI.SetWindowVisible(false);
		}
	}

	/// <summary>
	/// This only stores the window and shows or hides it; it adds no click handler. Only OnActivate
	/// and WindowLoaded connect the back button.
	/// </summary>
	public override void WindowFound(int assetKey, AbstractGUIWindow window) {
		if (assetKey == OptionsGraphicsWindowID) {
			optionsGraphicsGUI = (GUIOptionsGraphics)window;
			optionsGraphicsGUI.SetWindowVisible(IsActive);
		}
	}

	public override void WindowLoaded(int assetKey, AbstractGUIWindow window) {
		if (assetKey == OptionsGraphicsWindowID) {
			optionsGraphicsGUI = (GUIOptionsGraphics)window;
			optionsGraphicsGUI.SetWindowVisible(IsActive);
			if (IsActive) {
				ConnectEventHandlers();
			}
		}
	}

	void HandleBackClicked(UnityEngine.GameObject go) {
		optionsGraphicsGUI.SaveConfig();
		RequestLeave("backClicked");
	}
}
