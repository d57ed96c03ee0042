/*
 * Shows the keyboard options window while the state is active and saves the input configuration
 * when back is pressed. WindowFound and WindowLoaded both store the window, match its visibility
 * to IsActive and attach the back handler if the state is active. OnActivate also connects the
 * handler. ConnectEventHandlers removes any existing handler first, so it stays attached once.
 */
using UnityEngine;

public class GUIOptionsKeyboardState : AbstractWindowLoadingGUIState {
	private GUIOptionsKeyboard keyboardOptionsGUI;
	private readonly int OptionsKeyboardWindowID = 150013;
	
	public GUIOptionsKeyboardState() : base("GUIOptionsKeyboardState") {
		if(keyboardOptionsGUI == null) {
			FindWindow(OptionsKeyboardWindowID);
		}
	}
	
	private void ConnectEventHandlers() {
		// The handler helpers do nothing until a window has arrived.
		if(keyboardOptionsGUI == null) {
			return;
		}
		DisconnectEventHandlers();
		UIEventListener.Get(keyboardOptionsGUI.BackButton.gameObject).onClick += HandleBackClicked;
	}
	
	private void DisconnectEventHandlers() {
		if(keyboardOptionsGUI == null) {
			return;
		}
		UIEventListener.Get(keyboardOptionsGUI.BackButton.gameObject).onClick -= HandleBackClicked;
	}
	
	#region AbstractGUIState implementation
	protected override void OnActivate ()
	{
		// Connects before the initialised check, so a window that exists but is not yet
		// initialised still gets the handler.
		ConnectEventHandlers();
		if (keyboardOptionsGUI != null && keyboardOptionsGUI.initialised) {
			keyboardOptionsGUI.SetWindowVisible(true);
		}
	}
	
	protected override void OnDeactivate ()
	{
		if (keyboardOptionsGUI != null && keyboardOptionsGUI.initialised) {
			keyboardOptionsGUI.SetWindowVisible(false);
		}
	}
	#endregion
	
	#region AbstractWindowLoadingGUIState implementation
	public override void WindowFound (int assetKey, AbstractGUIWindow window)
	{
		if(assetKey == OptionsKeyboardWindowID) {
			keyboardOptionsGUI = (GUIOptionsKeyboard)window;
			keyboardOptionsGUI.SetWindowVisible(IsActive);
			if(IsActive) {
				ConnectEventHandlers();
			}
		}
	}
	
	public override void WindowLoaded (int assetKey, AbstractGUIWindow window)
	{
		if(assetKey == OptionsKeyboardWindowID) {
			keyboardOptionsGUI = (GUIOptionsKeyboard)window;
			keyboardOptionsGUI.SetWindowVisible(IsActive);
			if(IsActive) {
				ConnectEventHandlers();
			}
		}
	}
	#endregion
	
	void HandleBackClicked (GameObject go)
	{
		// The configuration is saved before the transition is requested.
		Game.Instance.CustomInput.saveConfig();
		RequestLeave("backClicked");
	}
}
