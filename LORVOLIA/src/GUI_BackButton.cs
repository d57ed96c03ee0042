/*
 * Turns a click on the assigned button into a back action by logging the menu choice "BACK" and
 * raising a BACK_BUTTON event, with this window as sender, through the game's GUI event
 * dispatcher. Connecting and disconnecting both skip a missing button.
 */
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;
using UnityEngine;

public class GUI_BackButton : AbstractGUIWindow 
{
	public UIButton Button;
	
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		// Without a button the window is marked uninitialised.
		if (Button == null)
		{
			DebugLog.Warn("Button not set.");
			initialised = false;
		}
	}
	
	protected override void ConnectEventHandlers()
	{
		if (Button != null)
		{
			// Removing before adding keeps a repeated connect from firing OnButtonClick twice per
			// click.
			UIEventListener.Get(Button.gameObject).onClick -= this.OnButtonClick;
			UIEventListener.Get(Button.gameObject).onClick += this.OnButtonClick;
		}
	}

	protected override void DisConnectEventHandlers()
	{
		if (Button != null)
		{
			// Removing a handler that was never added does nothing, so disconnecting before any
			// connect is harmless.
			UIEventListener.Get(Button.gameObject).onClick -= this.OnButtonClick;
		}
	}
	
	private void OnButtonClick(GameObject GO)
	{
		this.LogMenuChoice("BACK");
		// The enum value is cast to int for the dispatcher's event id.
		Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.BACK_BUTTON, new ActionEventArgs());
	}
}
