/*
 * Grid state offering "statistics" and "achievements". Choosing one leaves this state with that
 * key as the transition reason and stores it in cachedDetails under "profileCategory", so Setup
 * reopens the grid on that entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.Lang;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.StateMachine;
public class GUIProfileCategoryState : GUIGridState
{
	private List<string> stateOptions;


	public GUIProfileCategoryState() : base("GUIProfileCategoryState")
	{

	}

	override public string BreadCrumbLV { get { return "LV_PROFILE"; } }

	override protected void Setup(Hashtable details)
	{
		// Populate state options
		stateOptions = new List<string>();
		stateOptions.Add("statistics");
		stateOptions.Add("achievements");

		// A cached key not in stateOptions makes IndexOf return -1, which falls back to the first
		// entry.
		int initialIndex = 0;
		if (cachedDetails != null && cachedDetails["profileCategory"] != null)
		{
			initialIndex = stateOptions.IndexOf(cachedDetails["profileCategory"] as string);
			if (initialIndex < 0)
			{
				initialIndex = 0;
			}
		}

		// Build Grid
		this.BuildGrid(1002000, 1000000, stateOptions, initialIndex);

		if (GridGUI != null)
		{
			GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
		}
	}

	override protected void OnItemHover(object item)
	{
		if (GridGUI != null)
		{
			string categoryKey = item as string;
			if (!string.IsNullOrEmpty(categoryKey))
			{
				// Localisation keys are built from the item; for example, "statistics" gives
				// "LV_STATISTICS" and "LV_STATISTICS_DESC".
				string categoryName = string.Format("LV_{0}", categoryKey.ToUpper());
				string categoryDescription = string.Format("{0}_DESC", categoryName);
				GridGUI.StandardInfo.SetData(Lv.Get(categoryName).Format, Lv.Get(categoryDescription).Format);
			}
		}
	}

	override protected void OnItemSelected(object item)
	{
		string categoryKey = item as string;
		if (!string.IsNullOrEmpty(categoryKey))
		{
			// update cached details
			cachedDetails["profileCategory"] = categoryKey;
			// Request leave with selected.
			RequestLeave(categoryKey, cachedDetails);
		}
	}

	/// <summary>
	/// Ignored while the back button is disabled. Otherwise the clicked button is hidden and the
	/// state asks to leave with "mainMenuClicked".
	/// </summary>
	override protected void OnBackClicked(GameObject go)
	{
		if (!GridGUI.BackButton.isEnabled)
		{
			return;
		}

		go.SetActiveRecursively(false);
		RequestLeave("mainMenuClicked");
	}
}
