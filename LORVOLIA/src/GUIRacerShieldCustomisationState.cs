/*
 * Lets the player pick a shield for the racer held by a RacerHolder. Selecting a grid item builds
 * a new ship configuration with only the shield slot replaced, applies it and goes back. The
 * highlight search marks the shield currently equipped.
 */
using QRCModuleInterface;

public class GUIRacerShieldCustomisationState : GUIPartCustomizationState<Shield_DataMap>
{
    public GUIRacerShieldCustomisationState( RacerHolder racerHolder )
        : base( racerHolder, "GUIRacerShieldCustomisationState", - 1 )
    {
    }

    protected override void OnItemSelected( object item )
    {
        if ( racerHolder != null && racerHolder.CurrentConfig != null )
        {
            // An item that is not a Shield_DataMap becomes null here, so selecting it is ignored
            // and the screen stays open.
            var shield = item as Shield_DataMap;
            if ( shield != null )
            {
                IShipConfigInfo config = racerHolder.CurrentConfig;
                // Every field is copied from the current config except the fourth, the shield
                // slot, which takes the selected template ID.
                var shipConfig = new ShipConfigInfo( config.Name, config.BodyID, config.EngineID, shield.GetTemplateID(), config.BoosterID, config.CoolerID, config.ArmorID, config.MainWeaponID, config.ModID, config.SkinID, config.ThemeID, config.ULightID, config.PlayerColor1ID, config.PlayerColor2ID );
                racerHolder.SetRacer( shipConfig );
                OnBackClicked( null );
            }
        }
    }

    protected override int GetHighlightedIndex()
    {
        for ( int i = 0; i < partsGridDataMaps.Count; i++ )
        {
            if ( partsGridDataMaps[ i ].GetTemplateID() == racerHolder.CurrentConfig.ShieldID )
            {
                return i;
            }
        }
        // When no grid entry matches the equipped shield, or the grid is empty, index 0 is
        // highlighted.
        return 0;
    }
}
