using System.Collections;
using System.Collections.Generic;
using System.Linq; // for Cast
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang; // For Lv
using QRCModuleInterface; // for gameModemeta


/// <summary>
/// Shows the challenges of one campaign tier as locked or unlocked cells with medal styling,
/// previews the boss on hover and starts the race on selection.
/// </summary>
public class GUICareerChallengeState : GUIGridState
{
    private const int LOCKED_CHALLENGE_IMG = 224009;

    private const int LOCKED_CELL_CONFIG_ID = 1001003;
    private const int UNLOCKED_CELL_CONFIG_ID = 1001004;
    private const int BRONZE_CELL_CONFIG_ID = 1001005;
    private const int SILVER_CELL_CONFIG_ID = 1001006;
    private const int GOLD_CELL_CONFIG_ID = 1001007;

    private RacerHolder racerHolder;
    private RacerHolder bossHolder;

    private AGameModeMeta metaInf;
    private IDictionary<string, object> matchInfo;

    private List<int> lockedChallenges;
    private Dictionary<int, RewardMedals> unlockedChallenges;

    private bool waitingForRace;
    private int campaignMedals;
    
    public GUICareerChallengeState(RacerHolder holder) : base("GUICareerChallengeState")
    {
        racerHolder = holder;
		// The boss gets its own holder so showing a preview never touches the player's racer.
		bossHolder = new RacerHolder(RacerUsage.CLIENT_NETWORKPLAYER);
    }
    
    public override string BreadCrumbLV
    { get { return "LV_CHALLENGE"; } }

    protected override void OnActivate()
    {
        base.OnActivate();
        waitingForRace = false;

        // Both subscriptions are made per activation and removed in OnDeactivate, so they stay
        // balanced across repeated visits.
        EventSystem.GameEvents.SubscribeFrom(racerHolder, GameEventDispatcher.EventType.RACER_CHANGED, OnRacerCreated);
        EventSystem.GameEvents.SubscribeFrom(bossHolder, GameEventDispatcher.EventType.RACER_CHANGED, OnBossRacerCreated);
    }

    protected override void OnDeactivate()
    {
        EventSystem.GameEvents.UnsubscribeFrom(racerHolder, GameEventDispatcher.EventType.RACER_CHANGED, OnRacerCreated);
        EventSystem.GameEvents.UnsubscribeFrom(bossHolder, GameEventDispatcher.EventType.RACER_CHANGED, OnBossRacerCreated);

        // Clears the previewed boss so it doesn't remain once this page is left.
        bossHolder.SetRacer(null);

        base.OnDeactivate();
    }

    /// <summary>
    /// Rebuilds the locked and unlocked sets on every setup, so changes in the profile since the
    /// last visit are picked up.
    /// </summary>
    protected override void Setup(System.Collections.Hashtable details)
    {
        lockedChallenges = new List<int>();
        unlockedChallenges = new Dictionary<int,RewardMedals>();

		Campaign_DataMap campaign = cachedDetails["Campaign"] as Campaign_DataMap;
		CampaignTier_DataMap tier = cachedDetails["CampaignTier"] as CampaignTier_DataMap;

        // Get unlocked challenges, get current medal count
        Hashtable listInfo = new Hashtable();
        listInfo["Campaign"] = campaign.GetTemplateID();
        listInfo["CampaignTier"] = tier.GetTemplateID();
        // The profile handler fills listInfo with "UnlockedChallenges" and "MedalCount"; both are
        // read right after the event returns.
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.CHALLENGE_LIST, new ActionEventArgs(listInfo));

        // Keys are grid positions and values are challenge template IDs; the locked and unlocked
        // sets store template IDs.
        Dictionary<int, int> challenges = tier.GetChallenges();
        Dictionary<int, IChallenges_DataMap> allChallenges = new Dictionary<int, IChallenges_DataMap>();
        List<int> unlockedChallengeIDs = listInfo["UnlockedChallenges"] as List<int>;
        campaignMedals = (int)listInfo["MedalCount"];
        
