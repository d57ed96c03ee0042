/*
 * In-race options popup. Activation fires MATCH_PAUSE_CHANGED with Enabled true, deactivation
 * fires it with false, and the window's visibility follows IsActive. WindowFound gives the window
 * a reference to this state, which exposes BackToRace, RestartRace, LeaveRace and QuitGame. The
 * first three act only while the state is active, firing any restart or end-of-mode event before
 * leaving with "backClicked".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIOptionsRaceState : AbstractWindowLoadingGUIState {
	private GUIOptionsRace optionsRaceGUI;
	private readonly int OptionsRaceWindowID = 150001;
	
	public GUIOptionsRaceState() : base("GUIOptionsMainState") {
		if(optionsRaceGUI == null) {
			FindWindow(OptionsRaceWindowID);
		}
	}
	
	#region AbstractGUIState implementation
	
	protected override void OnActivate ()
	{
		TriggerPauseEvent(true);
		SetGuiToState();
	}
	
	protected override void OnDeactivate ()
	{
		TriggerPauseEvent(false);
		SetGuiToState();
	}
	
	private void TriggerPauseEvent(bool pauseState)
	{
		// Capacity 1 fits the single "Enabled" entry.
		Hashtable e = new Hashtable(1);
		e.Add("Enabled", pauseState);
		EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.MATCH_PAUSE_CHANGED, new ActionEventArgs(e));
	}
	
	protected override void OnEnter (Hashtable details)
	{
		if(optionsRaceGUI == null) {
			FindWindow(OptionsRaceWindowID);
		}
	}
	#endregion
	
	#region AbstractWindowLoadingGUIState implementation
	public override void WindowFound (int assetKey, AbstractGUIWindow window)
	{
		if(assetKey == OptionsRaceWindowID) {
			// The window is given this state as its parent, then its visibility is synced right
			// away in case the state is already active.
			optionsRaceGUI = window as GUIOptionsRace;
			optionsRaceGUI.parentState = this;
			SetGuiToState();
		}
	}
	#endregion
	
	public void BackToRace ()
	{
		if(IsActive) {
			RequestLeave("backClicked");
		}
	}
	
	public void RestartRace ()
	{
		if(IsActive) {
			// The restart event is fired before leaving, while the state is still active.
			EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.RESTART_MATCH);
			RequestLeave("backClicked");
		}
	}
	
	public void LeaveRace ()
	{
		if(IsActive) {
			EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.END_GAME_MODE);
			RequestLeave("backClicked");
		}
	}
	
	public void QuitGame ()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Used for both activation and deactivation, because IsActive already carries the wanted
	/// visibility.
	/// </summary>
	void SetGuiToState ()
	{
		if(optionsRaceGUI != null && optionsRaceGUI.initialised) {
			optionsRaceGUI.SetWindowVisible(IsActive);
		}
	}
	
	/// <summary>
	/// The single state becomes GUIOptionsState's base, so its "backClicked" closes the options
	/// popup itself.
	/// </summary>
	public static List<AbstractWindowLoadingGUIState> CreateStateStructure() {
		List<AbstractWindowLoadingGUIState> allStates = new List<AbstractWindowLoadingGUIState>();
		AbstractWindowLoadingGUIState raceState = new GUIOptionsRaceState();
		allStates.Add(raceState);
		return allStates;
	}
}
