/*
 * Main options menu with a back button and four buttons, each of which leaves with its own
 * transition reason. Handlers are attached on activation and removed on deactivation, but only
 * once the window is initialised. The window is requested at construction and again on enter if it
 * is still missing. CreateStateStructure builds the options graph: the main state plus sound,
 * graphics, keyboard and controller states, each returning to main on "backClicked".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIOptionsMainState : AbstractWindowLoadingGUIState {
	private GUIOptionsMain optionsMainGUI;
	private readonly int OptionsMainWindowID = 150008;
	
	public GUIOptionsMainState() : base("GUIOptionsMainState") {
		if(optionsMainGUI == null) {
			FindWindow(OptionsMainWindowID);
		}
	}
	
	private void DisconnectEventHandlers() {
		// Buttons are touched only on an initialised window, so both helpers do nothing before the
		// window is ready.
		if(optionsMainGUI != null && optionsMainGUI.initialised) {
			UIEventListener.Get(optionsMainGUI.BackButton.gameObject).onClick -= HandledBackClicked;
			UIEventListener.Get(optionsMainGUI.GraphicsButton.gameObject).onClick -= HandledGraphicsClicked;
			UIEventListener.Get(optionsMainGUI.AudioButton.gameObject).onClick -= HandledAudioClicked;
			UIEventListener.Get(optionsMainGUI.KeyboardButton.gameObject).onClick -= HandledKeyboardClicked;
			UIEventListener.Get(optionsMainGUI.ControllerButton.gameObject).onClick -= HandledControllerClicked;
		}
	}
	
	private void ConnectEventHandlers() {
		// Removing first stops a second activation from adding duplicate handlers.
		DisconnectEventHandlers();
		if(optionsMainGUI != null && optionsMainGUI.initialised) {
			UIEventListener.Get(optionsMainGUI.BackButton.gameObject).onClick += HandledBackClicked;
			UIEventListener.Get(optionsMainGUI.GraphicsButton.gameObject).onClick += HandledGraphicsClicked;
			UIEventListener.Get(optionsMainGUI.AudioButton.gameObject).onClick += HandledAudioClicked;
			UIEventListener.Get(optionsMainGUI.KeyboardButton.gameObject).onClick += HandledKeyboardClicked;
			UIEventListener.Get(optionsMainGUI.ControllerButton.gameObject).onClick += HandledControllerClicked;
		}
	}
#region AbstractWindowLoadingGUIState
	protected override void OnActivate ()
	{
		// WindowFound and WindowLoaded only set visibility, so handlers are attached here.
		ConnectEventHandlers();
		if(optionsMainGUI != null && optionsMainGUI.initialised) {
			optionsMainGUI.SetWindowVisible(true);
		}
	}
	
	protected override void OnDeactivate ()
	{
		DisconnectEventHandlers();
		if(optionsMainGUI != null && optionsMainGUI.initialised) {
			optionsMainGUI.SetWindowVisible(false);
		}
	}
	
	protected override void OnEnter (Hashtable details)
	{
		if(optionsMainGUI == null) {
			FindWindow(OptionsMainWindowID);
		}
	}
		
	public override void WindowFound (int assetKey, AbstractGUIWindow window)
	{
		if(assetKey == OptionsMainWindowID) {
			optionsMainGUI = (GUIOptionsMain)window;
			optionsMainGUI.SetWindowVisible(IsActive);
		}
	}
	
	public override void WindowLoaded (int assetKey, AbstractGUIWindow window)
	{
		if(assetKey == OptionsMainWindowID) {
			optionsMainGUI = (GUIOptionsMain)window;
			optionsMainGUI.SetWindowVisible(IsActive);
		}
	}
#endregion
	
	void HandledBackClicked (GameObject go)
	{
		// Main has no "backClicked" transition of its own. GUIOptionsState turns this reason into
		// leaving the whole options popup when main is its base state.
		RequestLeave("backClicked");
	}
	
	void HandledGraphicsClicked (GameObject go)
	{
		RequestLeave("graphicsClicked");
	}
	
	void HandledAudioClicked (GameObject go)
	{
		// The audio button uses the "soundClicked" reason, which matches the transition to the
		// sound state.
		RequestLeave("soundClicked");
	}
	
	void HandledKeyboardClicked (GameObject go)
	{
		RequestLeave("keyboardClicked");
	}
	
	void HandledControllerClicked (GameObject go)
	{
		RequestLeave("controllerClicked");
	}
	
	/// <summary>
	/// Order matters: GUIOptionsState.SetupWith makes the first listed state its base, so the main
	/// state is added first.
	/// </summary>
	public static List<AbstractWindowLoadingGUIState> CreateStateStructure() {
		List<AbstractWindowLoadingGUIState> allStates = new List<AbstractWindowLoadingGUIState>();
		AbstractWindowLoadingGUIState mainState = new GUIOptionsMainState();
		AbstractWindowLoadingGUIState soundState = new GUIOptionsSoundState();
		AbstractWindowLoadingGUIState graphicsState = new GUIOptionsGraphicsState();
		AbstractWindowLoadingGUIState keyboardState = new GUIOptionsKeyboardState();
		AbstractWindowLoadingGUIState controllerState = new GUIOptionsControllerState();
			
		// Each reason must equal the string that main's matching handler passes to RequestLeave.
		mainState.AddTransition("soundClicked", soundState);
		mainState.AddTransition("graphicsClicked", graphicsState);
		mainState.AddTransition("keyboardClicked", keyboardState);
		mainState.AddTransition("controllerClicked", controllerState);

		// Sub-states are not the base, so their "backClicked" becomes an inner transition back to
		// main.
		soundState.AddTransition("backClicked", mainState);
		graphicsState.AddTransition("backClicked", mainState);
		keyboardState.AddTransition("backClicked", mainState);
		controllerState.AddTransition("backClicked", mainState);
			
		allStates.Add(mainState);
		allStates.Add(soundState);
		allStates.Add(graphicsState);
		allStates.Add(keyboardState);
		allStates.Add(controllerState);
			
		return allStates;
	}
}
