// Stand-in for NGUI 2.x input widgets (IgnoreTimeScale, UICheckbox, UISlider, UIScrollBar, UIInput, UIPopupList): setters store the value and raise the change callbacks.
using System.Collections.Generic;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mRealTime;
	bool mStarted;

	/// <summary>
	/// Seconds of real time since the last call, so the widget moves on while the game is paused.
	/// </summary>
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mStarted ? Mathf.Clamp(now - mRealTime, 0f, 1f) : 0f;
		mRealTime = now;
		mStarted = true;
		return delta;
	}

	protected virtual void OnEnable()
	{
		mStarted = false;
	}
}

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public OnStateChange onStateChange;

	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (onStateChange != null) onStateChange(mChecked);
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}

public class UISlider : IgnoreTimeScale
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;
	public int numberOfSteps = 0;

	float rawValue = 1f;

	/// <summary>
	/// 0..1; with more than one step the value snaps to the nearest step.
	/// </summary>
	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (before != after && onValueChange != null) onValueChange(after);
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public OnScrollBarChange onChange;

	float mScroll = 0f;
	float mSize = 1f;

	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll == val) return;
			mScroll = val;
			if (onChange != null) onChange(this);
		}
	}

	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize == val) return;
			mSize = val;
			if (onChange != null) onChange(this);
		}
	}
}

public class UIInput : MonoBehaviour
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	/// <summary>
	/// An input is selected while it is UICamera's selected object.
	/// </summary>
	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string selection;
}
