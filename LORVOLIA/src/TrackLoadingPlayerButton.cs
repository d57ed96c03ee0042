/*
 * A player slot button on the track loading screen. Initialise finds any child labels and the
 * ready-status object that were not assigned, matching by name, and derives the slot index from
 * the player label's name. A click sends TRACK_LOADING_CHANGE_PLAYER_DISPLAY with that slot index
 * as PlayerID. SetData, SetReadyTexture and SetRemovedTexture update the name, the racer and the
 * status texture.
 */
using System;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class TrackLoadingPlayerButton : MonoBehaviour
{
	public UILabel PlayerName;
	public UILabel RacerName;
	public GameObject ReadyStatusObject;
    public Color NPCColor = new Color(0.325f, 0.392f, 0.462f);
    public Texture2D ReadyTexture;
    public Texture2D RemovedTexture;
    
    /// <summary>
    /// -1 means unknown, and Initialise then tries to read the index from the player label's name.
    /// </summary>
    public int SlotIndex = -1;
    
    private readonly string playerLabelSearchKey = "VAR_Lobby_Player";
    private readonly string racerLabelSearchKey = "VAR_Lobby_Racer";
    private readonly string readyStatusSearchKey = "loadingstatus";

    public void Initialise() {
        if(ReadyTexture == null) DebugLog.Warn("No ready texture is set!");

        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);

        if(ReadyStatusObject == null)
        {
            Transform[] transformTree = gameObject.GetComponentsInChildren<Transform>(true);
            foreach(Transform t in transformTree)
            {
                // Lowercasing the name makes the match case-insensitive against the lowercase key,
                // and the first match in traversal order wins.
                if((t.name.ToLower ()).Contains(readyStatusSearchKey))
                {
                    ReadyStatusObject = t.gameObject;
                    break;
                }
            }
        }


        if(PlayerName == null) PlayerName = hookupLabelBySearchString(playerLabelSearchKey, labels);
        if(RacerName == null) RacerName = hookupLabelBySearchString(racerLabelSearchKey, labels);

        if(SlotIndex == -1 && PlayerName != null) {
            // A label named "VAR_Lobby_Player 3" splits into two tokens and sets SlotIndex to 3.
            // int.TryParse writes 0 on each failed token, so if no token parses, SlotIndex ends at
            // 0, not -1.
            string[] sn = PlayerName.name.Split(' ');
            foreach(string t in sn) {
                if(int.TryParse(t, out SlotIndex)) break;
            }
        }

		DisconnectEventHandlers();
        ConnectEventHandlers();
    }
    
    private void ConnectEventHandlers() {
		DisconnectEventHandlers();
		UIEventListener.Get(gameObject).onClick += HandleButtonClick;
	}
	
	private void DisconnectEventHandlers() {
		UIEventListener.Get(gameObject).onClick -= HandleButtonClick;
	}
	
	void HandleButtonClick (GameObject buttonGO)
	{
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht.Add("PlayerID", SlotIndex);
		Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_DISPLAY, new ActionEventArgs(ht));
	}
	
	/// <summary>
	/// Case-sensitive substring match that returns the first matching label, or null when none
	/// matches.
	/// </summary>
	private UILabel hookupLabelBySearchString(string searchKey, UILabel[] labels) {
		
		foreach(UILabel l in labels) {
			if(l.name.Contains(searchKey)) {
				return l;
			}
		}
		return null;
	}
	
	public void SetData(Player data)
    {
		gameObject.SetActiveRecursively(true);
        if(PlayerName != null) PlayerName.text = data.Name;
		
		if(RacerName != null && data.PlayerRacer.ShipInfo != null)
		{
			// Resolves the display name in stages: ship body ID to data map, data map to
			// localization key, key to text in the current language.
			string key = (DataMapping.Instance.GetAssetDataMappingForID(data.PlayerRacer.ShipInfo.BodyID) as Ships_DataMap).GetLV();
			string text = Lv.Get(key, Lv.CurrentLang).Format;
			RacerName.text = text;
		}
    }

    public void SetReadyTexture() {
        // Leaves the current texture unchanged when either the status object or the texture is
        // missing.
        if(ReadyStatusObject != null && ReadyTexture != null) {
            ReadyStatusObject.renderer.material.mainTexture = ReadyTexture;
        }
    }
    
    public void SetRemovedTexture() {
        if(ReadyStatusObject != null && RemovedTexture != null) {
            ReadyStatusObject.renderer.material.mainTexture = RemovedTexture;
        }
    }
    
    public void SetVisibility(bool enable) {
        gameObject.SetActiveRecursively(enable);
    }

	void OnDestroy()
	{
		DisconnectEventHandlers();
	}
}
