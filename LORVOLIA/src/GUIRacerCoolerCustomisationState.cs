/*
 * Lets the player pick a cooler for the current ship, and the grid opens on the cooler already
 * fitted. Picking one rebuilds the racer's config with only the cooler ID replaced, then returns
 * to the category list.
 */
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

public class GUIRacerCoolerCustomisationState : GUIPartCustomizationState<Cooler_DataMap>
{
    #region [internal data members]

    public GUIRacerCoolerCustomisationState(RacerHolder racerHolder) : base(racerHolder, "GUIRacerCoolerCustomisationState", -1) {}

    protected override void OnItemSelected( object item )
    {
        if (racerHolder != null && racerHolder.CurrentConfig != null)
        {
            Cooler_DataMap optics = item as Cooler_DataMap;
            if (optics != null)
            {
                var currentConfig = racerHolder.CurrentConfig;

                // Every other slot is copied from the current config; the chosen template ID goes
                // in the sixth argument, the cooler slot.
                ShipConfigInfo newConfig = new ShipConfigInfo(
                    currentConfig.Name,
                    currentConfig.BodyID,
                    currentConfig.EngineID,
                    currentConfig.ShieldID,
                    currentConfig.BoosterID,
                    optics.GetTemplateID(),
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
    /// Linear search for the fitted CoolerID. It returns 0 when that ID is absent or the list is
    /// empty, and the base class calls it only after partsGridDataMaps is filled.
    /// </summary>
    protected override int GetHighlightedIndex()
    {
		for( int i = 0; i < partsGridDataMaps.Count; ++i )
		{
			if( partsGridDataMaps[i].GetTemplateID() == racerHolder.CurrentConfig.CoolerID )
			{
				return i;
			}
		}
        return 0;
    }

    #endregion
}
