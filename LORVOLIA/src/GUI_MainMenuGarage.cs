/*
 * Garage main menu that adds a help button to the shared main-menu behaviour of its base class.
 * Clicking it raises a MAINMENU_BTNCLK event on the central GUI dispatcher, carrying a table whose
 * Command entry is "Help".
 */
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUI_MainMenuGarage : AbstractMainMenu
{
	public UIButton helpButton = null;

    public GUI_MainMenuGarage()
	{

	}
		
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		if (this.helpButton == null)
		{
			DebugLog.Warn("HelpButton not set.");
			// A missing help button marks the menu as not initialised. The null checks below still
			// keep connecting and disconnecting from failing.
			this.initialised = false;
		}
	}
	
	protected override void ConnectEventHandlers()
	{
		base.ConnectEventHandlers();
		if (this.helpButton != null)
		{
			UIEventListener.Get(this.helpButton.gameObject).onClick += this.OnHelpButtonClick;
		}
	}
	
	protected override void DisConnectEventHandlers()
	{
		base.DisConnectEventHandlers();
		if (this.helpButton != null)
		{
			UIEventListener.Get(this.helpButton.gameObject).onClick -= this.OnHelpButtonClick;
		}
	}
	
	private void OnHelpButtonClick(GameObject GO)
	{
		// Listeners of MAINMENU_BTNCLK tell menu buttons apart by the "Command" value in this
		// table.
		Hashtable dic = new Hashtable();
		dic.Add("Command", "Help");
		Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.MAINMENU_BTNCLK, new ActionEventArgs(dic));
	}


}
