/*
 * Lets the player pick one value of an enum-typed game-mode parameter. Setup reads the mode name
 * and parameter key from cachedDetails, finds that mode's meta, keeps only the enum values inside
 * the parameter's minimum and maximum, and builds a grid from them. Selecting an item writes it
 * into the "ParameterValues" dictionary held in cachedDetails and leaves with the same details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using QRCModuleInterface;

public class GUIArcadeEnumSelectionState : GUIGridState
{
	/// <summary>
	/// Setup replaces this with the chosen parameter key, which also forms the breadcrumb key.
	/// </summary>
	private string paramKey = "???";
	
	public GUIArcadeEnumSelectionState() : base("GUIArcadeEnumSelectionState")
	{
	}

	public override string BreadCrumbLV 
	{
		get 
		{
			return "LV_CHALLENGE_CUSTOMISATION_" + paramKey;
		}
	}

	protected override void Setup (System.Collections.Hashtable details)
	{
		if(GridGUI != null) {
			GridGUI.CustomButton.gameObject.SetActiveRecursively(false);	
		}
		string gameModeName = (string)cachedDetails["GameMode"];
		var meta = GetMeta(gameModeName);
		paramKey = cachedDetails["enumSelect"] as string;
		cachedDetails.Remove(paramKey);
		var param = meta.ParameterInfo[paramKey];
		var values   = Enum.GetValues(param.ValueType);
		var filteredValues = new List<object>();
		foreach(var value in values) {
			// CompareTo above zero means the minimum lies above this value, so only values v with
			// Minimum <= v <= Maximum are kept.
			if(param.MinimumValue.CompareTo(value) > 0)
				continue;
			if(param.MaximumValue.CompareTo(value) < 0)
				continue;
			
			filteredValues.Add(value);
		}
		BuildGrid(1002006, 1000001, filteredValues, 0);
	}
	
	private AGameModeMeta GetMeta(string internalName)
	{
		AGameModeMeta[] metaArray = Game.Instance.ModuleManager.FoundGameModeMetaInfo.ToArray();
		// First throws if no meta has this internal name.
		return metaArray.Where(meta => meta.InternalName.Equals(internalName)).First();
	}

	protected override void OnItemHover (object item)
	{
	}

	protected override void OnItemSelected (object item)
	{
		var dict = cachedDetails["ParameterValues"] as Dictionary<string,object>;
		dict[paramKey] = item;
		RequestLeave(null, cachedDetails);
	}
	
	protected override string GetItemText (object item)
	{
		// The text key is "LV_" plus the enum value's name, so a value named Hard looks up
		// LV_Hard.
		return Lv.Get("LV_" + item.ToString()).ToString();
	}
}