        // Build separated challenge lists
        foreach (KeyValuePair<int, int> pair in challenges)
        {
            IChallenges_DataMap challenge = DataMapping.Instance.GetAssetDataMappingForID(pair.Value) as IChallenges_DataMap;
            allChallenges.Add(pair.Key, challenge);

            if (unlockedChallengeIDs.Contains(pair.Value))
            {
                // Get unlocked medal
                Hashtable medalInfo = new Hashtable();
                medalInfo["Campaign"] = campaign.GetTemplateID();
                medalInfo["Tier"] = tier.GetTemplateID();
                medalInfo["Challenge"] = pair.Value;
                // The handler writes the medal for this challenge into medalInfo["Medal"] as an
                // int.
                EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.REQUEST_MEDAL, new ActionEventArgs(medalInfo));

                RewardMedals medal = (RewardMedals)(int)medalInfo["Medal"];

                unlockedChallenges.Add(pair.Value, medal);
            }
            else
            {
                lockedChallenges.Add(pair.Value);
            }
        }

        // Default challenge index is 0
        int index = 0;

        // If a saved state to restore, set index to that challenge
        if(cachedDetails != null && cachedDetails["Challenge"] != null)
        {
            // The grid holds every challenge at its slot number, so the focus is the cached
            // challenge's slot.
            int cachedId = ((IChallenges_DataMap)cachedDetails["Challenge"]).GetTemplateID();
            index = challenges.ContainsValue(cachedId) ? challenges.First(pair => pair.Value == cachedId).Key : -1;
            if (index < 0)
                index = 0;
        }

        this.BuildGrid<IChallenges_DataMap>(tier.GetGridConfig(), tier.GetCellPrefab(), allChallenges, index);
        
        if(GridGUI != null) 
        {
            //enable us button - enabled for challenge selection (won't be when creating racer)
            GridGUI.CustomButton.gameObject.SetActiveRecursively(true);

            if (racerHolder.CurrentRacer != null)
            {
                GridGUI.ShowLittleRacer(racerHolder.CurrentRacer.Base);
            }
            else
            {
                GridGUI.HideLittleRacer();
            }
        }


    }

    private void OnRacerCreated(object sender, ActionEventArgs args)
    {
        ARacerBase baseRacer = args.Data["RacerObject"] as ARacerBase;
        GridGUI.ShowLittleRacer(baseRacer);
    }
	
	private void OnBossRacerCreated(object sender, ActionEventArgs args)
    {
        if (GridGUI != null)
		{
            if (bossHolder.CurrentRacer != null)
            {
                GridGUI.DisplayRacer(bossHolder.CurrentRacer.RacerBase.UnityObject, bossHolder.CurrentRacer.RacerBase.ShipInfo.Tier);
            }
            else
            {
                GridGUI.SetRacerPicToId(-1);
            }
		}

    }

    /// <summary>
    /// Builds the start parameters: fixed entries first, then each game mode parameter taken from
    /// the challenge data or its default, without overwriting what is already set.
    /// </summary>
    protected IDictionary<string, object> BuildMatchInfo(IChallenges_DataMap challenge)
    {
        // Get metadata of the selected game mode
        metaInf = MatchFactory.GetModeMetaInformation(challenge);

        // Build the dictionary of data for starting the game (parameters :D)
        Dictionary<string, object> info = new Dictionary<string, object>();

        // Fixed (regardless of individual datamap setup)
        info["PadConfig"] = 0; // First in the cycle
        info["Tier"] = cachedDetails["Tier"];
        info["Bronze"] = challenge.GetBronze();
        info["Silver"] = challenge.GetSilver();
        info["Gold"] = challenge.GetGold();

        // Oh my god! we have to hard code this!!
        if (challenge.Data.ContainsKey("TargetAIConfig"))
        {
            info["TargetAIConfig"] = (int[])challenge.Data["TargetAIConfig"];
        }

        // Add players
        info["Players"] = new List<IPlayer>();    // Get the list object ready to go

        // Safely add the game mode parameters datamap values and defaults if the are missing or the player has no choice
        foreach (KeyValuePair<string, GameModeParameter> param in metaInf.ParameterInfo)
        {
            // Don't want to overwrite ones we have set!
            if (info.ContainsKey(param.Key) == false)
            {
                // If not a fixed parameter, check if the data parameter exists to override the default parameter
                if(param.Value.IsFixed == false && challenge.Data.ContainsKey(param.Key) == true)
                {
                    // Challenge data overrides only non-fixed parameters and is converted to the
                    // type the game mode expects.
                    info[param.Key] = challenge.Data[param.Key].ConvertTo(param.Value.ValueType);
                }
                else
                {
                    info[param.Key] = param.Value.DefaultValue;
                    // Taking the default is fine for optional parameters; a missing required one
                    // is logged but still gets its default.
                    if(param.Value.IsOptional == false)
                        UnityEngine.Debug.LogError("Had to take default value for '" + param.Key + "'. It was not found in the datamap although it's not a fixed value! Check datamaps!");
                }
            }
        }

        // Return the completed dictionary
        return info;
    }
    
    protected override void OnItemHover(object item)
    {
        if (GridGUI == null)
            return;

        IChallenges_DataMap challenge = item as IChallenges_DataMap;
        if (challenge != null)
        {
            // Save off hovered challenge in case of state saving
            cachedDetails["Challenge"] = challenge;

            if (lockedChallenges.Contains(challenge.GetTemplateID()))
            {
                // Hide challenge GUI
                GridGUI.ChallengeInfo.SetWindowVisible(false);
                //Hide boss
                bossHolder.SetRacer(null);
                GridGUI.SetBossPicToId(-1);
                
                // Reset background
                GridGUI.SetBackgroundToId(-1);

                // Set standard info
                int medalsNeeded = challenge.GetMedalsRequired() - campaignMedals;
                Dictionary<string, string> varReplace = new Dictionary<string, string>();
                varReplace.Add("VAR_MEDALS", (medalsNeeded).ToString());
                GridGUI.StandardInfo.SetData(challenge.GetLV(), "LV_CHALLENGE_LOCKED", varReplace);
            }
            else
            {
                // Hide standard info
                GridGUI.StandardInfo.SetWindowVisible(false);

                Campaign_DataMap campaign = (Campaign_DataMap)cachedDetails["Campaign"];
                CampaignTier_DataMap tier = (CampaignTier_DataMap)cachedDetails["CampaignTier"];

                IDictionary<string, object> info = BuildMatchInfo(challenge); 

                // Set challenge info (will display track, rules, game mode..in one update instead of touch)
                GridGUI.ChallengeInfo.SetChallenge(campaign, tier, challenge, info);

                // Get and set the track background
                int trackid = challenge.GetTrackID();
                // A track ID that doesn't resolve leaves the previous background in place.
                Tracks_DataMap track = DataMapping.Instance.GetAssetDataMappingForID(trackid) as Tracks_DataMap; // cannot directly refernce as Tracks is not a valid datamap itself

                if (track != null)
                {
                    GridGUI.SetBackgroundToId(track.GetGuiBGImageID());
                }
                
                // Get boss image
                if (challenge.Data.ContainsKey("BossImageID"))
                {
                    int bossImageId = (int)challenge.Data["BossImageID"];
                    GridGUI.SetBossPicToId(bossImageId);
                }   
                else
                {
                    GridGUI.SetBossPicToId(-1);
                }
                
                // Show boss racer if page supports
                if (challenge.Data.ContainsKey("BossConfig"))
                {
                    int[] bossConfig = (int[])challenge.Data["BossConfig"];
                    ShipConfigInfo sci = ShipConfigInfo.GetInfoFromIdArray(bossConfig);
                    // Setting the racer here leads to OnBossRacerCreated, which shows the boss
                    // model.
                    bossHolder.SetRacer(sci);
                }
                else
                {
                    bossHolder.SetRacer(null);
                }
            }
        }
        else
        {
            // Current Items are no challenges
            GridGUI.ChallengeInfo.SetWindowVisible(false);
        }
    }
 
    protected override void OnItemSelected(object item)
    {
        // Recreate all items, starts a new match and goes to race page


        IChallenges_DataMap challenge = item as IChallenges_DataMap;


        // The flag blocks a second selection while a match is being built; locked challenges never
        // start a race.
        if(waitingForRace == false && lockedChallenges.Contains(challenge.GetTemplateID()) == false)
        {    

            waitingForRace = true;
            GridGUI.CustomButton.isEnabled = false;
            GridGUI.BackButton.isEnabled = false;
            GridGUI.PlaneCaster.gameObject.SetActiveRecursively(false);

            GridGUI.GuiLoadingSpinner.SetActiveRecursively(true);

            // Grid input is unhooked so no more hover or click events arrive while the race loads.
            EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ACTION, HandleCellAction);
            EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_HOVER_OVER, HandleCellHover);


            cachedDetails["Challenge"] = challenge;
            
            // Rebuilt here instead of reused from hover, so metaInf matches the challenge actually
            // selected.
            matchInfo = BuildMatchInfo(challenge);

            MatchBuilder builder = new MatchBuilder(metaInf, matchInfo, racerHolder, bossHolder);

            // The user player must be added before the boss and the AI.
            builder.AddUserPlayerFromProfile(); // Racer holder should be up to date. This builds the match list

            // Determine if AI is needed for the game as apposed to every game!
            if (challenge.Data.ContainsKey("BossAILevel") == true)
            {
                int level = (int)challenge.Data["BossAILevel"];
                string name = Lv.Get(challenge.GetLV()).ToString(); // Boss name... hardcode AI

                builder.AddBoss(level, name);
            }
            // End optional AI level==========
            builder.AddAi();

            
            // Handler for everything else - which is going to match and launch the game mode we chose..
            builder.StartRace(GotoRace, true);

        }
        
    }

    /// <summary>
    /// Callback for StartRace; it attaches the career context so the race can come back to this
    /// page.
    /// </summary>
    private void GotoRace(Hashtable data)
    {
        data.Add("CareerData", cachedDetails);
        RequestLeave("startRace", data);

        waitingForRace = false;
    }

    protected override void OnCustomClicked(UnityEngine.GameObject go)
    {
        RequestLeave("customiseracer", cachedDetails);
    }
    
    protected override int GetItemImage(object item)
    {
        IChallenges_DataMap challenge = item as IChallenges_DataMap;
        if (challenge != null)
        {
            if (lockedChallenges.Contains(challenge.GetTemplateID()))
            {
                return LOCKED_CHALLENGE_IMG;
            }
            else 
            {
                AGameModeMeta metaInf = MatchFactory.GetModeMetaInformation(challenge);
                return metaInf.IconAssetId;
            }

        }
        else
        {
            return -1;
        }
    }

    protected override bool GetItemClickDisabled(object item)
    {
        IChallenges_DataMap challenge = item as IChallenges_DataMap;
        if(challenge != null && lockedChallenges.Contains(challenge.GetTemplateID()))
            return true;

        return false;
    }

    /// <summary>
    /// Locked cells use the locked style; unlocked ones are styled by medal, with no medal or any
    /// other value falling back to the plain unlocked style.
    /// </summary>
    protected override CellConfig_DataMap GetCellConfigDatamap(object item)
    {
        IDataMap challenge = (IDataMap)item;
        if (lockedChallenges.Contains(challenge.GetTemplateID()))
        {
            return DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(LOCKED_CELL_CONFIG_ID);
        }
        else
        {
            // Every ID that isn't locked was added to unlockedChallenges in Setup, so this lookup
            // finds it.
            switch (unlockedChallenges[challenge.GetTemplateID()])
            {
                case RewardMedals.GOLD:
                    return DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(GOLD_CELL_CONFIG_ID);

                case RewardMedals.SILVER:
                    return DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(SILVER_CELL_CONFIG_ID);

                case RewardMedals.BRONZE:
                    return DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(BRONZE_CELL_CONFIG_ID);

                default:
                    return DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(UNLOCKED_CELL_CONFIG_ID);

            }
        }
    }
}
