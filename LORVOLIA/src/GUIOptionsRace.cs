/*
 * Pause-style race options window that forwards clicks on its four button references to the parent
 * race state: back, restart, leave and quit. Any button left unassigned is skipped when wiring.
 * Every handler ignores its click while parentState is unset.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIOptionsRace : AbstractGUIWindow
{

	/// <summary>
	/// Must be assigned for any button to have an effect, because each handler checks it for null
	/// and does nothing otherwise.
	/// </summary>
	public GUIOptionsRaceState parentState = null;

	public GameObject backButton = null;
	public GameObject restartButton = null;
	public GameObject leaveButton = null;
	public GameObject quitGameButton = null;

	
	public GUIOptionsRace()
	{
	}

	
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		
	}
	
	public override void CalledAfterEnabledChanged(bool active)
	{
		base.CalledAfterEnabledChanged(active);
		
	}
	
	protected override void ConnectEventHandlers()
	{
		// Unhooking first keeps a repeated connect from adding the same handler twice, which would
		// run the parent action twice per click.
		DisConnectEventHandlers();
		
		
		if (backButton != null)
		    UIEventListener.Get(backButton).onClick += HandledBackClicked;
		if (restartButton != null)
		    UIEventListener.Get(restartButton).onClick += HandledRestartClicked;
		if (leaveButton != null)
		    UIEventListener.Get(leaveButton).onClick += HandledLeaveClicked;
		if (quitGameButton != null)
		    UIEventListener.Get(quitGameButton).onClick += HandledQuitGameClicked;
		
	}
	
	protected override void DisConnectEventHandlers()
	{
		
		if (backButton != null)
		    UIEventListener.Get(backButton).onClick -= HandledBackClicked;
		if (restartButton != null)
		    UIEventListener.Get(restartButton).onClick -= HandledRestartClicked;
		if (leaveButton != null)
		    UIEventListener.Get(leaveButton).onClick -= HandledLeaveClicked;
		if (quitGameButton != null)
		    UIEventListener.Get(quitGameButton).onClick -= HandledQuitGameClicked;
		
	}
	
	   private void HandledBackClicked(GameObject go)
	   {
		if (parentState != null)
		{
		    parentState.BackToRace();
		}
	   }

	   private void HandledRestartClicked(GameObject go)
	   {
		if (parentState != null)
		{
		    parentState.RestartRace();
		}
	   }

	   private void HandledLeaveClicked(GameObject go)
	   {
		if (parentState != null)
		{
		    parentState.LeaveRace();
		}
	   }

	   private void HandledQuitGameClicked(GameObject go)
	   {
		if (parentState != null)
		{
		    parentState.QuitGame();
		}
	   }

}
