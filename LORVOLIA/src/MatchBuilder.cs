using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;

using QRCModuleInterface;
using QRCModuleInterface.Racer;

/// <summary>
/// Helper class to handle the different forms of building matches.
/// </summary>
internal class MatchBuilder
{
    /// <summary>
    /// Receives a table holding "GMMetaInf" (the mode meta) and "GMMatchInfo" (the match info,
    /// which by then also carries "Players").
    /// </summary>
    public delegate void ReadyToLaunch(Hashtable data);


    private RacerHolder racerHolder;
    private RacerHolder bossHolder;

    private Dictionary<RacerHolder, APlayer> aiRacerHolders;
    private APlayer userPlayer;
    private APlayer bossPlayer;
    private APlayer[] aiPlayers;

    private IDictionary<string, object> matchInfo;
    private AGameModeMeta metaInf;

    private bool checkValid;

    private bool waitingForRace;

    /// <summary>
    /// Both holders are subscribed at once, so a racer created before StartRace still counts; the
    /// launch itself waits until StartRace sets waitingForRace.
    /// </summary>
    public MatchBuilder(AGameModeMeta meta, IDictionary<string, object> info, RacerHolder playerRacerHolder, RacerHolder bossRacerHolder)
    {
        this.metaInf = meta;
        this.matchInfo = info;
        this.racerHolder = playerRacerHolder;
        this.bossHolder = bossRacerHolder;

        waitingForRace = false;

        // make sure all holders wait until the racer is present until they emit the Launch event

        EventSystem.GameEvents.SubscribeFrom(racerHolder, GameEventDispatcher.EventType.RACER_CHANGED, new ActionEventHandler(OnRacerCreated));
        EventSystem.GameEvents.SubscribeFrom(bossHolder, GameEventDispatcher.EventType.RACER_CHANGED, new ActionEventHandler(OnRacerCreated));
    }

    /// <summary>
    /// Holds at most one callback, since StartRace assigns rather than adds.
    /// </summary>
    private event ReadyToLaunch Launch;

    public bool WaitingForRaceStart { get { return waitingForRace; } }
    public RacerHolder BossHolder { get { return bossHolder; } }

    /// <summary>
    /// Checks all properties that are needed to create the race.
    /// </summary>
    public bool IsReadyForRace
    {
        get
        {
            // False until StartRace has run, so racers finishing early never launch the race by
            // themselves.
            bool ready = waitingForRace;
            ready &= racerHolder.CurrentRacer != null;
            // A boss holder with no config needs no racer; one with a config must have its racer
            // before the race can start.
            ready &= bossHolder.CurrentConfig == null || bossHolder.CurrentRacer != null;

            // AI players are required: if AddAi never built the array, the race never becomes
            // ready.
            ready &= aiPlayers != null;
            if (ready)
                foreach (APlayer aiPlayer in aiPlayers)
                    ready &= aiPlayer != null && aiPlayer.PlayerRacer != null;

            return ready;
        }
    }

    /// <summary>
    /// Retrieves the profile of the player sthrough events and adds him to the match.
    /// </summary>
    public void AddUserPlayerFromProfile()
    {
        Hashtable args = new Hashtable();
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.FETCH_PLAYER_NAME, new ActionEventArgs(args));

