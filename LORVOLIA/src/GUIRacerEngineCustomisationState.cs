/*
 * Lets the player pick an engine for the current ship, and the grid opens on the engine already
 * fitted. Picking one rebuilds the racer's config with only the engine ID replaced, then returns
 * to the category list.
 */
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

public class GUIRacerEngineCustomisationState : GUIPartCustomizationState<Engine_DataMap>
{
    #region [internal data members]

    public GUIRacerEngineCustomisationState(RacerHolder racerHolder) : base(racerHolder, "GUIRacerSkinCustomisationState", -1) {}

    protected override void OnItemSelected( object item )
    {
        if (racerHolder != null && racerHolder.CurrentConfig != null)
        {
            Engine_DataMap optics = item as Engine_DataMap;
            if (optics != null)
            {
                var currentConfig = racerHolder.CurrentConfig;

                // Every other slot is copied from the current config; the chosen template ID goes
                // in the third argument, the engine slot.
                ShipConfigInfo newConfig = new ShipConfigInfo(
                    currentConfig.Name,
                    currentConfig.BodyID,
                    optics.GetTemplateID(),
                    currentConfig.ShieldID,
                    currentConfig.BoosterID,
                    currentConfig.CoolerID,
                    currentConfig.ArmorID,
                    currentConfig.MainWeaponID,
                    currentConfig.ModID,
                    currentConfig.SkinID,
                    currentConfig.ThemeID,
                    currentConfig.ULightID,
                    currentConfig.PlayerColor1ID,
                    currentConfig.PlayerColor2ID);
                    
                racerHolder.SetRacer(newConfig);
                OnBackClicked(null); // rely on cached data map
            }
        }
    }

    /// <summary>
    /// Linear search for the fitted EngineID. It returns 0 when that ID is absent or the list is
    /// empty, and the base class calls it only after partsGridDataMaps is filled.
    /// </summary>
    protected override int GetHighlightedIndex()
    {
		for( int i = 0; i < partsGridDataMaps.Count; ++i )
		{
			if( partsGridDataMaps[i].GetTemplateID() == racerHolder.CurrentConfig.EngineID )
			{
				return i;
			}
		}
        return 0;
    }

    #endregion
}
