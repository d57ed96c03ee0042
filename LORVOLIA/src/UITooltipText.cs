using UnityEngine;

/// <summary>
/// Language key of the tooltip text shown for its object.
/// </summary>
public class UITooltipText : MonoBehaviour
{
	public string lv;
}
