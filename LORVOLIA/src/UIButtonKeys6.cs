using UnityEngine;

/// <summary>
/// Key navigation between buttons in six directions (hex cells): the arrow keys NGUI sends as
/// OnKey move the selection to the neighbour in that direction; with sixway set, left/right go to
/// the lower neighbours while the previous move went down.
/// </summary>
public class UIButtonKeys6 : MonoBehaviour
{
	public UIButtonKeys6 selectOnClick;
	public UIButtonKeys6 selectOnUp;
	public UIButtonKeys6 selectOnDown;
	public UIButtonKeys6 selectOnLeft;
	public UIButtonKeys6 selectOnRight;
	public UIButtonKeys6 selectOnLeftDown;
	public UIButtonKeys6 selectOnRightDown;

	public bool sixway = false;

	/// <summary>
	/// Keep passing a key on to the next button when this one has no neighbour that way.
	/// </summary>
	public bool repeatWhenIrrelevant = true;

	/// <summary>
	/// Can be selected while its object is inactive.
	/// </summary>
	public bool selectableWhenInactive = false;

	/// <summary>
	/// Receives ButtonSelected(this) when this button becomes selected.
	/// </summary>
	public GameObject messageReciever;

	private static bool lastMoveDown = false;

	public void SetActiveFrom(UIButtonKeys6 oldButton)
	{
		SetActiveFrom(oldButton, KeyCode.None);
	}

	/// <summary>
	/// Selects this button, coming from oldButton by key.
	/// </summary>
	public virtual void SetActiveFrom(UIButtonKeys6 oldButton, KeyCode key)
	{
		if (!selectableWhenInactive && !NGUITools.GetActive(gameObject))
		{
			// Not selectable: pass the key on in the same direction.
			UIButtonKeys6 next = GetNeighbour(key);
			if (repeatWhenIrrelevant && next != null && next != oldButton)
			{
				next.SetActiveFrom(this, key);
			}
			return;
		}

		UICamera.selectedObject = gameObject;
		if (messageReciever != null)
		{
			messageReciever.SendMessage("ButtonSelected", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected UIButtonKeys6 GetNeighbour(KeyCode key)
	{
		switch (key)
		{
			case KeyCode.UpArrow:
				return selectOnUp;
			case KeyCode.DownArrow:
				return selectOnDown;
			case KeyCode.LeftArrow:
				return (sixway && lastMoveDown && selectOnLeftDown != null) ? selectOnLeftDown : selectOnLeft;
			case KeyCode.RightArrow:
				return (sixway && lastMoveDown && selectOnRightDown != null) ? selectOnRightDown : selectOnRight;
			case KeyCode.Return:
				return selectOnClick;
		}
		return null;
	}

	void OnKey(KeyCode key)
	{
		if (!enabled || !NGUITools.GetActive(gameObject))
		{
			return;
		}
		UIButtonKeys6 next = GetNeighbour(key);
		if (key == KeyCode.UpArrow) lastMoveDown = false;
		if (key == KeyCode.DownArrow) lastMoveDown = true;
		if (next != null)
		{
			next.SetActiveFrom(this, key);
		}
	}
}
