// Stand-in for NGUI 2.x UICamera: the selected object, the custom input hook and Notify (SendMessage to an active object).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void OnCustomInput();

	static public OnCustomInput onCustomInput;
	static public int currentTouchID = -1;
	static public bool inputHasFocus = false;

	public bool useController = true;

	static List<UICamera> mList = new List<UICamera>();
	static GameObject mSel;

	/// <summary>
	/// The first live UICamera, or null.
	/// </summary>
	static public UICamera eventHandler
	{
		get
		{
			mList.RemoveAll(c => c == null);
			return mList.Count > 0 ? mList[0] : null;
		}
	}

	/// <summary>
	/// Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new one.
	/// </summary>
	static public GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			if (mSel != null) Notify(mSel, "OnSelect", false);
			mSel = value;
			inputHasFocus = mSel != null && mSel.GetComponent<UIInput>() != null;
			if (mSel != null) Notify(mSel, "OnSelect", true);
		}
	}

	public Camera cachedCamera { get { return camera; } }

	static public void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go))
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Awake()
	{
		mList.Add(this);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	void Update()
	{
		if (eventHandler == this && onCustomInput != null) onCustomInput();
	}
}
