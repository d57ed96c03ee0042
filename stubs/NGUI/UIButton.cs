// Stand-in for NGUI 2.x buttons (UIButton, UIButtonKeys, UIButtonSound).
using UnityEngine;

public class UIButton : MonoBehaviour
{
	bool mEnabled = true;

	/// <summary>
	/// A disabled button has its collider switched off, so it receives no clicks.
	/// </summary>
	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			mEnabled = value;
			Collider col = collider;
			if (col != null) col.enabled = value;
		}
	}
}

public class UIButtonKeys : MonoBehaviour
{
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
}

public class UIButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
}
