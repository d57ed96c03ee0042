/*
 * Shows the skins made for the current ship body and previews each hovered skin on the racer.
 * Hovering writes a config with only the skin ID changed to the racer holder. The grid opens on
 * the skin currently fitted; its index is stored when the grid is populated and applied once the
 * cell menu is created.
 */
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

public class GUIRacerSkinsCustomisationState : GUIOpticsCustomisationState<Skins_DataMap>
{
	#region [internal data members]

    private int highlightIndex;

    public GUIRacerSkinsCustomisationState(RacerHolder racerHolder) : base(racerHolder, "GUIRacerSkinsCustomisationState"){}

	protected override void PopulateGridCells( System.Collections.Hashtable Details )
	{
	    // Without a config there is no body to filter by, so no grid is built.
	    if (racerHolder == null || racerHolder.CurrentConfig == null)
	    {
            Debug.LogError("No racer holder! nothing to customise!");
	        return;
	    }
	    int bodyID = racerHolder.CurrentConfig.BodyID;

        var skins = DataMapping.Instance.GetAllDataMapsForType<Skins_DataMap>().Where(t => t.GetBodyFilter() == bodyID).ToList();
		opticsGridDataMaps = FilterOpticsList(skins);

	    highlightIndex = 0;
		// The first entry matching the current SkinID is highlighted; otherwise the index stays 0.
		for( int i = 0; i < opticsGridDataMaps.Count; ++i )
		{
			if( opticsGridDataMaps[i].GetTemplateID() == racerHolder.CurrentConfig.SkinID )
			{
				highlightIndex = i;
				break;
			}
		}

		BuildGrid(1002006, 1000000, opticsGridDataMaps, highlightIndex);
	}

	protected override void OnItemHover( object item )
	{ 
		base.OnItemHover( item );

		Skins_DataMap skindata = (item as Skins_DataMap);
		if( skindata != null )
		{
            // The hovered skin goes in the tenth argument, the skin slot, and every other slot is
            // copied. SetRacer then makes the result the racer's current config at once.
            ShipConfigInfo newInfo = new ShipConfigInfo(
                racerHolder.CurrentConfig.Name,
                racerHolder.CurrentConfig.BodyID,
                racerHolder.CurrentConfig.EngineID,
                racerHolder.CurrentConfig.ShieldID,
                racerHolder.CurrentConfig.BoosterID,
                racerHolder.CurrentConfig.CoolerID,
                racerHolder.CurrentConfig.ArmorID,
                racerHolder.CurrentConfig.MainWeaponID,
                racerHolder.CurrentConfig.ModID,
                skindata.GetTemplateID(),
                racerHolder.CurrentConfig.ThemeID,
                racerHolder.CurrentConfig.ULightID,
                racerHolder.CurrentConfig.PlayerColor1ID,
                racerHolder.CurrentConfig.PlayerColor2ID);
			racerHolder.SetRacer(newInfo);
		}
    }

    protected override void OnCustomItemHover( object item )
    { 
		if( GridGUI != null )
		{
			Skins_DataMap optics = item as Skins_DataMap;
		}
    }

    protected override void HandleCellMenuCreated( object sender, ActionEventArgs args )
    {
		CellManager cm = sender as CellManager;
        if (cm != null)
        {
            // Uses the index stored by PopulateGridCells, so it reflects the skin fitted when the
            // grid was built.
            cm.SetHighlightedCell(highlightIndex);
        }

        base.HandleCellMenuCreated(sender, args);
    }

    protected override int GetItemImage( object item )
    {
		Skins_DataMap skin = item as Skins_DataMap;
        if( skin != null )
        {
            return skin.GetGuiImageID();
        }

        // Returns -1 for items that are not skin data maps.
        return -1;
    }

    #endregion
}
