/// <summary>
/// Marks what a popup was opened for, so the state that asked can tell its answer from others.
/// </summary>
public enum GUIPopupIntent
{
	Exit,
}
