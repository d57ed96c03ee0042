using UnityEngine;

/// <summary>
/// Lets the up/down keys move the scroll bar on the same object by one step.
/// </summary>
public class UIScrollBarKeys : MonoBehaviour
{
	public float step = 0.1f;

	void OnKey(KeyCode key)
	{
		UIScrollBar bar = GetComponent<UIScrollBar>();
		if (bar == null)
		{
			return;
		}
		if (key == KeyCode.UpArrow)
		{
			bar.scrollValue -= step;
		}
		else if (key == KeyCode.DownArrow)
		{
			bar.scrollValue += step;
		}
	}
}
