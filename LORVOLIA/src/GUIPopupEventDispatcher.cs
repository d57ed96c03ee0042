using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIPopupEventDispatcher : AbstractEventDispatcher
{
	/// <summary>
	/// SETUP_OPTIONS_POPUP carries "States" (the option pages), SHOW_CONFIRM_POPUP the popup data
	/// (Title, Message, YesText, ShowCancel, Intent). POPUP_CLOSED carries the closed popup's data
	/// with the answer "yes".
	/// </summary>
	public enum EventType
	{
		SETUP_OPTIONS_POPUP = 0,
		SHOW_OPTIONS_POPUP,
		SHOW_CONFIRM_POPUP,
		POPUP_CLOSED,
	}
}
