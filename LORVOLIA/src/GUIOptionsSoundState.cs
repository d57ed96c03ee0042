/*
 * Shows the sound options window and handles its back button. WindowFound stores the window that
 * the constructor looks up, and hooks up the handler if the state is already active. Activation
 * attaches the handler and shows the window. Deactivation detaches it and hides the window.
 */
using UnityEngine;

/// <summary>
/// Options page for sound; the settings are saved through the window when back is clicked.
/// </summary>
public class GUIOptionsSoundState : AbstractWindowLoadingGUIState {
	private GUIOptionsSound optionsSoundGUI;
	private readonly int OptionsSoundWindowID = 150009;
	
	public GUIOptionsSoundState() : base("GUIOptionsSoundState") {
		if(optionsSoundGUI == null) {
			FindWindow(OptionsSoundWindowID);
		}
	}
	
	private void ConnectEventHandlers() {
		if(optionsSoundGUI == null) return;
		// Detaching first keeps repeated activations from attaching the handler twice.
		DisconnectEventHandlers();
		// Requires the window to be found already; otherwise WindowFound connects it later.
		UIEventListener.Get(optionsSoundGUI.BackButton.gameObject).onClick += HandleBackClicked;
	}
	
	private void DisconnectEventHandlers() {
		if(optionsSoundGUI == null) return;
		UIEventListener.Get(optionsSoundGUI.BackButton.gameObject).onClick -= HandleBackClicked;
	}
	
	#region AbstractGUIState implementation
	protected override void OnActivate ()
	{
		ConnectEventHandlers();
		if (optionsSoundGUI != null && optionsSoundGUI.initialised) {
			optionsSoundGUI.SetWindowVisible(true);
		}
	}
	
	protected override void OnDeactivate ()
	{
		// With the handler detached, clicks while inactive neither save nor leave.
		DisconnectEventHandlers();
		if (optionsSoundGUI != null && optionsSoundGUI.initialised) {
			optionsSoundGUI.SetWindowVisible(false);
		}
	}
	#endregion
	
	#region AbstractWindowLoadingGUIState implementation
	public override void WindowFound (int assetKey, AbstractGUIWindow window)
	{
		if(assetKey == OptionsSoundWindowID) {
			optionsSoundGUI = (GUIOptionsSound)window;
			// The window may arrive before or after activation, so its visibility follows
			// IsActive.
			optionsSoundGUI.SetWindowVisible(IsActive);
			if(IsActive) ConnectEventHandlers();
		}
	}
	#endregion
	
	void HandleBackClicked (GameObject go)
	{
		optionsSoundGUI.SaveConfig();
		RequestLeave("backClicked");
	}
}