        // Throws if the profile handler leaves no string under "PlayerName"; a missing entry gives
        // a null name.
        AddUserPlayer( (string)args["PlayerName"] );
    }

    /// <summary>
    /// Creates a user player to be added to the match.
    /// </summary>
    /// <param name="name">The user player's name.</param>
    public void AddUserPlayer(string name)
    {
        userPlayer = PlayerFactory.CreateLocalPlayer( name );
    }

    /// <summary>
    /// Creates an AI player which will act as a boss-racer.
    /// </summary>
    /// <param name="bossLevel">The AI behaviour type ID.</param>
    /// <param name="name">The boss' name.</param>
    public void AddBoss(int bossLevel, string name)
    {
        AITypes_DataMap aiType = DataMapping.Instance.GetAssetDataMappingForID(bossLevel) as AITypes_DataMap;
        if (aiType != null)
        {
            // The boss is only created when the level maps to an AI type; otherwise bossPlayer
            // stays null and GotoRace skips it.
            bossPlayer = PlayerFactory.CreateAiPlayer( Lv.Get(name).ToString(), bossLevel );
        }
        else
        {
            UnityEngine.Debug.LogError("BossAILevel unavailable. Not creating Boss AI!");
        }
    }

    /// <summary>
    /// Creates AI players to be added to the match.
    /// </summary>
    public void AddAi()
    {
        int aiLevel = (int)matchInfo[ "AILevel" ];
        int numAi = (int)matchInfo[ "NumAI" ];

        AddAi(aiLevel, numAi);
    }

    /// <summary>
    /// Creates a specific number of AI players.
    /// </summary>
    public void AddAi(int aiLevel, int numAi)
    {
        // AI ships are drawn from bodies valid for the tier of the player's ship, so the player's
        // config must already be set.
        List<int> validRacers = DetailInfoHelper.GetValidBodyIdsWithTier(racerHolder.CurrentConfig.BodyID);
        AITypes_DataMap aiType = DataMapping.Instance.GetAssetDataMappingForID(aiLevel) as AITypes_DataMap;

        IShipConfigInfo targetAIconfig = GetTargetAIConfig();
        // The first numTargetedAi opponents share the targeted config; the rest get random ships.
        // With numTargetedAi of 2 and numAi of 5, slots 0 and 1 are targeted and slots 2 to 4 are
        // random.
        int numTargetedAi = matchInfo.ContainsKey("NumTargetAI") ? (int)matchInfo[ "NumTargetAI" ] : 0;

        // On failure aiPlayers stays null, which keeps IsReadyForRace false.
        if (aiType != null && validRacers.Count > 0)
        {
            aiPlayers = new APlayer[numAi];
            aiRacerHolders = new Dictionary<RacerHolder, APlayer>();

            for (int i = 0; i < numAi; i++)
            {
                // The slot is filled before naming the next one, so GetRandomName sees every
                // earlier name and avoids it.
                aiPlayers[i] = PlayerFactory.CreateAiPlayer( GetRandomName(), aiLevel );

                IShipConfigInfo info;
                if (targetAIconfig != null && i < numTargetedAi)
                {
                    info = targetAIconfig;
                }
                else
                {
                    int rndValidRacer = UnityEngine.Random.Range(0, validRacers.Count);

                    Ships_DataMap racerType = DataMapping.Instance.GetAssetDataMappingForID(validRacers[rndValidRacer]) as Ships_DataMap;

                    info = ShipConfigInfo.GetInfoWithRandomParts(racerType, racerType.GetDefaultSkin(),
                        new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1.0f),
                        new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1.0f), -1);
                }

                RacerHolder holder = new RacerHolder(RacerUsage.CLIENT_NETWORKPLAYER);
                aiRacerHolders.Add(holder, aiPlayers[i]);

                // Subscribe before SetRacer so that a racer created synchronously still raises the
                // handler.
                EventSystem.GameEvents.SubscribeFrom(holder, GameEventDispatcher.EventType.RACER_CHANGED, new ActionEventHandler(OnAiRacerCreated));
                holder.SetRacer(info);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("AILevel or valid racer list unavailable. Not creating random AIs!");
        }
    }

    private IShipConfigInfo GetTargetAIConfig()
    {
        if (matchInfo.ContainsKey("TargetAIConfig"))
        {
            int[] configArr = (int[]) matchInfo[ "TargetAIConfig" ];
            return ShipConfigInfo.GetInfoFromIdArray(configArr);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns a random name that is not yet taken. 
    /// </summary>
    private string GetRandomName()
    {
        // Draws until the name is unused among created AIs. If there are fewer distinct names than
        // AIs, this never ends.
        string name;
        List<INPC_Names_DataMap> names = DataMapping.Instance.GetAllDataMapsForType<INPC_Names_DataMap>();

        do
        {
            name = Lv.Get(names.GetRandomEntry().GetLV()).ToString();

        } while (aiPlayers.Where(ai => ai!=null && ai.Name.Equals(name)).Count() != 0);

        return name;
    }

    /// <summary>
    /// Sets the builder into the state 'waiting for race start'.
    /// </summary>
    public void StartRace(ReadyToLaunch callback, bool checkValidity)
    {
        // Calls OnRacerReady right away, because every racer may already exist by now.
        Launch = callback;
        checkValid = checkValidity;
        waitingForRace = true;

        OnRacerReady();
    }

    private void OnRacerCreated(System.Object sender, ActionEventArgs args)
    {
        OnRacerReady();
    }

    /// <summary>
    /// Called if one part of the match build procedure is finished.
    /// </summary>
    private void OnRacerReady()
    {
        if (IsReadyForRace)
            GotoRace();
    }

    /// <summary>
    /// Starts the race.
    /// </summary>
    private void GotoRace()
    {
        // Unsubscribing here keeps later RACER_CHANGED events from running GotoRace a second time.
        EventSystem.GameEvents.UnsubscribeFrom(racerHolder, GameEventDispatcher.EventType.RACER_CHANGED, new ActionEventHandler(OnRacerCreated));
        EventSystem.GameEvents.UnsubscribeFrom(bossHolder, GameEventDispatcher.EventType.RACER_CHANGED, new ActionEventHandler(OnRacerCreated));

        // Emptying the map makes later OnAiRacerCreated calls do nothing.
        aiRacerHolders.Clear();

        List<IPlayer> players = new List<IPlayer>();

        matchInfo[ "Players" ] = players;

        // The fallback name applies only when no user player was added before the launch.
        if (userPlayer == null)
        {
            AddUserPlayer("Anonymous Player");
        }
        // ReleaseRacer hands the racer over to the player.
        userPlayer.PlayerRacer = racerHolder.ReleaseRacer();
        players.Add(userPlayer);

        if (bossPlayer != null)
        {
            bossPlayer.PlayerRacer = bossHolder.ReleaseRacer();
            bossPlayer.Racer.UnityObject.name = "Racer of BOSS " + bossPlayer.Name;
            players.Add(bossPlayer);
        }

        // Order in the list is user, then boss if present, then the AIs in creation order.
        players.AddRange(aiPlayers);

        Hashtable hM = new Hashtable();
        hM.Add("GMMetaInf", metaInf);
        hM.Add("GMMatchInfo", matchInfo);

        // With checkValid false the launch always happens; with it true, invalid parameters log an
        // error and the callback is not called.
        if (!checkValid || metaInf.AreParametersValid(matchInfo))
        {
            if (Launch != null)
            {
                Launch(hM);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Game Mode Parameters are not valid! (Return by the Game Mode's meta class)");
        }
    }

    /// <summary>
    /// Called if an AI racer is created.
    /// </summary>
    private void OnAiRacerCreated(System.Object sender, ActionEventArgs args)
    {
        RacerHolder holder = (RacerHolder)sender;

        // Safe guard the following code as the event might be called multiple times. We only want to trigger
        // actions the first time.
        if (aiRacerHolders.ContainsKey(holder) && aiRacerHolders[holder].PlayerRacer == null)
        {
            EventSystem.GameEvents.UnsubscribeFrom(holder, GameEventDispatcher.EventType.RACER_CHANGED, new ActionEventHandler(OnAiRacerCreated));

            aiRacerHolders[holder].PlayerRacer = holder.ReleaseRacer();
            aiRacerHolders[holder].Racer.UnityObject.name = "Racer of " + aiRacerHolders[holder].Name;

            OnRacerReady();
        }
    }
}
