/*
 * Fills a challenge info box with the title and description, the three medal thresholds with the
 * medal already earned, the track name, icon and direction, and the mode's visible parameters.
 * SetChallenge is the entry point. It looks up the track and the mode meta for the challenge, then
 * each Set step reads from the same currentInfo dictionary keyed by parameter name. The track icon
 * is requested from AssetManager with this box as observer, and changeAsset applies it only if its
 * key matches the latest request. A null challenge hides the window; before initialisation the
 * call is ignored.
 */
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using System.Collections.Generic;

public class GUIInfoBoxChallenge : AbstractGUIWindow, IAssetObserver
{
    public UnityEngine.Texture NOT_UNLOCKED_TEXTURE;
    public UnityEngine.Texture BRONZE_TEXTURE;
    public UnityEngine.Texture SILVER_TEXTURE;
    public UnityEngine.Texture GOLD_TEXTURE;
    
	public UILabel TitleLabel;
	public UILabel DescriptionLabel;

	public UILabel bronzeLabel;
	public UILabel silverLabel;
	public UILabel goldLabel;

    public UITexture bronzeUiTexture;
    public UITexture silverUiTexture;
    public UITexture goldUiTexture;

	public UILabel[] ParameterNames;
	public UILabel[] ParameterValues;

	public UITexture TrackIcon;
	public UILabel LocationLabel;
	
	public UISprite DirectionIcon;
    /// <summary>
    /// Image id of the latest track-icon request; changeAsset drops textures for any other key, so
    /// an answer for an earlier track is not shown.
    /// </summary>
    private int requestedTrackIcon;
	
	protected override void InitaliseGUIObjects()
	{
        base.InitaliseGUIObjects();
		
		initialised = true;

		initialised &= (TitleLabel != null);
		initialised &= (DescriptionLabel != null);
		
		initialised &= (bronzeLabel != null);
		initialised &= (silverLabel != null);
		initialised &= (goldLabel != null);

		initialised &= (LocationLabel != null);
		initialised &= (TrackIcon != null);
		initialised &= (DirectionIcon != null);
	}

	protected override void DisConnectEventHandlers()
	{

	}

    protected override void ConnectEventHandlers()
	{	
		DisConnectEventHandlers();
	}

	public void SetChallenge(Campaign_DataMap campaign, CampaignTier_DataMap tier, IChallenges_DataMap challenge, IDictionary<string, object> currentInfo)
	{
		// Without every required label and icon, nothing is touched.
		if (!initialised)
		{
			return;
		}

		if (challenge == null)
		{
			SetWindowVisible(false);
			return;
		}

		SetWindowVisible(true);
		Tracks_DataMap iTrack = DataMapping.Instance.GetAssetDataMappingForID(challenge.GetTrackID()) as Tracks_DataMap;

		AGameModeMeta meta = MatchFactory.GetModeMetaInformation (challenge);
		IDictionary<string, GameModeParameter> metaParams = meta.ParameterInfo;
		
		SetDescription(challenge);
        SetMedals(campaign.GetTemplateID(), tier.GetTemplateID(), challenge.GetTemplateID(), metaParams, currentInfo);
		SetTrack(iTrack, currentInfo);
		SetParameters(metaParams, challenge, currentInfo);
    }
	
	private void SetParameters(IDictionary<string, GameModeParameter> metaParams, IChallenges_DataMap challenge, IDictionary<string, object> info) 
	{
		// These keys never get a parameter row; track and direction have their own fields in
		// SetTrack.
		List<string> ignoredParams = new List<string>(new string[]{ "TrackID", "Players", "Tier", "PadConfig", "Direction"});
		
		// All rows are blanked first so rows unused by this challenge do not keep text from a
		// previous one.
		foreach (UILabel label in ParameterNames)
		{
			label.text = string.Empty;	
		}

		foreach (UILabel label in ParameterValues)
		{
			label.text = string.Empty;	
		}
		
		// index counts only shown parameters, so rows are packed without gaps; once it passes the
		// number of labels, further parameters get no row.
		int index = 0;

		foreach (string key in metaParams.Keys)
		{
			GameModeParameter iParam = metaParams[key];
			
			System.Type type = iParam.ValueType;
		
			object defaultVal = info[key];
			// A null value, or one equal to the parameter's HideValue, hides the row, as do hidden
			// and ignored parameters.
			bool hideDefault = ((defaultVal == null) || defaultVal.Equals(iParam.HideValue));
	
			if (ignoredParams.Contains(key) || iParam.IsHidden || hideDefault)
			{
				continue;
			}
			
			object val = info.ContainsKey(key) ? info[key] : null;

			if (val == null)
			{
				UnityEngine.Debug.LogError("Match info does not contain parameter '" + key + "' or it is null!");
				continue;
			}

			if (index < ParameterNames.Length)
			{
				// The name key is built from the parameter key, e.g. a key Laps looks up
				// LV_Infobox_Laps.
				ParameterNames[index].text = Lv.Get("LV_Infobox_" + key, Lv.CurrentLang).ToString();
			}
			
			if (index < ParameterValues.Length)
			{
                string valueString;
                string LV = iParam.GetFormatLV(val, out valueString);
                ParameterValues[index].text = GetValueString(LV, valueString);
			}
			
			index ++;
		}
	}

