using LORVOLIA.GameIndependent.Shared.EventSystem;

/// <summary>
/// Holds the game's shared dispatchers; Game creates one in Awake and hands it out as
/// Game.Instance.CentralDispatcher.
/// </summary>
public class CentralEventDispatcher
{
	GameEventDispatcher gameEventDispatcher = new GameEventDispatcher();
	GUIEventDispatcher guiEventDispatcher = new GUIEventDispatcher();
	RacerAttributesEventDispatcher racerAttrEventDispatcher = new RacerAttributesEventDispatcher();

	public GameEventDispatcher GameEventDispatcher {
		get { return gameEventDispatcher; }
	}

	public GUIEventDispatcher GuiEventDispatcher {
		get { return guiEventDispatcher; }
	}

	public RacerAttributesEventDispatcher RacerAttrEventDispatcher {
		get { return racerAttrEventDispatcher; }
	}

	/// <summary>
	/// An event given by its number is a game event.
	/// </summary>
	public void TriggerEvent(object sender, int eventType, ActionEventArgs args)
	{
		gameEventDispatcher.TriggerEvent(sender, eventType, args);
	}
}
