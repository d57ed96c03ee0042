/*
 * Lets the player pick a primary weapon for the racer held by a RacerHolder. Selecting a grid item
 * builds a new ship configuration with only the weapon slot replaced, applies it and goes back.
 * The highlight search marks the weapon currently equipped.
 */
using QRCModuleInterface;

public class GUIRacerMainWeaponCustomisationState : GUIPartCustomizationState<PrimaryWeapons_DataMap>
{
    public GUIRacerMainWeaponCustomisationState( RacerHolder racerHolder )
        : base( racerHolder, "GUIRacerMainWeaponCustomisation", - 1 )
    {
    }

    protected override void OnItemSelected( object item )
    {
        if ( racerHolder != null && racerHolder.CurrentConfig != null )
        {
            // An item that is not a PrimaryWeapons_DataMap becomes null here, so selecting it
            // changes nothing and stays on this screen.
            var equip = item as PrimaryWeapons_DataMap;
            if ( equip != null )
            {
                IShipConfigInfo config = racerHolder.CurrentConfig;
                // Every field is copied from the current config except the eighth, the main-weapon
                // slot, which takes the selected template ID.
                var shipConfig = new ShipConfigInfo( config.Name, config.BodyID, config.EngineID, config.ShieldID, config.BoosterID, config.CoolerID, config.ArmorID, equip.GetTemplateID(), config.ModID, config.SkinID, config.ThemeID, config.ULightID, config.PlayerColor1ID, config.PlayerColor2ID );
                racerHolder.SetRacer( shipConfig );
                OnBackClicked( null );
            }
        }
    }

    protected override int GetHighlightedIndex()
    {
        for ( int i = 0; i < partsGridDataMaps.Count; i++ )
        {
            if ( partsGridDataMaps[ i ].GetTemplateID() == racerHolder.CurrentConfig.MainWeaponID )
            {
                return i;
            }
        }
        // When no grid entry matches the equipped weapon, or the grid is empty, the first cell is
        // highlighted.
        return 0;
    }
}
