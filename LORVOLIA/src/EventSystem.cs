/*
 * Static access to four event dispatchers: profile and popup dispatchers live in settable static
 * fields, while GUI and game dispatchers are looked up on each access from the game instance's
 * central dispatcher.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class EventSystem {
	#region Singleton properties
	private static GUIPopupEventDispatcher popups;
	private static ProfileEventDispatcher profiles = null;
	#endregion
	/// <summary>
	/// Stays null until a caller assigns it.
	/// </summary>
	public static ProfileEventDispatcher Profiles {
		get { return profiles; }
		set { profiles = value; }
	}
	public static GUIPopupEventDispatcher Popups {
		get { return popups; }
		set { popups = value; }
	}
	/// <summary>
	/// GUI is from centralDispatcher
	/// </summary>
    public static GUIEventDispatcher GUI {
		get { return Game.Instance.CentralDispatcher.GuiEventDispatcher; }
    }
	/// <summary>
	/// Game is from centralDispatcher
	/// </summary>
    public static GameEventDispatcher GameEvents {
		get { return Game.Instance.CentralDispatcher.GameEventDispatcher; }
    }
}
