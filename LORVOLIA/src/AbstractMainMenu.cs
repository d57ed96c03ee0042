/*
 * Overrides the hooks of AbstractGUIWindow for the main menu. It checks that the SmartFox
 * networking singleton and the four button references are present, adds one click handler per
 * assigned button and removes the same set again. Each click becomes a MAINMENU_BTNCLK event on
 * the central GUI dispatcher, carrying a Hashtable with a single "Command" entry. The button
 * checks can only clear the initialised flag, so a missing singleton or any unassigned button
 * leaves the window not initialised. Connect and disconnect must come in pairs: a second connect
 * without a disconnect adds every handler again, so one click then sends two events.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.Smartfox;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

/**
    Abstract class used as a Templete for the MainMenu. This class handles the data being sent between the scripts.
*/
public abstract class AbstractMainMenu : AbstractGUIWindow
{
    public UIButton resumeButton;
    public UIButton optionsButton;
    public UIButton logoutButton;
	public UIButton leaveGameButton;

	private SmartFoxNetworking smartFox;

	/// <summary>
	/// Initialisation depends on the SmartFox singleton being there; the base call can still clear
	/// the flag.
	/// </summary>
	protected override void calledInInitialise()
	{
    	smartFox = SmartFoxNetworking.Instance;
    	initialised = smartFox != null;
		
    	base.calledInInitialise();	
    }
    /// <summary>
    /// Each missing button marks the window as not initialised. All four are checked, so every
    /// missing one gets a warning.
    /// </summary>
    protected override void InitaliseGUIObjects()
    {
        // The base runs first, and the checks below only ever set the flag to false, so a false
        // left by the base or by calledInInitialise stays false.
        base.InitaliseGUIObjects();
        if (resumeButton == null)
        {
            DebugLog.Warn("resumeButton not set.");
            initialised = false;
        }
        if (optionsButton == null)
        {
            DebugLog.Warn("optionsButton not set.");
            initialised = false;
        }
        if (logoutButton == null)
        {
            DebugLog.Warn("logoutButton not set.");
            initialised = false;
        }
        if(leaveGameButton == null)
        {
	    DebugLog.Warn("leaveGameButton not set.");
            initialised = false;
        }
    }

    protected override void ConnectEventHandlers()
    {
        // An unassigned button is skipped rather than dereferenced, so connecting still wires the
        // buttons that exist even though the window was marked not initialised.
        if (resumeButton != null)
        {
            UIEventListener.Get(resumeButton.gameObject).onClick += OnresumeButtonClick;
        }
        if (optionsButton != null)
        {
            UIEventListener.Get(optionsButton.gameObject).onClick += OnoptionsButtonClick;
        }
        if (logoutButton != null)
        {
            UIEventListener.Get(logoutButton.gameObject).onClick += OnlogoutButtonClick;
        }
        if (leaveGameButton != null)
        {
            UIEventListener.Get(leaveGameButton.gameObject).onClick += OnleaveGameButtonClick;
        }
    }

    protected override void DisConnectEventHandlers()
    {
        // Removal mirrors ConnectEventHandlers button by button; removing a delegate that was
        // never added leaves the onClick list unchanged.
        if (resumeButton != null)
        {
            UIEventListener.Get(resumeButton.gameObject).onClick -= OnresumeButtonClick;
        }
        if (optionsButton != null)
        {
            UIEventListener.Get(optionsButton.gameObject).onClick -= OnoptionsButtonClick;
        }
        if (logoutButton != null)
        {
            UIEventListener.Get(logoutButton.gameObject).onClick -= OnlogoutButtonClick;
        }
        if (leaveGameButton != null)
        {
            UIEventListener.Get(leaveGameButton.gameObject).onClick -= OnleaveGameButtonClick;
        }
    }

    /// <summary>
    /// Every button sends the same MainMenuCommand event and differs only in the Command string, so
    /// listeners switch on "Resume", "Options", "Logout" or "Quit".
    /// </summary>
    private void OnresumeButtonClick(GameObject go)
    {
        // A new Hashtable is built on every click, so a listener that keeps or edits its args
        // cannot change what a later click sends.
        Hashtable args = new Hashtable();
        args.Add("Command", "Resume");
        // The window itself is passed as sender, so a listener can tell which menu instance was
        // clicked.
        Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.MAINMENU_BTNCLK, new ActionEventArgs(args));
    }

    private void OnoptionsButtonClick(GameObject go)
    {
        Hashtable args = new Hashtable();
        args.Add("Command", "Options");
        Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.MAINMENU_BTNCLK, new ActionEventArgs(args));
    }

    private void OnlogoutButtonClick(GameObject go)
    {
        Hashtable args = new Hashtable();
        args.Add("Command", "Logout");
        Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.MAINMENU_BTNCLK, new ActionEventArgs(args));
    }

    private void OnleaveGameButtonClick(GameObject go)
    {
        Hashtable args = new Hashtable();
        // The leave game button sends "Quit", not "Leave".
        args.Add("Command", "Quit");
        Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.MAINMENU_BTNCLK, new ActionEventArgs(args));
    }
}
