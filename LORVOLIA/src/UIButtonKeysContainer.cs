using UnityEngine;

/// <summary>
/// A group of key-navigable buttons that is entered as one: selecting the container selects the
/// button used last in it. The container used last is remembered so key input can return to it
/// when nothing is selected.
/// </summary>
public class UIButtonKeysContainer : UIButtonKeys6
{
	public static UIButtonKeysContainer LastUsedContainer;

	/// <summary>
	/// The container before the last one, used again when a modal window closes.
	/// </summary>
	private static UIButtonKeysContainer fallBackContainer;

	public UIButtonKeys6 LastUsedButton;

	private UIButtonKeys6[] buttons = new UIButtonKeys6[0];

	public void SetButtons(UIButtonKeys6[] newButtons)
	{
		buttons = newButtons ?? new UIButtonKeys6[0];
		if (System.Array.IndexOf(buttons, LastUsedButton) < 0)
		{
			LastUsedButton = buttons.Length > 0 ? buttons[0] : null;
		}
	}

	public void SetLastButtonActive()
	{
		if (LastUsedContainer != this)
		{
			if (LastUsedContainer != null)
			{
				fallBackContainer = LastUsedContainer;
			}
			LastUsedContainer = this;
		}
		if (LastUsedButton != null)
		{
			LastUsedButton.SetActiveFrom(this, KeyCode.None);
		}
	}

	public override void SetActiveFrom(UIButtonKeys6 oldButton, KeyCode key)
	{
		SetLastButtonActive();
	}

	/// <summary>
	/// Keeps track of the button selected inside this container.
	/// </summary>
	void ButtonSelected(UIButtonKeys6 keys)
	{
		if (System.Array.IndexOf(buttons, keys) >= 0)
		{
			LastUsedButton = keys;
			LastUsedContainer = this;
		}
	}

	/// <summary>
	/// UICamera's custom input: a navigation key pressed while nothing is selected brings the
	/// selection back to the last used container.
	/// </summary>
	public static void ProcessCustomInput()
	{
		if (UICamera.selectedObject != null || LastUsedContainer == null)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow)
			|| Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			LastUsedContainer.SetLastButtonActive();
		}
	}

	public static void SetFallBackContainerActive()
	{
		if (fallBackContainer != null && NGUITools.GetActive(fallBackContainer.gameObject))
		{
			fallBackContainer.SetLastButtonActive();
		}
	}
}
