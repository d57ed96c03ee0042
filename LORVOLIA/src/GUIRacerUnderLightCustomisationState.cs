/*
 * Previews underbody lights on the racer: hovering a light writes a config with only ULightID
 * replaced to the racer holder. When the cell menu is created, the fitted light is found in the
 * grid, then hovered, previewed and highlighted in that order. No cell is marked if it is absent.
 * Grid population is left to the base optics state.
 */
using UnityEngine;

public class GUIRacerUnderLightCustomisationState : GUIOpticsCustomisationState<UnderbodyLights_DataMap>
{
	#region [internal data members]

    public GUIRacerUnderLightCustomisationState(RacerHolder racerHolder) : base(racerHolder, "GUIRacerUnderLightCustomisationState"){}

	protected override void OnItemHover( object item )
	{ 
		base.OnItemHover( item );

        UnderbodyLights_DataMap light = (item as UnderbodyLights_DataMap);
		if( light != null )
		{
            // The hovered light goes in the twelfth argument, the ULightID slot; all other slots
            // are copied from the current config.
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
                racerHolder.CurrentConfig.SkinID,
                racerHolder.CurrentConfig.ThemeID,
                light.GetTemplateID(),
                racerHolder.CurrentConfig.PlayerColor1ID,
                racerHolder.CurrentConfig.PlayerColor2ID);

			racerHolder.SetRacer(newInfo);
		}
    }

    protected override void OnCustomItemHover( object item )
    { 
		if( GridGUI != null )
		{
			UnderbodyLights_DataMap UnderLight = item as UnderbodyLights_DataMap;
		}
    }

    protected override void HandleCellMenuCreated( object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs args )
    {
		if (sender is CellManager)
		{
			CellManager cm = (CellManager)sender;

            // Stops at the first entry matching the fitted ULightID.
            for (int i = 0; i < opticsGridDataMaps.Count; ++i)
            {
                if (opticsGridDataMaps[i].GetTemplateID() == racerHolder.CurrentConfig.ULightID)
                {
                    cm.SetHoverCell(i);
                    // Calling the hover handler directly re-applies the fitted light, so the racer
                    // preview matches the marked cell.
                    OnItemHover(opticsGridDataMaps[i]);
                    cm.SetHighlightedCell(i);
                    break;
                }
            }
		}

        base.HandleCellMenuCreated(sender, args);
    }

    protected override int GetItemImage( object item )
    {
		UnderbodyLights_DataMap mod = item as UnderbodyLights_DataMap;
        if( mod != null )
        {
            return mod.GetGuiImageID();
        }

        // Returns -1 for items that are not underbody light data maps.
        return -1;
    }

    #endregion
}