	private void SetTrack (Tracks_DataMap track, IDictionary<string, object> info)
	{	
		LocationLabel.text = Lv.Get (track.GetLV()).ToString();
		
		requestedTrackIcon = track.GetGuiImageID();
		// The icon stays hidden until changeAsset receives the matching texture.
		TrackIcon.enabled = false;
		AssetManager.Instance.GetTexture(requestedTrackIcon, this);
 
		// A Direction of 1 shows the forward icon; any other value shows the backward one.
		DirectionIcon.spriteName = ((int)info["Direction"]==1) ? "Icon_Forward" : "Icon_Backward";
	}
	
	private void SetMedals(int campaignId, int tierId, int challengeId, IDictionary<string, GameModeParameter> metaParams, IDictionary<string, object> info) 
	{
		string valueString;
        string LV = metaParams["Bronze"].GetFormatLV(info["Bronze"], out valueString);
        bronzeLabel.text = GetValueString(LV, valueString);

        LV = metaParams["Silver"].GetFormatLV(info["Silver"], out valueString);
        silverLabel.text = GetValueString(LV, valueString);

        LV = metaParams["Gold"].GetFormatLV(info["Gold"], out valueString);
        goldLabel.text = GetValueString(LV, valueString);
        
        // All medal icons are reset to the locked texture before the earned medal is applied.
        bronzeUiTexture.mainTexture = NOT_UNLOCKED_TEXTURE;
        silverUiTexture.mainTexture = NOT_UNLOCKED_TEXTURE;
        goldUiTexture.mainTexture = NOT_UNLOCKED_TEXTURE;
        
        System.Collections.Hashtable params__ = new System.Collections.Hashtable();
        params__["Campaign"] = campaignId;
        params__["Tier"] = tierId;
        params__["Challenge"] = challengeId;

        // The earned medal is read from the Medal entry of this same hashtable after the event
        // returns, so a handler has to fill it in during the call.
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.REQUEST_MEDAL, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(params__));

        RewardMedals medal = (RewardMedals)params__["Medal"];

        // Falls through downward: gold also lights silver and bronze, silver also lights bronze,
        // and any other value leaves all three locked.
        switch (medal)
        {
            case RewardMedals.GOLD: 
                goldUiTexture.mainTexture = GOLD_TEXTURE;
                goto case RewardMedals.SILVER;
            case RewardMedals.SILVER:
                silverUiTexture.mainTexture = SILVER_TEXTURE;
                goto case RewardMedals.BRONZE;
            case RewardMedals.BRONZE:
                bronzeUiTexture.mainTexture = BRONZE_TEXTURE;
                break;
        }
	}

	private void SetDescription(IChallenges_DataMap challenge) 
	{
		TitleLabel.text = Lv.Get(challenge.GetLV()).ToString();
		DescriptionLabel.text = Lv.Get(challenge.GetLV_Description()).ToString();
	}
	
	private string GetValueString(string lvName, string valString) 
	{
		Lv text = Lv.Get(lvName, Lv.CurrentLang);
		
		// Only the first placeholder is filled, and only when the text has one; other texts are
		// shown unchanged.
		if (text.VarCount > 0) 
		{
			text.SetValue(0, valString);
		}
		
		return text.ToString();
	}
	
	public void changeAsset(int key, UnityEngine.Object go) 
	{
		UnityEngine.Texture tex = go as UnityEngine.Texture;
		
		// Ignored when the texture is missing, the box is inactive, or the key is not the latest
		// request.
		if (tex != null && gameObject.active && key == requestedTrackIcon)
		{
			UnityEngine.Texture trackTexture = TrackIcon.mainTexture;
			
			if (trackTexture != null)
			{
				// The previous icon texture is destroyed before the new one takes its place.
				UnityEngine.Object.Destroy(trackTexture);
			}
			
			TrackIcon.mainTexture = tex;
			TrackIcon.enabled = true;
		}
	}
}
