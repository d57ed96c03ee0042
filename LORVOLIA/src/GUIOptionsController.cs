/*
 * Lets the player bind game actions to gamepad buttons or axes, in a window built on
 * ControlsConfigWindow. InitaliseGUIObjects gives each numbered control group one button and one
 * label slot, and the connect methods hook those buttons to OnButtonClick. A click records the row
 * and asks the base class to wait for input. While it waits, UpdateInput checks for an active axis
 * first, which HandleInputAxis stores directly; otherwise it passes the first released key to
 * HandleInputKey. TrySetInputKey accepts only the cancel key or joystick codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Lang;

public class GUIOptionsController : ControlsConfigWindow
	{
		/// <summary>
		/// ShowRanking is left out of the list that InitKeys builds, so it gets no row in this
		/// window.
		/// </summary>
		private static readonly QRCustomInputs.InputKeys[] IGNORED_KEYS =
		{
			QRCustomInputs.InputKeys.ShowRanking,
		};
		/// <summary>
		/// Both arrays are indexed by row: slot id-1 holds the label or button of the control group
		/// whose name starts with that id.
		/// </summary>
		private UILabel[] lblMainBinding;
		private GameObject[] btnMainBindings;

		protected override void InitaliseGUIObjects()
		{
			base.InitaliseGUIObjects();

			var Entry_Grid = transform.Find("Entry_Grid").gameObject;

			// Group names are expected to begin with a number, as in "3_Control_Group"; the text
			// before the first underscore becomes the row id.
			var controlGroups = GameObjectTool.FindChildrenRecursively(Entry_Grid, @"[0-9]_Control_Group");
			// The arrays are sized by lblDescription.Length, so every group id must lie between 1
			// and that length, or the store below throws IndexOutOfRangeException.
			btnMainBindings = new GameObject[lblDescription.Length];
			lblMainBinding = new UILabel[lblDescription.Length];
			foreach (var controlGroup in controlGroups)
			{
				var split = controlGroup.name.Split("_".ToCharArray());
				// For "3_Control_Group" the split gives "3", "Control" and "Group", so button and
				// label go to slot 2.
				var id = int.Parse(split[0]); // ID: 1-indexed
				// The child ending in _Btn is the clickable binding; its own child starting with
				// VAR_ carries the UILabel that shows the current binding.
				var button = GameObjectTool.FindChildMatching(controlGroup, @"_Btn$");
				btnMainBindings[id - 1] = button;
				var gameObject = GameObjectTool.FindChildMatching(button, @"^VAR_");
				var lbl = gameObject.GetComponent<UILabel>();
				lblMainBinding[id - 1] = lbl;
			}
		}

		private void HandleInputAxis(string axis)
		{
			// Axis movement is ignored unless a click has started capture.
			if (!isWaitingForKey) return;
			// Clearing CtrlKey leaves the axis as this action's only binding.
			Game.Instance.CustomInput[waitingForKey].CtrlKey = KeyCode.None;
			Game.Instance.CustomInput[waitingForKey].CtrlAxis = axis;
			isButtonClicked = true;
			isWaitingForKey = false;
			UpdateGUI();
		}

		protected override void ConnectEventHandlers()
		{
			base.ConnectEventHandlers();

			foreach (var btn in btnMainBindings)
			{
				UIEventListener.Get(btn).onClick += OnButtonClick;
			}
		}
		protected override void DisConnectEventHandlers()
		{
			base.DisConnectEventHandlers();

			foreach (var btn in btnMainBindings)
			{
				UIEventListener.Get(btn).onClick -= OnButtonClick;
			}
		}
		private void OnButtonClick(GameObject GO)
		{
			// A second click while capture is active is ignored.
			if (isWaitingForKey) return;
			isWaitingForKey = true;
			// The row is found by reference in btnMainBindings, so it matches the slot filled in
			// InitaliseGUIObjects.
			var index = Array.IndexOf(btnMainBindings, GO);
			lblMainBinding[index].text = string.Empty;
			WaitForKey(index, "LV_WAITING_FOR_KEY");
		}
		protected override void OnResetButtonClick(GameObject go)
		{
			isWaitingForKey = false;
			Game.Instance.CustomInput.resetControllerToDefault();
			UpdateGUI();
		}
		protected override List<QRCustomInputs.InputKeys> InitKeys()
		{
			var result = new List<QRCustomInputs.InputKeys>();
			// The values 0 to NumButtonControls-1 are cast to InputKeys, so the listed actions are
			// the enum members with those numeric values, minus IGNORED_KEYS.
			for (var i = 0; i < QRCustomInputs.NumButtonControls; ++i)
			{
				if (!IGNORED_KEYS.Contains((QRCustomInputs.InputKeys) i))
				{
					result.Add((QRCustomInputs.InputKeys) i);
				}
			}
			return result;
		}
		protected override bool TrySetInputKey(KeyCode key)
		{
			var control = Game.Instance.CustomInput[waitingForKey];
			// The cancel key unbinds the action by clearing both the key and the axis. If that key
			// is already one of the cancel action's own controller keys, it falls through to the
			// joystick check instead.
			if (QRCustomInputs.IsKeyFor(key, QRCustomInputs.InputKeys.InternalCancelKey) && !Game.Instance.CustomInput[QRCustomInputs.InputKeys.InternalCancelKey].IsInCtrlKeys(key))
			{
				control.CtrlKey = KeyCode.None;
				control.CtrlAxis = null;
				return true;
			}
			// Only joystick buttons
			if (this.IsValidKey(key) && (int)key >= (int)KeyCode.Joystick1Button0)
			{
				// The axis and key are cleared before CheckDuplicateKeys runs, and the new key is
				// stored only after it.
				control.CtrlAxis = null;
				control.CtrlKey = KeyCode.None;
				this.CheckDuplicateKeys(key);
				control.CtrlKey = key;
				return true;
			}
			return false;
		}
		protected override void UpdateGUIEntry(int i, QRButton button)
		{
			if (button.CtrlAxis != null)
			{
				// An axis binding takes precedence over a key; its text is looked up under
				// "LV_Axis_" followed by the axis name.
				lblMainBinding[i].text = Lv.Get("LV_Axis_"+button.CtrlAxis, Lv.CurrentLang).ToString();
			}
			else
			{
				lblMainBinding[i].text = Lv.Get(QRButton.GetButtonLV(button.CtrlKey.ToString()), Lv.CurrentLang).ToString();
			}
		}
		protected override void UpdateInput()
		{
			// Axes are polled before keys, so while an axis is active no key release is handled
			// that frame.
			string axis = Game.Instance.CustomInput.GetActiveAxis();
			if (!string.IsNullOrEmpty(axis))
			{
				HandleInputAxis(axis);
			}
			else
			{
				// Only the first key released this frame, in keyCodes order, is handled.
				foreach (KeyCode keyCode in keyCodes)
				{
					if (Input.GetKeyUp(keyCode))
					{
						HandleInputKey(keyCode);
						break;
					}
				}
			}
		}
	}
