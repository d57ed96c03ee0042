/*
 * Shows every ship manufacturer data map in a grid, with the hovered one's name, description and
 * background on display. Selecting one stores it under "Manufacturer" in the cached details and
 * leaves with "next". The grid base class calls Setup on activation and routes hover, selection
 * and image lookups to the overrides here.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;

public class GUICareerManufacturerState : GUIGridState {
    private List<ShipManufacturer_DataMap> manufacturers;

    public GUICareerManufacturerState() : base("GUICareerManufacturerState") {
    }
	
	public override string BreadCrumbLV
	{
		get
		{
			return "LV_MANUFACTURER";
		}	
	}

    protected override void Setup(Hashtable details) {
        manufacturers = DataMapping.Instance.GetAllDataMapsForType<ShipManufacturer_DataMap>(); 

        int focusedIndex = 0;
        // Reselects the manufacturer chosen earlier. If it is no longer in the list, IndexOf
        // returns -1 and the focus falls back to the first cell.
        if (cachedDetails != null && cachedDetails["Manufacturer"] != null) {
            focusedIndex = manufacturers.IndexOf(cachedDetails["Manufacturer"] as ShipManufacturer_DataMap);
            if (focusedIndex < 0) {
                focusedIndex = 0;
            }
        }

        BuildGrid<ShipManufacturer_DataMap>(1002000, 
                                            1000000,
                                            manufacturers,
                                            focusedIndex);
		
		//disable the custom button
		if(GridGUI != null)
		{
        	GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
		}
    }

    protected override void OnItemHover(object item) {
		if(GridGUI != null)
		{
	        ShipManufacturer_DataMap manufacturer = item as ShipManufacturer_DataMap;
	        if (manufacturer != null) {
	            GridGUI.StandardInfo.SetData(manufacturer.GetLV(), manufacturer.GetDescriptionLV());
                GridGUI.SetBackgroundToId(manufacturer.GetGuiBGImageID());
	        } else {
	            GridGUI.StandardInfo.SetData("Holy Crap!", "Whatever is in that cell is no ship manufacturer!");
	        }
		}		
    }

    protected override void OnItemSelected(object item) {
        ShipManufacturer_DataMap manufacturer = item as ShipManufacturer_DataMap;

        if (manufacturer != null) {
            // The same cachedDetails table is passed on, so later states read this choice from it.
            cachedDetails["Manufacturer"] = manufacturer;
            RequestLeave("next", cachedDetails);
        }
    }

    protected override void OnBackClicked(GameObject go) {
        // Clicks are ignored while back is disabled. Disabling it before leaving stops a second
        // click from sending a second request.
        if (!GridGUI.BackButton.isEnabled) {
            return;
        }

        GridGUI.BackButton.isEnabled = false;
        RequestLeave("mainMenuClicked");
    }

    protected override int GetItemImage(object item) {
        ShipManufacturer_DataMap manufacturer = item as ShipManufacturer_DataMap;
        if (manufacturer != null) {
           return manufacturer.GetGuiImageID();
        }
        // -1 tells GUIGridState.AddItem there is no image, so the cell falls back to a colour or
        // text cell.
        return -1;
    }
	
}
