/*
 * Provides the shared machinery for a scrolling key-rebinding list. A fixed set of description
 * labels shows a slice of the key list, and the scroll bar offset chooses which slice. Subclasses
 * supply the keys, the per-row button display, key polling and key validation. A rebind starts in
 * WaitForKey, which records the target key and disables the back action. Update then calls
 * UpdateInput each frame until HandleInputKey applies or rejects a key, restores the back action
 * and redraws the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;

/// <summary>
/// Base class for control configuration windows.
/// Implement OnResetButtonClick, InitKeys, TrySetInputKey, UpdateGUIEntry and UpdateInput to specialize it.
/// </summary>
public abstract class ControlsConfigWindow : AbstractGUIWindow
{
	// Input Handling Variables
	protected List<QRCustomInputs.InputKeys> keys;
	protected UILabel[] lblDescription;
	private UIScrollBar scrollBar;

	/// <summary>
	/// Holds every value of the KeyCode enum, filled once per instance when the window is
	/// constructed.
	/// </summary>
	protected KeyCode[] keyCodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
	private UIButton btnReset;
    private UIButton btnClose;
	/// <summary>
	/// Key being rebound, set by WaitForKey from the row index plus offset.
	/// </summary>
	protected QRCustomInputs.InputKeys waitingForKey;
    private UIButtonActionBinding backActionBinding;
    /// <summary>
    /// Makes Update skip one frame after a rebind begins, so UpdateInput is not called on the same
    /// frame the wait started.
    /// </summary>
    protected bool isButtonClicked = false;
	protected bool isWaitingForKey = false;

	/// <summary>
	/// Index into keys of the entry shown in the first label row; it is set from the scroll bar and
	/// spans 0 to maxOffset.
	/// </summary>
	protected int offset;
	protected int maxOffset;


	#region Abstract Methods
	protected abstract void OnResetButtonClick(GameObject go);
    protected abstract List<QRCustomInputs.InputKeys> InitKeys();
	protected abstract bool TrySetInputKey(KeyCode key);
    protected abstract void UpdateGUIEntry(int i, QRButton button);
    protected abstract void UpdateInput();
	#endregion

	public UIButton BackButton { get { return btnClose; } }

	/// <summary>
	/// Mirrors isWaitingForKey, so it is true exactly while a rebind waits for input.
	/// </summary>
	public bool IgnoreEsc { get { return isWaitingForKey; } }

	protected override void ConnectEventHandlers()
	{
		// Removing the handlers first means repeated calls leave one subscription per handler.
		// scrollBar is used without a check, so it must have been found in InitaliseGUIObjects.
		DisConnectEventHandlers();

		if (btnReset != null)
		{
			UIEventListener.Get(btnReset.gameObject).onClick += OnResetButtonClick;
		}

		scrollBar.onChange += OnScrollbarChange;
	}

	protected override void DisConnectEventHandlers()
	{

		if (btnReset != null)
		{
			UIEventListener.Get(btnReset.gameObject).onClick -= OnResetButtonClick;
		}

		scrollBar.onChange -= OnScrollbarChange;
	}
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		btnReset = base.transform.Find("Reset_Button").gameObject.GetComponent<UIButton>();
		btnClose = base.transform.Find("Back_Button").gameObject.GetComponent<UIButton>();

		scrollBar = base.transform.Find("Scroll Bar").GetComponent<UIScrollBar>();
		
        //Bindings
		if (btnClose != null)
        {
            backActionBinding = btnClose.GetComponent<UIButtonActionBinding>();
        }

        GameObject grid = base.transform.Find("Entry_Grid").gameObject;
        GameObject[] GOs = GameObjectTool.FindChildrenRecursively(grid, @"LV_Control_Description_[0-9]+$");
		lblDescription = new UILabel[GOs.Length];
		foreach (GameObject o in GOs)
		{
			// The numeric suffix is one-based: LV_Control_Description_3 ends in "3" and lands in
			// lblDescription[2]. The array is sized by the match count, so the suffixes must run
			// from 1 to that count without gaps.
			string[] ss = o.name.Split("_".ToCharArray());
			int index = int.Parse(ss[ss.Length - 1]);
			UILabel lbl = o.GetComponent<UILabel>();
			lblDescription[index - 1] = lbl;

		}
	}

    protected override void calledInInitialise()
    {
        base.calledInInitialise();
        // keys must be set before UpdateGUI, which reads it for every label row.
        keys = InitKeys();
        UpdateGUI();
        if (keys.Count > 0)
        {
            // Bar size is the visible fraction: 8 labels over 20 keys gives 0.4. With 20 keys,
            // maxOffset becomes 12, the last start index that still fills all rows.
            scrollBar.barSize = (float)lblDescription.Length / keys.Count;
        }
        else
        {
            scrollBar.barSize = 1;
        }
        maxOffset = (keys.Count - lblDescription.Length);
    }
	#region Default Input Handling Methods

    protected void UpdateGUI()
    {
        for (int i = 0; i < lblDescription.Length; i++)
        {
            int keyIndex = i + offset;
            // The key is taken from the keys list at keyIndex, matching the key WaitForKey rebinds.
            QRButton button = Game.Instance.CustomInput[keys[keyIndex]];
            lblDescription[i].text = Lv.Get("LV_Control_" + keys[keyIndex].ToString(), Lv.CurrentLang).ToString();
			UpdateGUIEntry(i, button);
        }
    }

	private void OnScrollbarChange(UIScrollBar scrollbar)
	{
        // Maps scroll position 0..1 onto start rows 0..maxOffset. With maxOffset 12 and
        // scrollValue 0.5 the offset is 6, so the rows show keys 6 to 13.
        offset = Mathf.RoundToInt(maxOffset * scrollbar.scrollValue);
		UpdateGUI();
	}

    protected void HandleInputKey(KeyCode key)
    {
        if (!isWaitingForKey) return;

        // A rejected key posts the invalid-key feedback; in both cases the wait ends below.
        if (!TrySetInputKey(key))
        {
            Hashtable ht = new Hashtable();
            ht["LvKey"] = "LV_INVALID_KEY";
            Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, Game.Instance.FeedBackSys, (int)GameEventDispatcher.EventType.ADD_FEEDBACK, new ActionEventArgs(ht));
        }
        
        if (backActionBinding != null)
        {
            backActionBinding.enabled = true;
        }

        // With waiting cleared, isButtonClicked has no effect in Update until the next WaitForKey.
        // The redraw shows the new or unchanged binding.
        isButtonClicked = true;
        isWaitingForKey = false;
        UpdateGUI();
    }

	void Update()
    {
        if (isWaitingForKey)
        {
            // On the frame after WaitForKey this branch only clears isButtonClicked, so
            // UpdateInput first runs one frame later.
            if (!isButtonClicked)
            {
                UpdateInput();
            }
            else if (isButtonClicked)
            {
                isButtonClicked = false;
            }
        }
    }

    protected void WaitForKey(int displayedItemIndex, string feedbackLV)
    {
        // displayedItemIndex is a row index; adding offset turns it into an index into keys.
        waitingForKey = keys[displayedItemIndex + offset];

        if (backActionBinding != null)
        {
            // The back action stays disabled while waiting. HandleInputKey or reactivation of the
            // window re-enables it.
            backActionBinding.enabled = false;
        }

        isButtonClicked = true;
        isWaitingForKey = true;
        DisplayOSM(feedbackLV, new object[]{lblDescription[displayedItemIndex].text});
    }

    protected bool IsValidKey(KeyCode key)
    {
        // Escape, Return and F1 are refused; every other KeyCode is accepted.
        if (key == KeyCode.Escape) { return false; }
        if (key == KeyCode.Return) { return false; }
        if (key == KeyCode.F1) { return false; }

        return true;
    }
    protected void DisplayOSM(string lv, object[] vars)
    {
        Lv message = Lv.Get(lv, Lv.CurrentLang);
        // Only as many placeholders as both the message and vars allow are filled. Extra vars are
        // ignored, and unfilled placeholders keep what Lv.Get returned.
        for (int i = 0; i < Mathf.Min(message.VarCount, vars.Length); ++i)
        {
            message.SetValue(i, vars[i].ToString());
        }
        Hashtable ht = new Hashtable();
        ht["Message"] = message.ToString();
        Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, Game.Instance.FeedBackSys, (int)GameEventDispatcher.EventType.ADD_FEEDBACK, new ActionEventArgs(ht));
    }
    protected bool CheckDuplicateKeys(KeyCode key)
    {
        // When QRCustomInputs reports the key as already used, a duplicate-key message naming it
        // is posted and true is returned.
        if (QRCustomInputs.IsKeyUsed(key))
        {
            DisplayOSM("LV_DUPLICATE_KEY", new object[] { QRButton.GetButtonLV(key.ToString()) });
            return true;
        }
        return false;
    }

    #endregion
    public override void CalledAfterEnabledChanged(bool active)
    {
        base.CalledAfterEnabledChanged(active);
        // Showing the window again clears any rebind left pending when it was hidden and restores
        // the back action.
        if (active)
        {
            if (backActionBinding != null)
            {
                backActionBinding.enabled = true;
            }

            isWaitingForKey = false;
            isButtonClicked = false;
        }
    }
}
