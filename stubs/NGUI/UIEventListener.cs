// Stand-in for NGUI 2.x UIEventListener: turns the NGUI messages sent to its object into delegate calls.
using UnityEngine;

/// <summary>
/// Forwards four messages only; NGUI's listener also forwards press, select, drag, drop and key.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void StringDelegate(GameObject go, string text);

	public VoidDelegate onSubmit;
	public VoidDelegate onClick;
	public BoolDelegate onHover;
	public StringDelegate onInput;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }

	static public UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
