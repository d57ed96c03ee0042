using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Lang;

/// <summary>
/// One row of an info box: attribute name, value text and, for numeric rows, a bar showing the
/// value between the minimum and maximum of its kind.
/// </summary>
public class InfoBoxAttributeEntry : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel ValueLabel;
	public UISprite Icon;
	public UISlider ValueBar;

	public void FillWith(string name, Color color, string valueText)
	{
		gameObject.SetActiveRecursively(true);
		NameLabel.text = Lv.Get(name).ToString();
		ValueLabel.text = valueText;
		if (Icon != null)
		{
			Icon.color = color;
		}
		if (ValueBar != null)
		{
			ValueBar.gameObject.SetActiveRecursively(false);
		}
	}

	public void FillWith(string name, Color color, string valueText, float value, float minValue, float maxValue)
	{
		FillWith(name, color, valueText);
		if (ValueBar != null)
		{
			ValueBar.gameObject.SetActiveRecursively(true);
			// An empty range shows a full bar.
			ValueBar.sliderValue = maxValue > minValue ? (value - minValue) / (maxValue - minValue) : 1f;
		}
	}
}
