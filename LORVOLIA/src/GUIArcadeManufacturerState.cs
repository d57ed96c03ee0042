/*
 * Lists every ship manufacturer data map in a grid and records the chosen one. Setup preselects
 * the manufacturer stored under "Manufacturer" in cachedDetails. Hovering shows a manufacturer's
 * name, description and background. Selecting stores the data map object itself and leaves with
 * "next", and back leaves with "mainMenuClicked".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;

public class GUIArcadeManufacturerState : GUIGridState {
	private List<ShipManufacturer_DataMap> manus;
	
	public GUIArcadeManufacturerState() : base("GUIArcadeManufacturerState")
	{
		
	}
	

	public override string BreadCrumbLV 
	{
		get 
		{
			return "LV_MANUFACTURER";
		}
	}

	protected override void Setup (System.Collections.Hashtable details)
	{
		manus = DataMapping.Instance.GetAllDataMapsForType<ShipManufacturer_DataMap>();
		
		int index = 0;
		if(cachedDetails != null && cachedDetails["Manufacturer"] != null) {
			// The stored object is looked up in the freshly fetched list, and a miss (-1) falls
			// back to the first cell.
			index = manus.IndexOf(cachedDetails["Manufacturer"] as ShipManufacturer_DataMap);
			if(index < 0) {
				index = 0;
			}
		}
		BuildGrid(1002000, 1000000, manus, index);
		if(GridGUI != null) {
			GridGUI.CustomButton.gameObject.SetActiveRecursively(false);	
		}
	}

	protected override void OnItemHover (object item)
	{
		if(GridGUI != null) {
			var man = item as ShipManufacturer_DataMap;
			if(man != null) {
				GridGUI.StandardInfo.SetData(man.GetLV(), man.GetDescriptionLV());
				GridGUI.SetBackgroundToId(man.GetGuiBGImageID());
			} else {
				GridGUI.StandardInfo.SetData("Holy Crap!", "Whatever is in that cell is no ship manufacturer!");
			}
		}
	}

	protected override void OnItemSelected (object item)
	{
		var man = item as ShipManufacturer_DataMap;
		if(man != null) {
			cachedDetails["Manufacturer"] = man;
			RequestLeave("next", cachedDetails);
		}
	}
	
	protected override void OnBackClicked (GameObject go)
	{
		// Clicks are ignored while the back button is disabled, and the clicked object is
		// deactivated before leaving.
		if(!GridGUI.BackButton.isEnabled) {
			return;
		}
		go.SetActiveRecursively(false);
		RequestLeave("mainMenuClicked");
	}
	
	protected override int GetItemImage (object item)
	{
		var man = item as ShipManufacturer_DataMap;
		if(man != null){
			return man.GetGuiImageID();
		}
		// -1 is returned for any cell that does not hold a manufacturer.
		return -1;
	}
}
