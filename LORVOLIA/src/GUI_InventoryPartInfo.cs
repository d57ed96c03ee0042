/*
 * Shows the name and property rows for a ship or part in the inventory. Initialisation finds the
 * name label and each property row among the children by name pattern, and builds a PropertyEntry
 * for every row with its icon, label and two sliders. SetProperties hides all rows, resets
 * propIndex and picks the Show method for the data map's type, then hides the rows that method
 * left unused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Lang;

/// <summary>
/// This GUI script provides Part details by the inventory.
/// </summary>
public class GUI_InventoryPartInfo : GUI_ItemInfo
{
    protected override void InitaliseGUIObjects()
    {
        // Any exception raised during the lookups is caught and logged and marks the view
        // uninitialised; rows built before the failure stay in properties.
        try
        {
            lblNameFullLeft = GameObjectTool.FindChildMatching(gameObject, "_Part_Name$").GetComponent<UILabel>();

            entryGrid = GameObjectTool.FindChildMatching(gameObject, "_UIGrid$");
            // Rows are matched by names ending in _Part_Data_ followed by a number, and each row's
            // label matches the same pattern inside that row.
            GameObject[] entries = GameObjectTool.FindChildrenMatching(entryGrid, "_Part_Data_[0-9]+$");

            properties.Clear();
            foreach (GameObject entry in entries)
            {
                PropertyEntry p = new PropertyEntry();
                p.gameObject = entry;
                p.sprite = GameObjectTool.FindChildMatching(entry, "_Data_[0-9]+_Icon$").GetComponent<UISprite>();
                p.label = GameObjectTool.FindChildMatching(entry, "_Part_Data_[0-9]+$").GetComponent<UILabel>();

                // new sliders
                p.progressBarMain = GameObjectTool.FindChildMatching(entry, "Progress.*_Main_[0-9]+$").GetComponent<UISlider>();
                p.progressBarMainFG = GameObjectTool.FindChildMatching(p.progressBarMain.gameObject, "_FG$").GetComponent<UISprite>();
                p.progressBarDiff = GameObjectTool.FindChildMatching(entry, "Progress.*_Difference_[0-9]+$").GetComponent<UISlider>();
                p.progressBarDiffFG = GameObjectTool.FindChildMatching(p.progressBarDiff.gameObject, "_FG$").GetComponent<UISprite>();
                properties.Add(p);

                entryGrid.SetActiveRecursively(false);

                // The depths are read from each row in turn, so the stored values come from the
                // last row.
                mainSliderDepth = p.progressBarMainFG.depth;
                diffSliderDepth = p.progressBarDiffFG.depth;
            }
        }
        catch (Exception e)
        {
            initialised = false;
            Debug.LogError("GUI_InventoryPartInfo could not be initialized. Error: " + e.Message);
        }
    }

    /// <summary>
    /// Nothing is drawn until initialisation has succeeded and data has been assigned.
    /// </summary>
    protected override void UpdateGUI()
    {
        if (!initialised)
            return;

        if (data == null)
            return;

        SetProperties();
    }

    public override void HideAllProperties()
    {
        if (!initialised)
            return;

        // Clears the name label as well as calling the base hide.
        lblNameFullLeft.text = string.Empty;
        base.HideAllProperties();
    }

    protected override void SetProperties()
    {
        base.HideAllProperties();
        // propIndex counts the rows filled by the Show method, and resetting it makes filling
        // start at the first row.
        propIndex = 0;

        lblNameFullLeft.text = Lv.Get(data.GetLV(), Lv.CurrentLang).ToString();

        // get base race born part ids
        ShipConfigInfo info = Game.Instance.MainPlayer.PlayerRacer.ShipInfo as ShipConfigInfo;
        // The body ids come from the data's body filter and are passed to every Show method along
        // with the player's current ship configuration.
        List<int> baseIds = DetailInfoHelper.GetValidBodyIdsWithTier(data.GetBodyFilter());

        // Only the first matching type runs, and data of any other type fills no rows.
        if (data is Ships_DataMap)
        {
            ShowShipProps(info, data as Ships_DataMap, baseIds);
        }
        else if (data is Engine_DataMap)
        {
            ShowEngineProps(info, data as Engine_DataMap, baseIds);
        }
        else if (data is Shield_DataMap)
        {
            ShowShieldProps(info, data as Shield_DataMap, baseIds);
        }
        else if (data is Booster_DataMap)
        {
            ShowBoosterProps(info, data as Booster_DataMap, baseIds);
        }
        else if (data is Cooler_DataMap)
        {
            ShowCoolerProps(info, data as Cooler_DataMap, baseIds);
        }
        else if (data is Armor_DataMap)
        {
            ShowArmorProps(info, data as Armor_DataMap, baseIds);
        }
        else if (data is PrimaryWeapons_DataMap)
        {
            ShowWeaponProps(info, data as PrimaryWeapons_DataMap, baseIds);
        }

        // disable not used entries
        while (propIndex < properties.Count)
        {
            // For example, with 6 rows of which 4 were filled, rows 4 and 5 are hidden here.
            properties[propIndex].gameObject.SetActiveRecursively(false);
            propIndex++;
        }

        initialiseLVs();
    }

    protected override void ConnectEventHandlers()
    {

    }
    protected override void DisConnectEventHandlers()
    {

    }
}
