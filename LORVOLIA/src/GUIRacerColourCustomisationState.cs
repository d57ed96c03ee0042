/*
 * Shows every colour, without a body filter, in a swatch grid and previews the hovered colour on
 * one of two colour patches. The patch, 1 or 2, comes from the cached "colourpatch" detail. It
 * decides which current colour is highlighted when the grid is built and which colour slot each
 * hover overwrites. Hovering writes straight to the racer holder, so the preview becomes the
 * racer's current config.
 */
using System;
using System.Collections;
using System.Linq;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

public class GUIRacerColourCustomisationState : GUIOpticsCustomisationState<Colors_DataMap>
{
	#region [internal data members]

    /// <summary>
    /// Index of the current patch colour, kept for HandleCellMenuCreated to apply once the cell
    /// menu exists.
    /// </summary>
    private int highlightIndex;

    public GUIRacerColourCustomisationState(RacerHolder racerHolder) : base(racerHolder, "GUIRacerColourCustomisationState"){}

	protected override void PopulateGridCells( Hashtable Details )
	{
		var temp = DataMapping.Instance.GetAllDataMapsForType<Colors_DataMap>();
		var unlocks = temp.Select(color => color.GetTemplateID()).ToList();

		Hashtable h = new Hashtable();
		h["ids"] = unlocks;
		// The ID list goes by reference in the event arguments; whatever IDs remain in it
		// afterwards count as unlocked.
		EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST, new ActionEventArgs(h));

        // A colour is kept if it needs no CPP unlock or its ID is still in the list after the
        // event.
        opticsGridDataMaps = temp.Where(color => color.GetCPPUnlock() <= 0 || unlocks.Contains(color.GetTemplateID())).ToList();

	    highlightIndex = 0;

	    // The value is read through ToString and parsed. A missing key means patch 1, and a
	    // non-numeric value throws FormatException.
	    int colourNum = cachedDetails.ContainsKey("colourpatch") ? Int32.Parse(cachedDetails["colourpatch"].ToString()) : 1; // 1 or 2
        for (int i = 0; i < opticsGridDataMaps.Count; i++)
	    {
	        // The first colour matching the chosen patch's current ID is highlighted; with no
	        // match the index stays 0.
	        if( colourNum == 1 && opticsGridDataMaps[i].GetTemplateID() == racerHolder.CurrentConfig.PlayerColor1ID ||
                colourNum == 2 && opticsGridDataMaps[i].GetTemplateID() == racerHolder.CurrentConfig.PlayerColor2ID)
	        {
	            highlightIndex = i;
	            break;
	        }
	    }

		BuildGrid(1002006, 1000003, opticsGridDataMaps, highlightIndex);
	}

	protected override void OnItemHover( object item )
	{ 
		base.OnItemHover( item );

        Colors_DataMap dataMap = (item as Colors_DataMap);

	    if (dataMap != null && cachedDetails.ContainsKey("colourpatch"))
	    {
            // Starting from oldConfig means a colourpatch value other than "1" or "2" re-applies
            // that config instead of a changed one.
            ShipConfigInfo newInfo = oldConfig;
	        // Here the value is cast to string rather than parsed, so a non-string value throws
	        // InvalidCastException.
	        if( ((string) cachedDetails["colourpatch"]) == "1" )
	        {
                // The hovered colour goes in the thirteenth argument, PlayerColor1ID; all other
                // slots are copied.
                newInfo = new ShipConfigInfo(
                    racerHolder.CurrentConfig.Name,
                    racerHolder.CurrentConfig.BodyID,
                    racerHolder.CurrentConfig.EngineID,
                    racerHolder.CurrentConfig.ShieldID,
                    racerHolder.CurrentConfig.BoosterID,
                    racerHolder.CurrentConfig.CoolerID,
                    racerHolder.CurrentConfig.ArmorID,
                    racerHolder.CurrentConfig.MainWeaponID,
                    racerHolder.CurrentConfig.ModID,
                    racerHolder.CurrentConfig.SkinID,
                    racerHolder.CurrentConfig.ThemeID,
                    racerHolder.CurrentConfig.ULightID,
                    dataMap.GetTemplateID(),
                    racerHolder.CurrentConfig.PlayerColor2ID);
	        }
	        else if( ((string) cachedDetails["colourpatch"]) == "2" )
	        {
                newInfo = new ShipConfigInfo(
                    racerHolder.CurrentConfig.Name,
                    racerHolder.CurrentConfig.BodyID,
                    racerHolder.CurrentConfig.EngineID,
                    racerHolder.CurrentConfig.ShieldID,
                    racerHolder.CurrentConfig.BoosterID,
                    racerHolder.CurrentConfig.CoolerID,
                    racerHolder.CurrentConfig.ArmorID,
                    racerHolder.CurrentConfig.MainWeaponID,
                    racerHolder.CurrentConfig.ModID,
                    racerHolder.CurrentConfig.SkinID,
                    racerHolder.CurrentConfig.ThemeID,
                    racerHolder.CurrentConfig.ULightID,
                    racerHolder.CurrentConfig.PlayerColor1ID,
                    dataMap.GetTemplateID());
	        }

	        racerHolder.SetRacer(newInfo);
	    }
    }

    protected override void OnCustomItemHover( object item )
    { 
		if( GridGUI != null )
		{
            Colors_DataMap partdata = item as Colors_DataMap;
		}
    }

    protected override void HandleCellMenuCreated( object sender, ActionEventArgs args )
    {
		CellManager cm = sender as CellManager;
        if (cm != null)
        {
            cm.SetHighlightedCell(highlightIndex);
        }

        base.HandleCellMenuCreated(sender, args);
    }

    protected override Color GetItemColor( object item )
    {
		Colors_DataMap partdata = item as Colors_DataMap;
        if( partdata != null )
        {
			Vector3 color = partdata.GetColor().Vector3;
			// Components are stored on a 0 to 255 scale and mapped to Unity's 0 to 1. For example,
			// (255, 128, 0) becomes (1, about 0.5, 0, 1).
			return new Color( color.x/255.0f, color.y/255.0f, color.z/255.0f, 1 );
        }

        return base.GetItemColor(item);
    }

    #endregion
}
