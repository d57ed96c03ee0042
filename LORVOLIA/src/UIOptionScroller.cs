using UnityEngine;

/// <summary>
/// Option picker showing one of a list of texts in SelectionLabel; the left/right keys (or
/// SetSelection) change the choice and raise onSelectionChange with the scroller as sender.
/// </summary>
public class UIOptionScroller : MonoBehaviour
{
	public delegate void OnSelectionChange(object sender);

	public OnSelectionChange onSelectionChange;

	public UILabel SelectionLabel;

	private string[] options = new string[0];

	public int CurrentIndex { get; private set; }

	public void PopulateOptions(string[] newOptions)
	{
		options = newOptions ?? new string[0];
		SetSelectionDisplayOnly(Mathf.Clamp(CurrentIndex, 0, Mathf.Max(0, options.Length - 1)));
	}

	/// <summary>
	/// Selects the option with this text and reports the change; an unknown text changes nothing.
	/// </summary>
	public void SetSelection(string option)
	{
		int index = System.Array.IndexOf(options, option);
		if (index >= 0)
		{
			Select(index);
		}
	}

	/// <summary>
	/// Shows the option at index without reporting a change.
	/// </summary>
	public void SetSelectionDisplayOnly(int index)
	{
		CurrentIndex = index;
		if (SelectionLabel != null)
		{
			SelectionLabel.text = (index >= 0 && index < options.Length) ? options[index] : string.Empty;
		}
	}

	private void Select(int index)
	{
		SetSelectionDisplayOnly(index);
		if (onSelectionChange != null)
		{
			onSelectionChange(this);
		}
	}

	void OnKey(KeyCode key)
	{
		if (options.Length == 0)
		{
			return;
		}
		if (key == KeyCode.LeftArrow)
		{
			Select((CurrentIndex + options.Length - 1) % options.Length);
		}
		else if (key == KeyCode.RightArrow)
		{
			Select((CurrentIndex + 1) % options.Length);
		}
	}
}
