/*
 * Training main menu that adds a leave-track button to the shared main-menu behaviour of its base
 * class. Clicking it raises a MAINMENU_BTNCLK event on the central GUI dispatcher with Command set
 * to "LeaveTrack".
 */
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUI_MainMenuTraining : AbstractMainMenu
{
	public UIButton leaveTrackButton = null;

	public GUI_MainMenuTraining()
	{
		
	}
	
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		if (this.leaveTrackButton == null)
		{
			DebugLog.Warn("LeaveGameButton not set.");
			// Marks the menu as not initialised when the button is unset. The null checks in
			// connect and disconnect still let the base wiring run.
			this.initialised = false;
		}
	}
	
	protected override void ConnectEventHandlers()
	{
		base.ConnectEventHandlers();
		if (this.leaveTrackButton != null)
		{
			UIEventListener.Get(this.leaveTrackButton.gameObject).onClick += this.OnleaveTrackButtonClick;
		}
	}
	
	protected override void DisConnectEventHandlers()
	{
		base.DisConnectEventHandlers();
		if (this.leaveTrackButton != null)
		{
			UIEventListener.Get(this.leaveTrackButton.gameObject).onClick -= this.OnleaveTrackButtonClick;
		}
	}
	
	private void OnleaveTrackButtonClick(GameObject GO)
	{
		Hashtable dic = new Hashtable();
		// Listeners identify this button by the "LeaveTrack" command value.
		dic.Add("Command", "LeaveTrack");
		Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.MAINMENU_BTNCLK, new ActionEventArgs(dic));
	}
}
