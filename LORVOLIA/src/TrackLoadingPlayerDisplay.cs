/*
 * Panel that shows one player's details on the track loading screen: racer photo, name and
 * localized ship name. Start warns about any unassigned labels. SetPlayerDisplayData fills in only
 * the references that are assigned.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;

public class TrackLoadingPlayerDisplay : MonoBehaviour
{
    public GameObject RacerImage;
	public UILabel PlayerAverageRank;
	public UILabel PlayerKDRate;
	public UILabel PlayerModusVictories;
    public UILabel PlayerName;
    public UILabel PlayerRacer;
	
	void Start(){
		if ( PlayerAverageRank == null){DebugLog.Warn("Average rank label is not set!");}
		if ( PlayerKDRate == null){DebugLog.Warn("Kill death rate label is not set!");}
		if ( PlayerModusVictories == null){DebugLog.Warn("Modus victories label is not set!");}
		if ( PlayerName == null){DebugLog.Warn("Player name label is not set!");}
		if ( PlayerRacer == null){DebugLog.Warn("Player racer label is not set!");}
	}

    public void SetVisibility(bool enable) {
        gameObject.SetActiveRecursively(enable);
    }

    public void SetPlayerDisplayData(Player data) {
        // Null data leaves whatever the panel showed before.
        if(data != null) {
			
            if(RacerImage != null)
            {
                // The image is activated before its texture is set, so it appears even if it was
                // hidden earlier.
                RacerImage.SetActiveRecursively(true);
                RacerImage.renderer.material.mainTexture = data.PlayerRacer.Photo;
            }
			
            if(PlayerName != null) {
                PlayerName.text = data.Name;
            }
			
			if(PlayerRacer != null && data.PlayerRacer.ShipInfo != null)
			{
				// The ship name comes from the data map for the body ID, localized through the key
				// it returns.
				Ships_DataMap ship = DataMapping.Instance.GetAssetDataMappingForID(data.PlayerRacer.ShipInfo.BodyID) as Ships_DataMap;
				PlayerRacer.text = Lv.Get(ship.GetLV()).ToString();
			}
        }
    }
}
