/*
 * Builds a scrollable grid of editors for game-mode parameters and reads their values back as a
 * key-to-value dictionary. AddParameter picks a toggle, list or range prefab from the parameter's
 * type. SetupModifier then either updates the editor already holding that key or clones a new one
 * and links its up/down key navigation into a loop that runs through the start button. The
 * modifiers list order drives which rows OnScroll shows, since at most gridHeight rows are
 * visible. ButtonSelected moves the scroll bar so the focused row stays in view.
 */
using System;
using System.Collections.Generic;
using QRCModuleInterface;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared;

public class GUI_ArcadeModifierWindow : AbstractGUIWindow
{
	public UIGrid Grid;
	public GUI_ArcadeModifierToggle TogglePrefab;
	public GUI_ArcadeModifierRange RangePrefab;
	public GUI_ArcadeModifierList ListPrefab;
	public UIButton StartButton;
	public UIScrollBar ScrollBar;

	private UIButtonKeysContainer container;
	private UIScrollBarKeys scrollKeys;

	/// <summary>
	/// Number of rows visible at once; scroll position and bar size are derived from it.
	/// </summary>
	private const int gridHeight = 9;

	private List<GUI_ArcadeModifier> modifiers = new List<GUI_ArcadeModifier>();
	
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		initialised = true;
		// Every referenced object must be assigned; if any is missing, the component lookups and
		// grid clearing below are skipped.
		initialised &= Grid != null;
		initialised &= TogglePrefab != null;
		initialised &= RangePrefab != null;
		initialised &= ListPrefab != null;
		initialised &= StartButton != null;
		initialised &= ScrollBar != null;

