/*
 * Lists customisation categories as grid buttons, filtered by the current skin. Selecting a
 * category stores it in cachedDetails and leaves with the category's lowercased type name as the
 * transition. Colour categories also store a colour-patch character. The base Setup calls
 * PopulateGridCells after it has chosen the display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine;
using System.Xml.Serialization;
using QRCModuleInterface;

public class GUIRacerCustomisationCategoryState : GUIBaseCustomisationState
{
    /// <summary>
    /// The filtered list; its order is the grid order used to work out the start index.
    /// </summary>
    List<CustomisationCategory_DataMap> categoryTypes;

    List<Type> partTypes;
    List<Type> optTypes;

    public GUIRacerCustomisationCategoryState(RacerHolder racerHolder)
        : base(racerHolder, "GUIRacerCustomisationSelectionState")
    {

    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void Setup(Hashtable Details)
    {
        base.Setup(Details);
    }

    /// <summary>
    /// Populates the grid cells with CustomisationCategory_DataMaps 
    /// </summary>
    /// <param name="Details"></param>
    protected override void PopulateGridCells(Hashtable Details)
    {
        categoryTypes =
                DataMapping.Instance.GetAllDataMapsForType<CustomisationCategory_DataMap>().ToList();

        // Removed UnderbodyLights as they are now under Lights
        categoryTypes = categoryTypes.Where(t => t.GetTypeName() != "UnderbodyLights").ToList();

        // A skin with a colourizable count of 0 or 1 hides every category whose GetLV value ends
        // in "2".
        Skins_DataMap dtmap = DataMapping.Instance.GetAssetDataMappingForID(racerHolder.CurrentConfig.SkinID) as Skins_DataMap;
        if (dtmap != null && dtmap.GetColourizable() <= 1)
        {
            categoryTypes = categoryTypes.Where(t => !t.GetLV().EndsWith("2")).ToList();
        }
        int startIdx = 0;
        // Hashtable returns null for a missing key. IndexOf gives -1 when the cached category is
        // not in the filtered list, for example when the skin filter removed it.
        if (cachedDetails != null && cachedDetails["Category"] != null)
        {
            startIdx = categoryTypes.IndexOf(cachedDetails["Category"] as CustomisationCategory_DataMap);
        }

        this.BuildGrid(1002006, GridGUI.GridButtonPrefab, categoryTypes, startIdx);
    }

    protected override void OnCustomItemHover(object item)
    {
        if (GridGUI != null)
        {
            CustomisationCategory_DataMap category = (CustomisationCategory_DataMap)item;

            GridGUI.StandardInfo.SetData(category.GetLV(), category.GetLV_Description());
        }
    }

    protected override void OnItemSelected(object item)
    {
        CustomisationCategory_DataMap category = (CustomisationCategory_DataMap)item;
        if (category == null)
            return;

        // For colour categories, the last character of GetLV is stored as "colourpatch", so an LV
        // ending in "2" stores "2".
        if (category.GetTypeName().ToLower().Contains("colors"))
        {
            string cp = category.GetLV().Substring(category.GetLV().Length - 1);
            cachedDetails["colourpatch"] = cp;
        }
        cachedDetails["Category"] = category;
        // The lowercased type name selects the next state.
        RequestLeave(category.GetTypeName().ToLower(), cachedDetails);
    }

    public override void React(Hashtable args)
    {
        // Replaces the cached details wholesale with the incoming table.
        cachedDetails = args;
    }

    /// <summary>
    /// Any item that is not a category returns -1.
    /// </summary>
    protected override int GetItemImage(object item)
    {
        if (item is CustomisationCategory_DataMap)
        {
            CustomisationCategory_DataMap c = item as CustomisationCategory_DataMap;
            return c.GetGuiImageID();
        }
        return -1;
    }
}
