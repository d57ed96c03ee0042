/*
 * Keeps a racing player's saved progress: challenge medals and best results, unlocked part and
 * other item IDs, chosen ship configurations per campaign tier and per arcade manufacturer,
 * statistics, achievements, and the career and arcade mode state with its breadcrumb transitions.
 * Other systems reach it only through events: ConnectEventHandlers subscribes handlers that read
 * from or write into each event's args.Data, and DisConnectEventHandlers removes the same
 * delegates. Completing a challenge works out new unlocks from the medal stored before the update.
 * The unlocks wait in pendingUnlocks until a TRIGGER_PENDING_UNLOCKS event broadcasts them.
 * Persistence goes through LoadVersion and StoreVersion, which read and write two versioned blocks
 * of NBT nodes. Mode state values are binary-serialised, and on load they are rebuilt through a
 * binder that accepts only a small set of types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

using LORVOLIA.GameIndependent.Shared.Serialisation;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;

using QRCModuleInterface;

/// <summary>
/// Only the fields that StoreVersion writes survive a save; pendingUnlocks is held in memory only.
/// </summary>
public class QRChampsProfile : AbstractProfile
{
    #region Member Variables

    /// <summary>
    /// IDs unlocked since the last TRIGGER_PENDING_UNLOCKS broadcast. UnlockPart, UnlockOther and
    /// UpdateAchievements fill it, and OnTriggerUnlocks empties it.
    /// </summary>
    private List<int> pendingUnlocks = new List<int>();
    /// <summary>
    /// Keyed by Achievement.Id. Loading uses Add, so an Id repeated in a file throws.
    /// </summary>
    private Dictionary<int, Achievement> achievements = new Dictionary<int, Achievement>();
    /// <summary>
    /// Keyed "campaign, tier", for example "3, 12", as built in HandleCampaignRacerUpdate and
    /// HandleCampaignTierShipList.
    /// </summary>
    private Dictionary<string, ShipConfigInfo> campaignShipConfigs = new Dictionary<string, ShipConfigInfo>();
    /// <summary>
    /// Keyed "manufacturer, shipTemplateId". Both arcade handlers must build it in this exact
    /// format or lookups miss.
    /// </summary>
    private Dictionary<string, ShipConfigInfo> arcadeShipConfigs = new Dictionary<string, ShipConfigInfo>();
    /// <summary>
    /// Keyed by GetChallengeKey as "campaign:tier:challenge". The value is the best medal so far: 0
    /// for none, 1 to 3 as counted bronze, silver and gold in GetMedalTypeTotals.
    /// </summary>
    private Dictionary<string, int> challengeMedals = new Dictionary<string, int>();
    /// <summary>
    /// Best raw result per challenge key. Whether a new result is better is decided by
    /// MatchResultAnalysis, not here.
    /// </summary>
    private Dictionary<string, float> challengeBests = new Dictionary<string, float>();
    /// <summary>
    /// Outer key is a statistics category taken from SET_PLAYER_STATS. Each inner dictionary is
    /// stored as received.
    /// </summary>
    private Dictionary<string, Dictionary<string, object>> statistics = new Dictionary<string, Dictionary<string, object>>();
    private List<int> partUnlocks = new List<int>();
    /// <summary>
    /// Holds non-part unlocks, including the fixed defaults from AddDefaultUnlocks and challenge
    /// rewards from CheckOtherUnlocks.
    /// </summary>
    private List<int> otherUnlocks = new List<int>();
    /// <summary>
    /// "careermode" applies only to a profile that was never loaded; a version 2 load with no
    /// stored value leaves it empty.
    /// </summary>
    private string lastPlayMode = "careermode";
    private List<string> careerBreadCrumbTransitions = new List<string>();
    /// <summary>
    /// Replaced wholesale by CAREER_STATE_UPDATE and written out through SerialiseModeStates.
    /// </summary>
    private Hashtable careerModeSaveDetails = new Hashtable();
    private List<string> arcadeBreadCrumbTransitions = new List<string>();
    /// <summary>
    /// Same role as careerModeSaveDetails for arcade mode; the two tables never share entries.
    /// </summary>
    private Hashtable arcadeModeSaveDetails = new Hashtable();

    #endregion

    #region Constructor

    public QRChampsProfile( ProfileData data )
        : base( data )
    //constructor - call parent constructor to load profile data or intialise defaults.
    // then save into private members here.
    {
        // Runs after the base constructor. AddDefaultUnlocks skips IDs already present, so calling
        // it again here adds no duplicates.
        AddDefaultUnlocks();
    }
    #endregion

    #region Public Functions

    /// <summary>
    /// Returns a deep clone of the current achievements dictionary.
    /// </summary>
    public Dictionary<int, Achievement> GetAchievements()
    {
        // HandleAchievementsRequest sends this copy, so event receivers cannot change the
        // profile's own dictionary.
        return Serialiser.DeepClone<Dictionary<int, Achievement>>( this.achievements );
    }

    #endregion

    #region Load and Store Functions

    //these functions will need to be specific to your saving needs
    //load functions will create all dynamic objects in memory that are not part of the game class
    //store will save all dynamic objects to the nbt node

    protected override void LoadVersion( int version, NBTNode source )
    {
        //call load data for each version upgrade - and convert the source node into the current
        //index values. Best to just deal with all versions and update data even when old.
        //this does not need to save the data, the next save action will trigger a store
        //call which will update the latest version.

        switch ( version )
        {
            // The version 0 block holds progress data and version 2 holds identity, timestamps and
            // mode state; any other version number reads nothing here.
            case 0:
                if ( true )
                {
                    // The empty-list default means a file without this key loads with no
                    // achievements instead of failing.
                    List<NBTNode> achievementData = source.GetChildValue<List<NBTNode>>( "achievements", new List<NBTNode>() );

                    foreach ( NBTNode achievement in achievementData )
                    {
                        Achievement a = new Achievement( achievement );
                        achievements.Add( a.Id, a );
                    }

                    // These assignments replace the field dictionaries and lists outright, so
                    // anything held in memory before the load is dropped.
                    challengeMedals = source.GetChildDictionary<string, int>( "challenges" );
                    challengeBests = source.GetChildDictionary<string, float>( "bests" );

                    partUnlocks = source.GetChildList<int>( "partUnlocks" );
                    otherUnlocks = source.GetChildList<int>( "otherUnlocks" );

                    List<NBTNode> campaignConfigs = source.GetChildValue<List<NBTNode>>( "campaignShipConfigs", new List<NBTNode>() );

                    foreach ( NBTNode config in campaignConfigs )
                    {
                        string key = string.Empty;
                        // The constructor fills key through ref; it is the dictionary key that
                        // StoreVersion passed to Serialise. A key repeated in the file makes Add
                        // throw.
                        ShipConfigInfo configInfo = new ShipConfigInfo( config, ref key );

                        campaignShipConfigs.Add( key, configInfo );
                    }

                    List<NBTNode> arcadeConfigs = source.GetChildValue<List<NBTNode>>( "arcadeShipConfigs", new List<NBTNode>() );

                    foreach ( NBTNode config in arcadeConfigs )
                    {
                        string key = string.Empty;
                        ShipConfigInfo configInfo = new ShipConfigInfo( config, ref key );

                        arcadeShipConfigs.Add( key, configInfo );
                    }

                    // The stats node is optional. Each of its child names is a category, and that
                    // child is read back as a string-to-object dictionary.
                    NBTNode stats = source.GetChild( "stats" );
                    if ( stats != null )
                    {
                        Dictionary<string, NBTNode> stateNodes = stats.GetChildren();
                        if ( stateNodes != null )
                        {
                            foreach ( string key in stateNodes.Keys )
                            {
                                Dictionary<string, object> stat = stats.GetChildDictionary<string, object>( key );
                                statistics[key] = stat;
                            }
                        }
                    }
                }

                // otherUnlocks was just replaced by the stored list, so the fixed default IDs are
                // added again in case the file lacked them.
                AddDefaultUnlocks();

                break;
            case 2:
                // Missing name or timestamps load as empty strings. StoreVersion treats an empty
                // DateTimeCreated as never set.
                Name = source.GetChildValue<string>( "profilename", string.Empty );

                DateTimeCreated = source.GetChildValue<string>( "dateTimeCreated", string.Empty );
                DateTimeLastSaved = source.GetChildValue<string>( "dateTimeLastSaved", string.Empty );

                List<NBTNode> careerStateData = source.GetChildValue<List<NBTNode>>( "careerStates", new List<NBTNode>() );

                if ( careerStateData != null )
                {
                    // The out parameter replaces the whole table, so earlier in-memory mode state
                    // is lost even when the list is empty.
                    DeserialiseModeStates( careerStateData, out careerModeSaveDetails );
                }

                careerBreadCrumbTransitions = source.GetChildList<string>( "careerTransitions" );

                List<NBTNode> arcadeStateData = source.GetChildValue<List<NBTNode>>( "arcadeStates", new List<NBTNode>() );

                if ( arcadeStateData != null )
                {
                    DeserialiseModeStates( arcadeStateData, out arcadeModeSaveDetails );
                }

                arcadeBreadCrumbTransitions = source.GetChildList<string>( "arcadeTransitions" );

                // Falls back to an empty string, not to the field's "careermode" default.
                lastPlayMode = source.GetChildValue<string>( "lastPlayMode", string.Empty );
                break;
        }

        source.Dump();
    }

    /// <summary>
    /// Rebuilds a mode-state Hashtable from the node layout that SerialiseModeStates writes. Each
    /// state node's name becomes a table key, and its value comes from the bytes of its child.
    /// </summary>
    private void DeserialiseModeStates( List<NBTNode> stateNodes, out Hashtable outTable )
    //call this to deserialse game mode states given a state node from a profile file
    //returns a hastable of data, which one of you can cast to suit (careermode save data or arcade mode save data)
    {
        outTable = new Hashtable();

        foreach ( NBTNode stateNode in stateNodes )
        {
            string returnKey = stateNode.Name;

            Dictionary<string, NBTNode> children = stateNode.GetChildren();

            // SerialiseModeStates gives each state node a single child named after the value's
            // runtime type; if there were several, the last one would win for the same key.
            foreach ( NBTNode child in children.Values )
            {
                string infoKey = child.Name;

                // The test is on that stored type name, case-insensitive. A name containing
                // "datamap" means the bytes hold template IDs, not the object itself.
                if ( infoKey.ToLower().Contains( "datamap" ) )
                //if its marked datamap in any way - either a datamap or a list of datamaps we deseriailse special way
                {
                    // A list of data maps, whose type name contains both "List" and "DataMap", was
                    // stored as a List<int> of template IDs. Each ID is looked up again, so the
                    // restored list holds the data-mapping instances for those IDs.
                    if ( infoKey.ToLower().Contains( "list" ) )
                    {
                        List<IDataMap> outputList = new List<IDataMap>();

                        List<int> dataMapIDs = (List<int>)Deserialise( child.Value as byte[] );

                        foreach ( int id in dataMapIDs )
                        {
                            outputList.Add( DataMapping.Instance.GetAssetDataMappingForID( id ) );
                        }

                        outTable[returnKey] = outputList;
                    }
                    else
                    {
                        // A single data map was stored as its template ID, so the bytes
                        // deserialise to an int that is resolved back through DataMapping.
                        int dataMapID = (int)Deserialise( child.Value as byte[] );
                        outTable[returnKey] = DataMapping.Instance.GetAssetDataMappingForID( dataMapID );
                    }
                }
                else
                //normal deserialisation
                {
                    // Passes through ModeStateBinder, so a payload naming a type outside its
                    // allowed set throws SerializationException and the load stops there.
                    outTable[returnKey] = Deserialise( child.Value as byte[] );
                }
            }
        }
    }

    /// <summary>
    /// Mirrors LoadVersion: version 0 writes the progress block and version 2 writes identity,
    /// timestamps and mode state, under the same child names that LoadVersion reads.
    /// </summary>
    protected override void StoreVersion( int version, NBTNode target )
    {
        //called before save to trigger resave of current profile 
        //do not need to call Base.StoreVersion ()
        //store all resources into the target node that are necessary
        switch ( version )
        {
            case 0:
                if ( true )
                {
                    List<NBTNode> achievementData = new List<NBTNode>();

                    foreach ( KeyValuePair<int, Achievement> achievement in achievements )
                    {
                        achievementData.Add( achievement.Value.Serialize() );
                    }

                    target.SetChildValue<NBTNode>( "achievements", achievementData );
                    target.SetChildDictionary<string, int>( "challenges", challengeMedals );
                    target.SetChildDictionary<string, float>( "bests", challengeBests );
                    target.SetChildValue<int>( "partUnlocks", partUnlocks );
                    target.SetChildValue<int>( "otherUnlocks", otherUnlocks );


                    List<NBTNode> campaignConfigs = new List<NBTNode>();

                    foreach ( KeyValuePair<string, ShipConfigInfo> pair in campaignShipConfigs )
                    {
                        // Each config writes its own dictionary key into its node, which is how
                        // the ShipConfigInfo constructor gives it back through ref on load.
                        campaignConfigs.Add( pair.Value.Serialise( pair.Key ) );
                    }

                    target.SetChildValue<NBTNode>( "campaignShipConfigs", campaignConfigs );


                    List<NBTNode> arcadeConfigs = new List<NBTNode>();

                    foreach ( KeyValuePair<string, ShipConfigInfo> pair in arcadeShipConfigs )
                    {
                        arcadeConfigs.Add( pair.Value.Serialise( pair.Key ) );
                    }

                    target.SetChildValue<NBTNode>( "arcadeShipConfigs", arcadeConfigs );


                    // One child dictionary per statistics category, named by category, matching
                    // the GetChildren loop in LoadVersion.
                    NBTNode stats = new NBTNode( "stats" );
                    foreach ( KeyValuePair<string, Dictionary<string, object>> statePair in statistics )
                    {
                        stats.SetChildDictionary<string, object>( statePair.Key, statePair.Value );
                    }

                    target.SetChild( stats );
                }

                break;
            case 2:
                target.SetChildValue<string>( "profilename", Name );

                // Uses local time and also updates the property, so code that reads
                // DateTimeLastSaved after a save sees the new stamp.
                DateTimeLastSaved = DateTime.Now.ToString( "dd/MM/yyyy - HH:mm:ss" );

                // The first save of a profile stamps its creation time with the same value as its
                // last-saved time.
                if ( string.IsNullOrEmpty( DateTimeCreated ) )
                {
                    DateTimeCreated = DateTimeLastSaved;
                }

                target.SetChildValue<string>( "dateTimeCreated", DateTimeCreated );
                target.SetChildValue<string>( "dateTimeLastSaved", DateTimeLastSaved );

                List<NBTNode> careerStateData = SerialiseModeStates( careerModeSaveDetails );
                target.SetChildValue<NBTNode>( "careerStates", careerStateData );

                target.SetChildValue<string>( "careerTransitions", careerBreadCrumbTransitions );

                List<NBTNode> arcadeStateData = SerialiseModeStates( arcadeModeSaveDetails );
                target.SetChildValue<NBTNode>( "arcadeStates", arcadeStateData );

                target.SetChildValue<string>( "arcadeTransitions", arcadeBreadCrumbTransitions );

                target.SetChildValue<string>( "lastPlayMode", lastPlayMode );
                break;
        }

        target.Dump();
    }

    /// <summary>
    /// Turns each table entry into a node named by its key. That node holds one child named after
    /// the value's runtime type, and the child carries the binary-serialised bytes. Data maps are
    /// reduced to template IDs so that only numbers are stored.
    /// </summary>
    private List<NBTNode> SerialiseModeStates( Hashtable modeStates )
    //modes save states inside a common hashtable 
    //this serialises the data in a hash table into an nbt Node list
    {
        List<NBTNode> returnNodes = new List<NBTNode>();

        if ( modeStates != null )
        {
            foreach ( DictionaryEntry keyPair in modeStates )
            {
                // Null keys and values are dropped, so they are absent from the table after a
                // reload.
                if ( keyPair.Key == null || keyPair.Value == null ) continue; // SKIP NULL DATA!

                byte[] serialisedValue = null;

                // The type is captured before data maps are swapped for IDs, so the node name
                // keeps the original type that DeserialiseModeStates tests for "datamap" and
                // "list".
                Type valueType = keyPair.Value.GetType();

                if ( keyPair.Value is IDataMap )
                {
                    serialisedValue = Serialise( ( (IDataMap)keyPair.Value ).GetTemplateID() );
                }
                else if ( keyPair.Value is List<IDataMap> )
                {
                    // For example, a list of three data maps with template IDs 4, 9 and 11 is
                    // stored as the List<int> [4, 9, 11].
                    List<int> dataMapList = new List<int>();

                    foreach ( IDataMap dataMap in ( keyPair.Value as List<IDataMap> ) )
                    {
                        dataMapList.Add( dataMap.GetTemplateID() );
                    }

                    serialisedValue = Serialise( dataMapList );
                }
                else
                {
                    serialisedValue = Serialise( keyPair.Value );
                }
                NBTNode converter = new NBTNode( valueType.ToString() );
                converter.SetValue<byte[]>( serialisedValue );

                NBTNode valueNode = new NBTNode( keyPair.Key as string );
                valueNode.SetValue<NBTNode>( converter );

                returnNodes.Add( valueNode );
            }
        }
        return returnNodes;
    }

    /// <summary>
    /// A brand-new profile starts with the same fixed default unlocks that loading guarantees.
    /// </summary>
    protected override void LoadDefaults()
    //Called when the profile is created - you can then call Save () in this function if you need to serialise default data
    {
        AddDefaultUnlocks();
    }

    /// <summary>
    /// The Contains checks make this idempotent, which matters because the constructor, LoadVersion
    /// and LoadDefaults can all call it on the same profile.
    /// </summary>
    private void AddDefaultUnlocks()
    {
        if ( !otherUnlocks.Contains( 2000 ) ) otherUnlocks.Add( 2000 );
        if ( !otherUnlocks.Contains( 2008 ) ) otherUnlocks.Add( 2008 );
        if ( !otherUnlocks.Contains( 2009 ) ) otherUnlocks.Add( 2009 );
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Subscribes to two dispatchers: profile events for progress and mode state, and game events
    /// for player statistics.
    /// </summary>
    public override void ConnectEventHandlers()
    //connects each event handler function to an event dispatcher function
    {
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.FETCH_PLAYER_NAME, HandleFetchPlayerName );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.COMPLETE_CHALLENGE, HandleCompleteChallenge );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.CHALLENGE_LIST, HandleChallengeList );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.TRIGGER_PENDING_UNLOCKS, OnTriggerUnlocks );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_MEDAL, OnRequestMedals );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST, HandleFilterUnlockedList );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.CAMPAIGN_TIER_SHIP_CONFIG_LIST, HandleCampaignTierShipList );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.CAMPAIGN_RACER_CONFIG_CHANGED, HandleCampaignRacerUpdate );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_LIST, HandleArcadeManufacturerShipList );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_CHANGED, HandleArcadeRacerUpdate );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.SAVE, HandleSave );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.CAREER_STATE_UPDATE, HandleCareerStateUpdate );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.ARCADE_STATE_UPDATE, HandleArcadeStateUpdate );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_CAREER_STATE_DATA, HandleCareerStateRequest );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_ARCADE_STATE_DATA, HandleArcadeStateRequest );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.LAST_PLAY_MODE_UPDATE, HandlePlayModeUpdate );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_LAST_PLAY_MODE, HandlePlayModeRequest );
        EventSystem.Profiles.SubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_ACHIEVEMENTS, HandleAchievementsRequest );

        EventSystem.GameEvents.SubscribeBroadcast( GameEventDispatcher.EventType.GET_PLAYER_STATS, HandleGetPlayerStats );
        EventSystem.GameEvents.SubscribeBroadcast( GameEventDispatcher.EventType.SET_PLAYER_STATS, HandleSetPlayerStats );
    }

    /// <summary>
    /// The delegates must match those given to SubscribeBroadcast for each removal to take effect.
    /// </summary>
    public override void DisConnectEventHandlers()
    //disconnects subscriptions so that this script does not hold references to event handlers.
    //call with the same paramters as subscribe.
    {
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.FETCH_PLAYER_NAME, HandleFetchPlayerName );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.COMPLETE_CHALLENGE, HandleCompleteChallenge );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.CHALLENGE_LIST, HandleChallengeList );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.TRIGGER_PENDING_UNLOCKS, OnTriggerUnlocks );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_MEDAL, OnRequestMedals );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST, HandleFilterUnlockedList );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.CAMPAIGN_TIER_SHIP_CONFIG_LIST, HandleCampaignTierShipList );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.CAMPAIGN_RACER_CONFIG_CHANGED, HandleCampaignRacerUpdate );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_LIST, HandleArcadeManufacturerShipList );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_CHANGED, HandleArcadeRacerUpdate );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.SAVE, HandleSave );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.CAREER_STATE_UPDATE, HandleCareerStateUpdate );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.ARCADE_STATE_UPDATE, HandleArcadeStateUpdate );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_CAREER_STATE_DATA, HandleCareerStateRequest );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_ARCADE_STATE_DATA, HandleArcadeStateRequest );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.LAST_PLAY_MODE_UPDATE, HandlePlayModeUpdate );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_LAST_PLAY_MODE, HandlePlayModeRequest );
        EventSystem.Profiles.UnsubscribeBroadcast( ProfileEventDispatcher.EventType.REQUEST_ACHIEVEMENTS, HandleAchievementsRequest );

        EventSystem.GameEvents.UnsubscribeBroadcast( GameEventDispatcher.EventType.GET_PLAYER_STATS, HandleGetPlayerStats );
        EventSystem.GameEvents.UnsubscribeBroadcast( GameEventDispatcher.EventType.SET_PLAYER_STATS, HandleSetPlayerStats );
    }

    /// <summary>
    /// Counts the challenges in one campaign tier that have at least a bronze. The trailing colon
    /// in the prefix keeps tier 2 from matching keys of tier 23; for example, "1:2:" matches
    /// "1:2:40" but not "1:23:40".
    /// </summary>
    private int CountMedals( int campaign, int tier )
    {
        string tierID = campaign + ":" + tier + ":";

        int medalCount = 0;

        foreach ( KeyValuePair<string, int> pair in challengeMedals )
        {
            if ( pair.Key.StartsWith( tierID ) )
            {
                if ( pair.Value > 0 )
                {
                    medalCount++;
                }
            }
        }

        return medalCount;
    }

    /// <summary>
    /// IDs of zero or less are ignored. A new part goes into both the permanent list and the
    /// pending broadcast queue, and one already owned is not queued again.
    /// </summary>
    private void UnlockPart( int id )
    {
        if ( id <= 0 ) return;

        if ( !partUnlocks.Contains( id ) )
        {
            DebugLog.Info( "Unlocked Part " + id );
            partUnlocks.Add( id );
            pendingUnlocks.Add( id );
        }
    }

    /// <summary>
    /// Same rules as UnlockPart, applied to otherUnlocks.
    /// </summary>
    private void UnlockOther( int id )
    {
        if ( id <= 0 ) return;

        if ( !otherUnlocks.Contains( id ) )
        {
            DebugLog.Info( "Unlocked Other " + id );
            otherUnlocks.Add( id );
            pendingUnlocks.Add( id );
        }
    }

    /// <summary>
    /// Records a finished challenge. CheckForUnlocks runs first, while challengeMedals still holds
    /// the previous medal, so unlock thresholds are judged against the old score.
    /// </summary>
    private void HandleCompleteChallenge( object sender, ActionEventArgs args )
    {
        CheckForUnlocks( args );

        DebugLog.Info( "A challenge was completed!" );
        int campaignID = (int)args.Data[ "Campaign" ];
        int tierID = (int)args.Data[ "Tier" ];
        int challengeID = (int)args.Data[ "Challenge" ];
        int newMedal = (int)args.Data[ "Medal" ];
        MatchResultAnalysis resultAnalysis = (MatchResultAnalysis)args.Data[ "ResultAnalysis" ];

        IChallenges_DataMap challengeDataMap = DataMapping.Instance.GetAssetDataMappingForID( challengeID ) as IChallenges_DataMap;
        string challengeKey = GetChallengeKey( campaignID, tierID, challengeID );

        int currentMedal = 0;
        float currentBest = 0f;

        // Is there already a medal for this challenge?
        if ( challengeMedals.ContainsKey( challengeKey ) )
        {
            currentMedal = challengeMedals[ challengeKey ];
            // Math.Max keeps the better medal; a worse replay never lowers it.
            challengeMedals[ challengeKey ] = Math.Max( currentMedal, newMedal );
        }
        else
        {
            challengeMedals.Add( challengeKey, newMedal );
        }

        // Do we have a best result yet?
        if ( challengeBests.ContainsKey( challengeKey ) )
        {
            currentBest = challengeBests[ challengeKey ];
        }
        else
        {
            // The first result is stored directly, but currentBest stays 0, so the analysis below
            // compares against 0.
            challengeBests.Add( challengeKey, resultAnalysis.LastResult );
        }

        // Passes the medal held before this run, so GotBetterMedal compares the new result with
        // the old medal.
        resultAnalysis.SetCurrentBestResult( (RewardMedals)currentMedal, currentBest );

        // Is the last result better than the best?
        if ( resultAnalysis.GotBetterMedal() || resultAnalysis.GotBetterResultWithinMedal() )
        {
            // The best result is overwritten only when the analysis reports an improvement, either
            // a higher medal or a better result within the same medal.
            challengeBests[ challengeKey ] = resultAnalysis.LastResult;
        }
    }

    /// <summary>
    /// Splits every challenge data map into unlocked and locked IDs by comparing its required medal
    /// count with this tier's count. For example, with 3 medals a challenge needing 3 is unlocked
    /// and one needing 4 is locked.
    /// </summary>
    private void HandleChallengeList( object sender, ActionEventArgs args )
    {
        int campaignID = (int)args.Data[ "Campaign" ];
        int tierId = (int)args.Data[ "CampaignTier" ];

        int medalCount = CountMedals( campaignID, tierId );

        List<int> unlockedChallenges = new List<int>();
        List<int> lockedChallenges = new List<int>();

        List<IChallenges_DataMap> challenges = DataMapping.Instance.GetAllDataMapsForType<IChallenges_DataMap>();

        foreach ( IChallenges_DataMap challengeDM in challenges )
        {
            if ( challengeDM.GetMedalsRequired() <= medalCount )
            {
                unlockedChallenges.Add( challengeDM.GetTemplateID() );
            }
            else
            {
                lockedChallenges.Add( challengeDM.GetTemplateID() );
            }
        }

        args.Data[ "UnlockedChallenges" ] = unlockedChallenges;
        args.Data[ "LockedChallenges" ] = lockedChallenges;
        args.Data[ "MedalCount" ] = medalCount;
    }

    /// <summary>
    /// Edits the caller's list in place, replacing each ID that is in neither unlock list with -1
    /// so positions are kept. For example, [5, 7] with only 5 unlocked becomes [5, -1].
    /// </summary>
    private void HandleFilterUnlockedList( object sender, ActionEventArgs args )
    {
        if ( args == null || !args.Data.ContainsKey( "ids" ) )
        {
            return;
        }

        IList<int> ids = args.Data[ "ids" ] as IList<int>;

        for ( int i = 0; i < ids.Count; i++ )
        {
            if ( !partUnlocks.Contains( ids[ i ] ) && !otherUnlocks.Contains( ids[ i ] ) )
            {
                ids[ i ] = -1;
            }
        }
    }

    /// <summary>
    /// Overwrites entries in the caller's dictionary with saved arcade configs for that
    /// manufacturer. Only IDs the caller already listed are touched; none are added.
    /// </summary>
    private void HandleArcadeManufacturerShipList( object sender, ActionEventArgs args )
    {
        if ( args == null || !args.Data.ContainsKey( "ShipConfigs" ) )
        {
            return;
        }

        string manufacturer = args.Data[ "Manufacturer" ].ToString();

        Dictionary<int, ShipConfigInfo> shipConfigs = args.Data[ "ShipConfigs" ] as Dictionary<int, ShipConfigInfo>;

        // The keys are copied first because assigning through the indexer while enumerating
        // shipConfigs.Keys would invalidate the enumerator.
        List<int> keys = new List<int>( shipConfigs.Keys );

        foreach ( int id in keys )
        {
            string key = manufacturer + ", " + id.ToString();

            if ( arcadeShipConfigs.ContainsKey( key ) )
            {
                shipConfigs[ id ] = arcadeShipConfigs[ key ];
            }
        }
    }

    /// <summary>
    /// Stores an arcade config under a key built from the ship data map's manufacturer and template
    /// ID, which is the format that HandleArcadeManufacturerShipList looks up.
    /// </summary>
    private void HandleArcadeRacerUpdate( object sender, ActionEventArgs args )
    {
        if ( args == null )
        {
            return;
        }

        ShipConfigInfo shipConfigInfo = args.Data[ "ShipConfig" ] as ShipConfigInfo;

        if ( shipConfigInfo == null )
        {
            DebugLog.Error( "Failed to update arcade racer config as the config info sent is null." );
            return;
        }

        Ships_DataMap shipDataMap = DataMapping.Instance.GetAssetDataMappingForID<Ships_DataMap>( shipConfigInfo.BodyID );

        if ( shipDataMap == null )
        {
            DebugLog.Error( "Failed to update arcade racer as could not find the ship datamap." );
            return;
        }

        string key = shipDataMap.GetManufacturer() + ", " + shipDataMap.GetTemplateID();

        if ( arcadeShipConfigs.ContainsKey( key ) )
        {
            arcadeShipConfigs[ key ] = shipConfigInfo;
        }
        else
        {
            arcadeShipConfigs.Add( key, shipConfigInfo );
        }

        // Config changes are saved at once, unlike mode-state updates, which wait for a SAVE
        // event.
        this.Save();
    }

    /// <summary>
    /// Fills the caller's dictionary with saved campaign configs for the listed tiers. Unlike the
    /// arcade handler, it adds missing tiers.
    /// </summary>
    private void HandleCampaignTierShipList( object sender, ActionEventArgs args )
    {
        if ( args == null || !args.Data.ContainsKey( "ShipConfigs" ) )
        {
            return;
        }

        string campaignId = args.Data[ "Campaign" ].ToString();

        List<int> tierIds = args.Data[ "Tiers" ] as List<int>;

        Dictionary<int, ShipConfigInfo> shipConfigs = args.Data[ "ShipConfigs" ] as Dictionary<int, ShipConfigInfo>;

        foreach ( int tier in tierIds )
        {
            string key = campaignId + ", " + tier.ToString();

            if ( campaignShipConfigs.ContainsKey( key ) && shipConfigs != null )
            {
                if ( shipConfigs.ContainsKey( tier ) )
                {
                    shipConfigs[ tier ] = campaignShipConfigs[ key ];
                }
                else
                {
                    shipConfigs.Add( tier, campaignShipConfigs[ key ] );
                }
            }
        }
    }

    private void HandleCampaignRacerUpdate( object sender, ActionEventArgs args )
    {
        if ( args == null )
        {
            return;
        }

        // ToString on both values must give the same text as HandleCampaignTierShipList uses, or
        // saved configs are never found.
        string key = args.Data[ "Campaign" ].ToString() + ", " + args.Data[ "Tier" ].ToString();

        ShipConfigInfo shipConfigInfo = args.Data[ "ShipConfig" ] as ShipConfigInfo;

        if ( shipConfigInfo == null )
        {
            DebugLog.Error( "Failed to update campaign racer config as the config info sent is null." );
            return;
        }

        if ( campaignShipConfigs.ContainsKey( key ) )
        {
            campaignShipConfigs[ key ] = shipConfigInfo;
        }
        else
        {
            campaignShipConfigs.Add( key, shipConfigInfo );
        }

        this.Save();
    }

    /// <summary>
    /// Works out rewards only when the new medal beats the stored one, so replaying for the same or
    /// a worse medal unlocks nothing.
    /// </summary>
    private void CheckForUnlocks( ActionEventArgs args )
    {
        int campaignId = (int)args.Data[ "Campaign" ];
        int tierId = (int)args.Data[ "Tier" ];
        int challengeId = (int)args.Data[ "Challenge" ];
        int newMedal = (int)args.Data[ "Medal" ];

        string challengeKey = GetChallengeKey( campaignId, tierId, challengeId );

        // Seeding 0 lets the comparison below and the lookup in CheckUnlockedParts index the key
        // without a missing-key exception.
        if ( !challengeMedals.ContainsKey( challengeKey ) )
        {
            challengeMedals[ challengeKey ] = 0;
        }

        // New medal is better than the previous one
        if ( challengeMedals[ challengeKey ] < newMedal )
        {
            IChallenges_DataMap challengeDM = (IChallenges_DataMap)DataMapping.Instance.GetAssetDataMappingForID( challengeId );
            ICampaignTiers_DataMap campaignTierDM = (ICampaignTiers_DataMap)DataMapping.Instance.GetAssetDataMappingForID( tierId );

            CheckOtherUnlocks( newMedal, challengeKey, challengeDM );
            CheckUnlockedParts( campaignId, tierId, newMedal, challengeKey, campaignTierDM );
        }
    }

    /// <summary>
    /// Collects a challenge's reward IDs for the medal reached and every lower one, then unlocks
    /// each. For example, a result of 2 gathers the silver and bronze lists.
    /// </summary>
    private void CheckOtherUnlocks( int result, string challengeKey, IChallenges_DataMap challengeDM )
    {
        List<int> others = new List<int>();

        switch ( result )

        {
            case 3:
                others.AddRange( challengeDM.GetGoldUnlocks() );
                // goto case makes gold fall through to silver and bronze, since C# has no implicit
                // fall-through.
                goto case 2;
            case 2:
                others.AddRange( challengeDM.GetSilverUnlocks() );
                goto case 1;
            case 1:
                others.AddRange( challengeDM.GetBronzeUnlocks() );
                break;
            // Any value outside 1 to 3 is logged and unlocks nothing.
            default:
                DebugLog.Error( "Unknown result index: " + result );
                break;
        }

        // Distinct drops IDs repeated across medal lists. UnlockOther still skips owned IDs and
        // IDs of zero or less.
        foreach ( int otherUnlock in others.Distinct() )
        {
            UnlockOther( otherUnlock );
        }
    }

    /// <summary>
    /// Unlocks tier items whose points threshold is crossed by this improvement. Points are medal ×
    /// 10 summed over the tier. For example, medals 1 and 2 give 30; raising the first to 3 gives
    /// 30 − 10 + 30 = 50, so a threshold of 40 unlocks and one of 30 does not.
    /// </summary>
    private void CheckUnlockedParts( int campaign, int tier, int result, string challengeKey, ICampaignTiers_DataMap tierDM )
    {
        int currentCPP = GetPointsForTier( campaign, tier );

        // The stored medal here is still the old one, so its points are removed before the new
        // medal's points are added.
        int newPoints = ( currentCPP - ( challengeMedals[ challengeKey ] * 10 ) ) + ( result * 10 );

        foreach ( int unlockId in tierDM.GetUnlockables() )
        {
            IDataMap dataMap = DataMapping.Instance.GetAssetDataMappingForID( unlockId );

            if ( dataMap is IParts_DataMap )
            {
                IParts_DataMap partDM = (IParts_DataMap)dataMap;

                // The window is (old, new], so an item already reachable before this result is not
                // unlocked again.
                if ( partDM.GetCPPUnlock() > currentCPP && partDM.GetCPPUnlock() <= newPoints )
                {
                    UnlockPart( unlockId );
                }
            }
            else if ( dataMap is IOpt_Customization_DataMap )
            {
                IOpt_Customization_DataMap optCustDM = (IOpt_Customization_DataMap)dataMap;

                if ( optCustDM.GetCPPUnlock() > currentCPP && optCustDM.GetCPPUnlock() <= newPoints )
                {
                    UnlockPart( unlockId );
                }
            }
            else
            {
                // Unlockables of any other data map type are only logged.
                DebugLog.Warn( "Invalid unlock id:" + unlockId );
            }
        }
    }

    /// <summary>
    /// Sums medal × 10 over the challenges the tier data map lists. Challenges with no entry add
    /// nothing; for example, medals 3 and 1 give 40.
    /// </summary>
    private int GetPointsForTier( int campaignId, int tierId )
    {
        ICampaignTiers_DataMap tierDM = (ICampaignTiers_DataMap)DataMapping.Instance.GetAssetDataMappingForID( tierId );

        List<int> challengeIdsList = tierDM.GetChallenges().Values.ToList();

        int points = 0;

        foreach ( int challengeId in challengeIdsList )
        {
            string challengeKey = GetChallengeKey( campaignId, tierId, challengeId );

            if ( challengeMedals.ContainsKey( challengeKey ) )
            {
                points += ( challengeMedals[ challengeKey ] * 10 );
            }
        }

        return points;
    }

    /// <summary>
    /// For example, campaign 1, tier 4 and challenge 17 give "1:4:17". CountMedals relies on this
    /// order for its prefix match.
    /// </summary>
    private string GetChallengeKey( int campaignId, int tierId, int challengdeId )
    {
        return campaignId.ToString() + ":" + tierId.ToString() + ":" + challengdeId.ToString();
    }

    private void OnTriggerUnlocks( object sender, ActionEventArgs args )
    {
        Debug.Log( "SEND UNLOCKS" );
        Hashtable event_data = new Hashtable();
        // ToArray sends a copy, so clearing the list afterwards does not empty the array the
        // listeners receive.
        event_data[ "Unlocks" ] = pendingUnlocks.ToArray();
        EventSystem.Profiles.TriggerEvent( this, ProfileEventDispatcher.EventType.ITEMS_UNLOCKED, new ActionEventArgs( event_data ) );

        pendingUnlocks.Clear();
    }

    private void OnRequestMedals( object sender, ActionEventArgs args )
    {
        string challengeKey = GetChallengeKey(
            (int)args.Data[ "Campaign" ],
            (int)args.Data[ "Tier" ],
            (int)args.Data[ "Challenge" ]
        );

        // A challenge with no entry reports medal 0.
        args.Data[ "Medal" ] = (RewardMedals)( challengeMedals.ContainsKey( challengeKey ) ? challengeMedals[ challengeKey ] : 0 );
    }

    private void HandleFetchPlayerName( object sender, ActionEventArgs args )
    {

        if ( args == null )
        {
            return;
        }

        args.Data[ "PlayerName" ] = Name;
    }

    /// <summary>
    /// Replaces the request's contents with every statistics category plus computed counters.
    /// Computed keys start with "." so HandleSetPlayerStats can tell them apart.
    /// </summary>
    private void HandleGetPlayerStats( object sender, ActionEventArgs args )
    {
        // Clearing first means any keys the caller put in the request are discarded.
        args.Data.Clear();

        foreach ( KeyValuePair<string, Dictionary<string, object>> keyPair in statistics )
        {
            args.Data[ keyPair.Key ] = keyPair.Value;
        }

        args.Data[ ".parts" ] = partUnlocks.Count;

        int bronzeMedals = 0;
        int silverMedals = 0;
        int goldMedals = 0;

        if ( challengeMedals.Count > 0 )
        {
            foreach ( int medal in challengeMedals.Values )
            {
                // The counts are cumulative: a gold also counts as silver and bronze. For example,
                // medals 3 and 1 give bronze 2, silver 1, gold 1, unlike GetMedalTypeTotals.
                if ( medal >= 1 )
                {
                    bronzeMedals += 1;
                }

                if ( medal >= 2 )
                {
                    silverMedals += 1;
                }

                if ( medal >= 3 )
                {
                    goldMedals += 1;
                }
            }
        }

        args.Data[ ".medalsBronze" ] = bronzeMedals;
        args.Data[ ".medalsSilver" ] = silverMedals;
        args.Data[ ".medalsGold" ] = goldMedals;

        // A Set is used so that a ship reachable through several campaigns or tiers is counted
        // once.
        Set<int> unlockedRacers = new Set<int>();

        List<Campaign_DataMap> campaigns = DataMapping.Instance.GetAllDataMapsForType<Campaign_DataMap>();

        foreach ( Campaign_DataMap campaign in campaigns )
        {
            int[] tiers = campaign.GetTiers();

            for ( int i = 0; i < tiers.Length; i++ )
            {
                // A tier counts as unlocked when its ID is in either unlock list.
                if ( !partUnlocks.Contains( tiers[ i ] ) && !otherUnlocks.Contains( tiers[ i ] ) )
                {
                    continue;
                }

                // Assumes that GetShips and GetTiers are index-aligned, the i-th ship belonging to
                // the i-th tier.
                unlockedRacers.Add( campaign.GetShips()[ i ] );
            }
        }

        args.Data[ ".racers" ] = unlockedRacers.Count;
    }

    /// <summary>
    /// Stores each incoming statistics category and then re-evaluates achievements against the new
    /// values.
    /// </summary>
    private void HandleSetPlayerStats( object sender, ActionEventArgs args )
    {
        if ( args.Data == null )
        {
            return;
        }

        foreach ( string key in args.Data.Keys )
        {
            // Keys written back from HandleGetPlayerStats with a "." prefix are recomputed on
            // every read, so they are never stored.
            if ( key.StartsWith( "." ) )
            {
                // Private stats and counters we do our own calculations.
                continue;
            }

            // Each value must be a Dictionary<string, object>; any other value makes the cast
            // throw.
            statistics[ key ] = (Dictionary<string, object>)args.Data[ key ];
        }

        // Update achievement unlocks now that we have a new set of statistics
        while ( this.UpdateAchievements() ) { }
    }

    private void HandleSave( object sender, ActionEventArgs args )
    {
        this.Save();
    }

    /// <summary>
    /// Replaces the stored references without saving; a later SAVE event writes them.
    /// </summary>
    private void HandleCareerStateUpdate( object sender, ActionEventArgs args )
    {
        if ( args == null || args.Data == null )
        {
            return;
        }

        // The as casts store null when a value has the wrong type or is missing.
        careerBreadCrumbTransitions = args.Data[ "TransitionList" ] as List<string>;
        careerModeSaveDetails = args.Data[ "CachedDetails" ] as Hashtable;
    }

    private void HandleArcadeStateUpdate( object sender, ActionEventArgs args )
    {
        if ( args == null || args.Data == null )
        {
            return;
        }

        arcadeBreadCrumbTransitions = args.Data[ "TransitionList" ] as List<string>;
        arcadeModeSaveDetails = args.Data[ "CachedDetails" ] as Hashtable;
    }

    /// <summary>
    /// Hands out the live Hashtable and list, so changes a receiver makes go straight into the
    /// profile's state.
    /// </summary>
    private void HandleCareerStateRequest( object sender, ActionEventArgs args )
    {
        if ( args.Data == null )
        {
            return;
        }

        args.Data[ "CachedDetails" ] = careerModeSaveDetails;
        args.Data[ "TransitionList" ] = careerBreadCrumbTransitions;
    }

    private void HandleArcadeStateRequest( object sender, ActionEventArgs args )
    {
        if ( args.Data == null )
        {
            return;
        }

        args.Data[ "CachedDetails" ] = arcadeModeSaveDetails;
        args.Data[ "TransitionList" ] = arcadeBreadCrumbTransitions;
    }

    private void HandlePlayModeUpdate( object sender, ActionEventArgs args )
    {
        if ( args == null || args.Data == null )
        {
            return;
        }

        // A value that is not a string is stored as null.
        lastPlayMode = args.Data[ "Transition" ] as string;
    }

    private void HandlePlayModeRequest( object sender, ActionEventArgs args )
    {
        if ( args.Data == null )
        {
            return;
        }

        args.Data[ "Transition" ] = lastPlayMode;
    }

    private void HandleAchievementsRequest( object sender, ActionEventArgs args )
    {
        if ( args != null )
        {
            args.Data[ "Achievements" ] = this.GetAchievements();
        }
    }

    #endregion

    #region Feature Specific Functions

    // Serialises any object marked as [Serializable]
    public byte[] Serialise( object data )
    {
        // The result is what SerialiseModeStates stores in each type node and what Deserialise
        // reads back.
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        formatter.Serialize( stream, data );
        return stream.GetBuffer();
    }

    /// <summary>
    /// A null payload gives null. Otherwise every type named in the stream is checked by
    /// ModeStateBinder before any object is built.
    /// </summary>
    public object Deserialise( byte[] data )
    {
        if ( data == null )
        {
            return null;
        }

        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new ModeStateBinder();
        MemoryStream stream = new MemoryStream( data );
        return formatter.Deserialize( stream );
    }

    // The shapes the modes' saved states hold: strings, primitives and enums, lists and string-keyed
    // dictionaries of them (with the comparer a dictionary stores); a file naming any other type is refused.
    private class ModeStateBinder : SerializationBinder
    {
        /// <summary>
        /// Open generic definitions allowed in a payload, each also subject to its type arguments
        /// being allowed.
        /// </summary>
        private static readonly Type[] generics = { typeof( List<> ), typeof( Dictionary<,> ), typeof( KeyValuePair<,> ),
            Type.GetType( "System.Collections.Generic.GenericEqualityComparer`1" ) };

        /// <summary>
        /// Resolves the type named in the stream and refuses it with SerializationException unless
        /// IsAllowed accepts it; a name that does not resolve is also refused.
        /// </summary>
        public override Type BindToType( string assemblyName, string typeName )
        {
            Type type = Type.GetType( typeName + ", " + assemblyName );

            if ( type == null || !IsAllowed( type ) )
            {
                throw new SerializationException( "A mode state may not hold the type " + typeName );
            }

            return type;
        }

        private static bool IsAllowed( Type type )
        {
            if ( type.IsGenericType )
            {
                // Checks recursively. For example, Dictionary<string, List<int>> passes because
                // string, List<> and int all pass, while a list of any class type fails.
                return generics.Contains( type.GetGenericTypeDefinition() ) && type.GetGenericArguments().All( IsAllowed );
            }

            // Arrays and class types other than string and object match none of these tests, so
            // they are refused.
            return type.IsPrimitive || type.IsEnum || type == typeof( string ) || type == typeof( object );
        }
    }

    /// <summary>
    /// Returns the total count of medals based on type.
    /// </summary>
    public Dictionary<string, int> GetMedalTypeTotals()
    {
        // Counts each challenge once, under its exact medal. A gold adds only to gold, and
        // challenges at 0 are not counted.
        Dictionary<string, int> medalTally = new Dictionary<string, int>() {
            { "bronze"  , 0 },
            { "silver"  , 0 },
            { "gold"    , 0 }
        };

        foreach ( int medal in challengeMedals.Values )
        {
            switch ( medal )
            {
                case 1:
                    medalTally[ "bronze" ]++;
                    break;

                case 2:
                    medalTally[ "silver" ]++;
                    break;

                case 3:
                    medalTally[ "gold" ]++;
                    break;
            }
        }

        return medalTally;
    }

    /// <summary>
    /// Checks statistics and medals against the Achievements data maps.
    /// </summary>
    /// <returns>True if an achievement was unlocked, false if not.</returns>
    private bool UpdateAchievements()
    {
        // Tests every achievement data map against the current achievements, statistics and
        // medals. Each one that Achievement.Check reports is queued in pendingUnlocks by its
        // template ID.
        List<Achievements_DataMap> achievementDataMaps = DataMapping.Instance.GetAllDataMapsForType<Achievements_DataMap>();

        // true if we have unlocked an achievement, false otherwise
        bool anyAchievementUnlocked = false;

        foreach ( Achievements_DataMap achievementDataMap in achievementDataMaps )
        {
            if ( Achievement.Check( achievementDataMap, this.achievements, this.statistics, this.challengeMedals ) )
            {
                this.pendingUnlocks.Add( achievementDataMap.GetTemplateID() );
                anyAchievementUnlocked = true;
            }
        }

        return anyAchievementUnlocked;
    }

    #endregion
}
