/*
 * Lets the player rebind keyboard actions, each with a main and an alternate key, in a window
 * built on ControlsConfigWindow. InitaliseGUIObjects sorts each numbered control group's buttons
 * into main and alternate slots by the buttons' names. Separate click handlers record which slot
 * is being set before asking the base class to wait. When a key is released, UpdateInput passes it
 * to HandleInputKey. TrySetInputKey stores codes below Joystick1Button0 and removes the same key
 * from the action's other slot, while the cancel key empties the slot being edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Lang;

public class GUIOptionsKeyboard : ControlsConfigWindow
	{
		/// <summary>
		/// ShowRanking is left out of the list that InitKeys builds, so it gets no row here.
		/// </summary>
		private static readonly QRCustomInputs.InputKeys[] IGNORED_KEYS =
		{
			QRCustomInputs.InputKeys.ShowRanking,
		};
		private UILabel[] lblMainBinding;
		private UILabel[] lblAltBinding;
		private GameObject[] btnMainBindings;
		private GameObject[] btnAltBindings;
		/// <summary>
		/// True while the alternate slot is being captured; TrySetInputKey reads it to choose
		/// between Alt and Main.
		/// </summary>
		private bool isWaitingForAltKey;

		protected override void InitaliseGUIObjects()
		{
			base.InitaliseGUIObjects();

			var Entry_Grid = transform.Find("Entry_Grid").gameObject;

			var controlGroups = GameObjectTool.FindChildrenRecursively(Entry_Grid, @"[0-9]_Control_Group");
			// All four arrays are indexed by row id-1 and sized by lblDescription.Length, so every
			// group id must lie between 1 and that length.
			btnMainBindings = new GameObject[lblDescription.Length];
			btnAltBindings = new GameObject[lblDescription.Length];
			lblMainBinding = new UILabel[lblDescription.Length];
			lblAltBinding = new UILabel[lblDescription.Length];
			foreach (var controlGroup in controlGroups)
			{
				var split = controlGroup.name.Split("_".ToCharArray());
				var id = int.Parse(split[0]); // ID: 1-indexed
				// Every child whose name ends in Btn is taken, and each one fills either the main
				// or the alternate slot of this row.
				var buttons = GameObjectTool.FindChildrenMatching(controlGroup, @"Btn$");
				foreach (var button in buttons)
				{
					var split2 = button.name.Split('_');
					// The second-to-last underscore-separated part decides the slot: "Key_B_Btn"
					// splits into "Key", "B" and "Btn", so it becomes the alternate, while
					// "Key_A_Btn" becomes the main.
					var isAlt = split2[split2.Length - 2] == "B";
					if (isAlt)
					{
						btnAltBindings[id - 1] = button;
					}
					else
					{
						btnMainBindings[id - 1] = button;
					}
					var gameObject = GameObjectTool.FindChildMatching(button, @"^VAR_");
					var lbl = gameObject.GetComponent<UILabel>();
					if (isAlt)
					{
						lblAltBinding[id - 1] = lbl;
					}
					else
					{
						lblMainBinding[id - 1] = lbl;
					}
				}
			}
		}

		protected override void ConnectEventHandlers()
		{
			base.ConnectEventHandlers();
			
			foreach (var btn in btnMainBindings)
			{
				UIEventListener.Get(btn).onClick += OnPrimButtonClick;
			}
			foreach (var btn in btnAltBindings)
			{
				UIEventListener.Get(btn).onClick += OnAltButtonClick;
			}
		}
		protected override void DisConnectEventHandlers()
		{
			base.DisConnectEventHandlers();
			
			foreach (var btn in btnMainBindings)
			{
				UIEventListener.Get(btn).onClick -= OnPrimButtonClick;
			}
			foreach (var btn in btnAltBindings)
			{
				UIEventListener.Get(btn).onClick -= OnAltButtonClick;
			}
		}
		private void OnPrimButtonClick(GameObject GO)
		{
			if (isWaitingForKey) return;
			// The slot flag is set before WaitForKey, so that TrySetInputKey later writes to the
			// main key.
			isWaitingForAltKey = false;
			var index = Array.IndexOf(btnMainBindings, GO);
			lblMainBinding[index].text = string.Empty;
			WaitForKey(index, "LV_WAITING_FOR_KEY");
		}
		private void OnAltButtonClick(GameObject GO)
		{
			if (isWaitingForKey) return;
			isWaitingForAltKey = true;
			var index = Array.IndexOf(btnAltBindings, GO);
			lblAltBinding[index].text = string.Empty;
			// The alternate slot uses its own prompt key.
			WaitForKey(index, "LV_WAITING_FOR_KEY2");
		}
		protected override void OnResetButtonClick(GameObject go)
		{
			isWaitingForKey = false;
			Game.Instance.CustomInput.resetKeyboardToDefault();
			UpdateGUI();
		}
		protected override List<QRCustomInputs.InputKeys> InitKeys()
		{
			var result = new List<QRCustomInputs.InputKeys>();
			// The values 0 to NumKeyboardControls-1 are cast to InputKeys, skipping IGNORED_KEYS.
			for (var i = 0; i < QRCustomInputs.NumKeyboardControls; ++i)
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
			// The cancel key clears only the slot being edited. Unlike the controller window,
			// there is no exception for keys the cancel action already uses.
			if (QRCustomInputs.IsKeyFor(key, QRCustomInputs.InputKeys.InternalCancelKey))
			{
				if (isWaitingForAltKey)
				{
					control.Alt = KeyCode.None;
				}
				else
				{
					control.Main = KeyCode.None;
				}
				return true;
			}
			// Codes at or above Joystick1Button0 return false and leave the binding unchanged.
			if (this.IsValidKey(key) && (int)key < (int)KeyCode.Joystick1Button0)
			{
				if (isWaitingForAltKey)
				{
					control.Alt = KeyCode.None;
					// One key cannot be both main and alternate for the same action: with Main set
					// to Space, binding Space as Alt clears Main first.
					if (key == control.Main)
					{
						control.Main = KeyCode.None;
					}
					// The slot being edited is already cleared when CheckDuplicateKeys runs, and
					// the new key is stored only afterwards.
					this.CheckDuplicateKeys(key);
					control.Alt = key;
				}
				else
				{
					control.Main = KeyCode.None;
					if (key == control.Alt)
					{
						control.Alt = KeyCode.None;
					}
					this.CheckDuplicateKeys(key);
					control.Main = key;
				}
				return true;
			}
			return false;
		}
		protected override void UpdateGUIEntry(int i, QRButton button)
		{
			// Both slots are redrawn from the QRButton; GetButtonLV turns each KeyCode name into
			// the key passed to Lv.Get.
			lblMainBinding[i].text = Lv.Get(QRButton.GetButtonLV(button.Main.ToString()), Lv.CurrentLang).ToString();
			lblAltBinding[i].text = Lv.Get(QRButton.GetButtonLV(button.Alt.ToString()), Lv.CurrentLang).ToString();
		}
		protected override void UpdateInput()
		{
			// No axes are polled here; the first key released this frame, in keyCodes order, is
			// the only one handled.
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