		if (initialised)
		{
			container = Grid.GetComponent<UIButtonKeysContainer>();
			scrollKeys = ScrollBar.GetComponent<UIScrollBarKeys>();
			ClearGrid();
		}
	}

	public override void CalledAfterEnabledChanged(bool active)
	{
		if (active)
		{
			// Hides the parent of the toggle template so the template itself never shows in the
			// window.
			TogglePrefab.transform.parent.gameObject.SetActiveRecursively(false);
			List<UIButtonKeys6> buttons = new List<UIButtonKeys6>();
			if (modifiers.Count > 0)
			{
				UIButtonKeys6 uiButtonKeys6 = modifiers[0].gameObject.GetComponent<UIButtonKeys6>();
				if (uiButtonKeys6 != null)
				{
					uiButtonKeys6.SetActiveFrom(null);
				}
			
				foreach (GUI_ArcadeModifier mod in modifiers)
				{
					UIButtonKeys6 newuiButtonKeys6 = mod.gameObject.GetComponent<UIButtonKeys6>();
					buttons.Add(newuiButtonKeys6);
				}
			}
			UIButtonKeys6 btnKeys = StartButton.GetComponent<UIButtonKeys6>();
			buttons.Add(btnKeys);
			// Keyboard order is the modifiers in insertion order with the start button last, and
			// focus starts on the start button.
			container.SetButtons(buttons.ToArray());

			container.LastUsedButton = btnKeys;
			container.SetLastButtonActive();
		}
	}
	
	#region Event handling
	protected override void ConnectEventHandlers()
	{
		DisConnectEventHandlers();

		ScrollBar.onChange += OnScroll;
	}

	protected override void DisConnectEventHandlers()
	{
		ScrollBar.onChange -= OnScroll;
	}

	#endregion

	private void OnScroll(UIScrollBar sb)
	{
		// With 12 modifiers and scrollValue 0.5, scrollStart is (int)(0.5 * 3) = 1, so rows 1 to 9
		// stay active and the rest are hidden.
		int scrollStart = (int)(sb.scrollValue *  (modifiers.Count - gridHeight));
		for (int i = 0; i < modifiers.Count; i++)
		{
			modifiers[i].gameObject.SetActiveRecursively(i >= scrollStart && i < scrollStart + gridHeight);
		}
		Grid.Reposition();
	}
	
	public void ClearGrid()
	{
		foreach (Transform child in Grid.transform)
		{
			// Deactivating first hides the child at once, because Destroy only removes it at the
			// end of the frame.
			child.gameObject.SetActiveRecursively(false);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		modifiers.Clear();
		ScrollBar.gameObject.SetActiveRecursively(false);
	}

	private GUI_ArcadeModifier SetupModifier(GUI_ArcadeModifier prefab, string key, GameModeParameter parameter, object val)
	{
		// A repeated key updates the existing editor in place and adds no row.
		foreach (GUI_ArcadeModifier existingModifier in modifiers)
		{
			if (existingModifier.Key == key)
			{
				existingModifier.SetParameter(key, parameter, val);
				return existingModifier;
			}
		}
		
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab.gameObject);
		GUI_ArcadeModifier mod = go.GetComponent<GUI_ArcadeModifier>();

		// The name is prefixed with the zero-padded child index, so child count 3 and key "Lives"
		// gives "03_Lives".
		mod.name = Grid.transform.GetChildCount().ToString("00_") + key;
		mod.NameLabel.text = LORVOLIA.GameIndependent.Shared.Lang.Lv.Get("LV_Infobox_" + key).ToString();

		UIButtonKeys6 uiButtonKeys6 = go.GetComponent<UIButtonKeys6>();
		if (uiButtonKeys6 == null)
		{
			uiButtonKeys6 = go.AddComponent<UIButtonKeys6>();
		}
		uiButtonKeys6.repeatWhenIrrelevant = false;
		uiButtonKeys6.selectableWhenInactive = true;
		uiButtonKeys6.messageReciever = container != null ? container.gameObject : Grid.gameObject;
		UIButtonKeys6 startkeys = StartButton.GetComponent<UIButtonKeys6>();
		

		// Each new editor links up to the previous one and down to the start button. The start
		// button links up to the newest editor, and the first editor links up to start, closing
		// the loop.
		if (modifiers.Count > 0)
		{
			GUI_ArcadeModifier prevMod = modifiers[modifiers.Count - 1];
			UIButtonKeys6 ukeys = prevMod.gameObject.GetComponent<UIButtonKeys6>();
			
			uiButtonKeys6.selectOnUp = ukeys;
			ukeys.selectOnDown = uiButtonKeys6;
		}
		else
		{
			uiButtonKeys6.selectOnUp = startkeys;
		}
		uiButtonKeys6.selectOnDown = startkeys;
		startkeys.selectOnUp = uiButtonKeys6;
		
		
		
		go.SetActiveRecursively(true);
		go.transform.parent = Grid.transform;
		go.transform.localScale = prefab.gameObject.transform.localScale;

		modifiers.Add(mod);
		if (modifiers.Count > gridHeight)
		{
			// The bar size is the visible fraction: 12 modifiers give 9 / 12 = 0.75.
			ScrollBar.barSize = (float)gridHeight / modifiers.Count;
			ScrollBar.gameObject.SetActiveRecursively(true);
		}

		mod.SetParameter(key, parameter, val);
		return mod;
	}

	public GUI_ArcadeModifier AddParameter(string key, GameModeParameter parameter, object val)
	{
		if (parameter.ValueType == typeof(bool))
		{
			return SetupModifier(TogglePrefab, key, parameter, val);
		}

		// A bool takes the toggle, an enum or a valid set takes the list, and an ordered min/max
		// pair takes the range. Any other parameter gets no editor, and null is returned.
		if (parameter.ValueType.IsEnum || parameter.ValidSet != null)
		{
			return SetupModifier(ListPrefab, key, parameter, val);
		}

		if (parameter.MinimumValue != null && parameter.MaximumValue != null && parameter.MinimumValue.CompareTo(parameter.MaximumValue) < 0)
		{
			return SetupModifier(RangePrefab, key, parameter, val);
		}

		return null;
	}

	public IDictionary<string, object> GetValues()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// Values come from the grid's children, not the modifiers list.
		foreach (Transform child in Grid.transform)
		{
			GUI_ArcadeModifier mod = child.gameObject.GetComponent<GUI_ArcadeModifier>();
			dict[mod.Key] = mod.Value;
		}
		return dict;
	}

	public void ButtonSelected(UIButtonKeys6 keys)
	{
		GUI_ArcadeModifier mod = keys.gameObject.GetComponent<GUI_ArcadeModifier>();
		if (mod == null)
			return;

		// When every editor fits, scrollStart is zero or below, so no scroll change follows.
		int scrollStart = (int)(ScrollBar.scrollValue * (modifiers.Count - gridHeight));
		
		if (scrollStart < 0)
			return;
		
		int modIndex = modifiers.IndexOf(mod);
		if (modIndex < scrollStart)
		{
			// Puts the selected row at the top of the view.
			ScrollBar.scrollValue = (float)modIndex / (modifiers.Count - gridHeight);
		}
		else if (modIndex >= scrollStart + gridHeight)
		{
			// Puts the selected row at the bottom: with 12 modifiers, index 10 gives (10 - 9 + 1)
			// / 3, aiming at rows 2 to 10.
			ScrollBar.scrollValue = (float)(modIndex - gridHeight + 1) / (modifiers.Count - gridHeight);
		}
	}
}
