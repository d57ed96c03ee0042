/*
 * Track pairs a scene track behaviour with its track datamap: most collider, pad, checkpoint and
 * waypoint queries are forwarded to the behaviour, while pickup and trigger pad setup combines
 * datamap values for a race tier with the pads found in the scene. The static dictionaries are
 * shared by every Track and are filled by LoadTrackData, which must run only once, because
 * Dictionary.Add throws on an ID that is already present. For pickups, SetPickupConfiguration(int,
 * int) picks a configuration dictionary, prepares the asset pools from it and then passes it to
 * the dictionary overload, which sets up every pad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Utility;

public class Track : ITrack
{
	protected AbstractTrackBehaviour trackObject;
	private int id;
	private bool allowsBackward;
	private Tracks_DataMap datamap;

	/// <summary>
	/// These three maps are keyed by template ID, so a given ID has the same entry in each of them.
	/// </summary>
	private static readonly Dictionary<int, Tracks_DataMap> datamaps = new Dictionary<int, Tracks_DataMap>();
	private static readonly Dictionary<int, string> trackNames = new Dictionary<int, string>();
	private static readonly Dictionary<int, string> trackObjectNames = new Dictionary<int, string>();
	/// <summary>
	/// A value of 0 means no track is recorded yet, so the first datamap in the list is kept. For
	/// example, with IDs 5 and then 7, firstId is 5.
	/// </summary>
	private static int firstId = 0;
	private static string firstName = string.Empty;

	public AbstractTrackBehaviour TrackObject { get { return trackObject; } }
	public string Name { get { return trackObject.GetObjectName(); } }
	public int ID { get { return id; } }

	public IList<Collider> TrackGroundColliders { get { return trackObject.TrackGroundColliders; } }
	public IList<Collider> TrackGroundForwardColliders { get { return trackObject.TrackGroundForwardColliders; } }
	public IList<Collider> TrackGroundBackwardColliders { get { return trackObject.TrackGroundBackwardColliders; } }
	public IList<Collider> TrackWallColliders { get { return trackObject.TrackWallColliders; } }
	public IList<Collider> TrackShellColliders { get { return trackObject.TrackShellColliders; } }
	public IList<Collider> TrackAllColliders { get { return trackObject.TrackAllColliders; } }

	/// <summary>
	/// A new dictionary is built on every read, so callers can add or remove keys without changing
	/// the track's own pads. Each read costs a full copy.
	/// </summary>
	public IDictionary<int, IPickupTrigger> PickupPads {
		get {
			// Convert PickupPads to IPickupTrigger because the pickupconfiguration interface can only get IPickupTrigger
			Dictionary<int, IPickupTrigger> actualPads = trackObject.PickupPads;
			Dictionary<int, IPickupTrigger> newPads = new Dictionary<int, IPickupTrigger>();
			foreach (int key in actualPads.Keys) {
				newPads[key] = actualPads[key];
			}
			return newPads;
		}
	}
	/// <summary>
	/// Each read copies the behaviour's pads into a new array.
	/// </summary>
	public IList<ITrigger> TriggerPads { get { return trackObject.TriggerPads.Cast<ITrigger>().ToArray(); } }
	public List<ISpeedboostTrigger> SpeedBoostTriggers { get { return trackObject.SpeedBoostTriggers; } }
	public List<IPitTrigger> PitTriggers { get { return trackObject.PitTriggers; } }
	public List<DecelerationTrigger> DecelerationTriggers { get { return trackObject.DecelerationTriggers; } }
	public Dictionary<int, TrackObject> TrackObjects { get { return trackObject.TrackObjects; } }
	public CheckpointManager Checkpoints { get { return trackObject.Checkpoints; } }
	public WaypointsRoot Waypoints { get { return trackObject.Waypoints; } }
	public IList<ICheckpoint> StageCheckpoints { get { return trackObject.StageCheckpoints; } }
	public bool AllowsBackward { get { return allowsBackward; } }

	public ICheckpointManager GetCheckointManager()
	{
		return (CheckpointManager)UnityEngine.Object.FindObjectOfType(typeof(CheckpointManager));
	}

	/// <summary>
	/// If tdm is null, id stays 0 and allowsBackward stays false. GetBackward values of 1 or more
	/// allow driving backward; 0 or less do not.
	/// </summary>
	public Track( AbstractTrackBehaviour trackObject, Tracks_DataMap tdm )
	{
		this.trackObject = trackObject;
		this.datamap = tdm;
		if( tdm != null ) {
			this.id = tdm.GetTemplateID();
			this.allowsBackward = ( tdm.GetBackward() > 0 );
		}

		if (trackObject == null) {
			DebugLog.Error( "Could not find TrackBehaviour for track " + tdm.GetObjectName() );
		} else {
			trackObject.SetupWaypointsRoot();
		}
	}

	/// <summary>
	/// The track GameObject is looked up by the datamap's object name, so a scene object with that
	/// exact name must exist.
	/// </summary>
	public Track (Tracks_DataMap datamap)
	{
		this.datamap = datamap;
		this.id = datamap.GetTemplateID();
		this.allowsBackward = ( datamap.GetBackward() > 0 );

		GameObject track = GameObject.Find(datamap.GetObjectName());
		trackObject = track.GetComponent<TrackBehaviour>();

		if (trackObject == null)
		{
			DebugLog.Error("Could not find TrackBehaviour for track " + datamap.GetObjectName());
		}
		else
		{
			trackObject.SetupWaypointsRoot();
		}
	}

	/// <summary>
	/// Every pad gets exactly one Setup call. A pad whose ID has no entry, or whose entry is null,
	/// gets a fresh PickupState, so an empty dictionary resets all pads.
	/// </summary>
	public void SetPickupConfiguration(Dictionary<int, IPickupConfiguration> padConfigs)
	{
		foreach (PickupTrigger pad in PickupPads.Values)
		{
			if (padConfigs.ContainsKey(pad.padId) && padConfigs[pad.padId] != null)
			{
				pad.Setup(padConfigs[pad.padId]);
			}
			else
			{
				pad.Setup(new PickupState());
			}
		}
	}

	/// <summary>
	/// Sets the pickup configuration on this track.
	/// </summary>
	/// <param name="raceTier">The race tier as defined in TrackSessioninfo.</param>
	/// <param name="padConfigId">ID of the pad configuration, special cases: -2 is no pads, -1 is random, 0 and 1 are predefined configurations</param>
	public void SetPickupConfiguration(int raceTier, int padConfigId)
	{
		Dictionary<int, IPickupConfiguration> padConfigs;
		// For example, -2 gives an empty dictionary and clears all pads, and 0 or 1 choose a
		// predefined layout. Any other value is treated as a datamap ID: a Pickups_DataMap fills
		// every pad with that pickup, and any other kind falls back to an empty dictionary.
		switch (padConfigId) {
			case -2:	// no pads, empty dict
				padConfigs = new Dictionary<int, IPickupConfiguration>();
				break;
			case -1:	// random pads filled
				padConfigs = PadConfiguration.GetRandomPadConfiguration(ID, raceTier).GetAllConfigStates();
				break;
			case 0:
			case 1:
				padConfigs = PadConfiguration.GetPadConfiguration(ID, padConfigId, raceTier).GetAllConfigStates();
				break;
			default:	// all pads filled with one type
				IDataMap singleTypeCheck = DataMapping.Instance.GetAssetDataMappingForID(padConfigId);
				if (singleTypeCheck is Pickups_DataMap)
				{
					padConfigs = PadConfiguration.FilledPadConfiguration(padConfigId, raceTier).GetAllConfigStates();
				}
				else
				{
					padConfigs = new Dictionary<int, IPickupConfiguration>();
				}
				break;
		}
		// The pools are prepared from the same dictionary the pads will receive.
		AssetPoolManager.SetupPickupPools(padConfigs, raceTier);
		SetPickupConfiguration(padConfigs);
	}

	public void SetupTriggerPads( int raceTier, TrackDirection direction )
	{
		Dictionary<int, float[]> parameters = new Dictionary<int, float[]>();
		DebugLog.Info("Setting up TriggerPads of " + Name + " for tier " + raceTier);

		// When the track was built without a datamap, the datamap is looked up again from the
		// stored id.
		if( datamap == null ) {
			datamap = DataMapping.Instance.GetAssetDataMappingForID ( id ) as Tracks_DataMap;
		}
		if( datamap != null ) {
			int[] padIds = datamap.GetTriggerPadIDs();
			// Parameters are keyed by the position i in padIds, not by the pad ID. IDs of 0 or
			// less are skipped and leave a gap. For example, padIds {12, 0, 15} produce keys 0 and
			// 2.
			for( int i = 0; i < padIds.Length; ++i ) {
				float[] gimme = null;
				Triggerpads_DataMap tmap = null;
				if( padIds[i] > 0 ) {
					// The explicit cast throws InvalidCastException if this ID belongs to another
					// datamap type.
					tmap = (Triggerpads_DataMap)DataMapping.Instance.GetAssetDataMappingForID ( padIds[i] );
				}
				if( tmap != null ) {
					gimme = getTriggerPadValuesForTier ( tmap, raceTier );
					if(gimme != null && !parameters.ContainsKey(i)) {
						parameters.Add(i, gimme);
					}
				}
			}
		}

		// Every trigger pad gets its direction set, but only GenericTriggerPad instances receive
		// the tier visuals.
		foreach ( TriggerAbstract trig in trackObject.TriggerPads ) {
			if ( trig is GenericTriggerPad ) {
				( (GenericTriggerPad)trig ).SetupVisuals( parameters );
			}
			trig.SetupDirection( direction );
		}
	}

	/// <summary>
	/// A tier outside 1 to 10 logs an error and returns the tier 1 values.
	/// </summary>
	private float[] getTriggerPadValuesForTier(Triggerpads_DataMap tpMap, int raceTier)
	{
		switch( raceTier ) {
			case 1:
				return tpMap.GetTier1Params();
			case 2:
				return tpMap.GetTier2Params();
			case 3:
				return tpMap.GetTier3Params();
			case 4:
				return tpMap.GetTier4Params();
			case 5:
				return tpMap.GetTier5Params();
			case 6:
				return tpMap.GetTier6Params();
			case 7:
				return tpMap.GetTier7Params();
			case 8:
				return tpMap.GetTier8Params();
			case 9:
				return tpMap.GetTier9Params();
			case 10:
				return tpMap.GetTier10Params();
			default:
				DebugLog.Error("Track::getTriggerPadValuesForTier() - Error: Unknown tier level, returning tier 1 values!");
				return tpMap.GetTier1Params();
		}
	}

	public IPickupTrigger FindPickupPad(int padId)
	{
		if (PickupPads.ContainsKey(padId))
		{
			return PickupPads[padId];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// More than one pad can share a padId, so all matches are returned, in the behaviour's pad
	/// order.
	/// </summary>
	public List<GenericTriggerPad> GetTriggerPads(int padId)
	{
		List<GenericTriggerPad> list = new List<GenericTriggerPad>();
		// Only pads that are GenericTriggerPad are considered; other trigger types are skipped.
		foreach (GenericTriggerPad pad in TriggerPads.OfType<GenericTriggerPad>())
		{
			if (pad.padId == padId)
			{
				list.Add(pad);
			}
		}
		return list;
	}

	public static Dictionary<int, Tracks_DataMap> DataMaps { get { return datamaps; } }
	public static Dictionary<int, string> TrackNames { get { return trackNames; } }
	public static Dictionary<int, string> TrackObjectNames { get { return trackObjectNames; } }

	/// <summary>
	/// Count stays 0 until LoadTrackData has run.
	/// </summary>
	public static int Count { get { return trackObjectNames.Count; } }

	public static int FirstId { get { return firstId; } }

	public static string Firstname { get { return firstName; } }

	/// <summary>
	/// A repeated template ID in the datamap list makes Add throw, leaving the maps partly filled.
	/// </summary>
	public static void LoadTrackData()
	{
		List<Tracks_DataMap> tracksDataMapsList = DataMapping.Instance.GetAllDataMapsForType<Tracks_DataMap>();
		foreach (Tracks_DataMap dm in tracksDataMapsList)
		{
			datamaps.Add(dm.GetTemplateID(), dm);
			trackNames.Add(dm.GetTemplateID(), dm.GetLV());
			trackObjectNames.Add(dm.GetTemplateID(), dm.GetObjectName());

			DebugLog.Info("Track ID = " + dm.GetTemplateID() + ", scene name = " + dm.GetObjectName());

			if (firstId == 0)
			{
				firstId = dm.GetTemplateID();
				firstName = dm.GetLV();
			}
		}
	}

	public static int GetLayerMaskForDirection(TrackDirection direction)
	{
		return GetLayerMaskForDirection(direction, false);
	}

	/// <summary>
	/// For example, FORWARD with includeWalls gives TrackWall | Track | TrackForward. NONE, and any
	/// other value, gives only Track.
	/// </summary>
	public static int GetLayerMaskForDirection(TrackDirection direction, bool includeWalls)
	{
		// include wall layer ORed with either forward, backward, both or no direction
		int mask = includeWalls ? LORVOLIAGameObject.GetLayerMask("TrackWall") : 0;
		switch (direction)
		{
			case TrackDirection.FORWARD:
				mask |= LORVOLIAGameObject.GetLayerMask("Track", "TrackForward");
				break;
			case TrackDirection.BACKWARD:
				mask |= LORVOLIAGameObject.GetLayerMask("Track", "TrackBackward");
				break;
			case TrackDirection.BOTH:
				mask |= LORVOLIAGameObject.GetLayerMask("Track", "TrackForward", "TrackBackward");
				break;
			default:
				mask |= LORVOLIAGameObject.GetLayerMask("Track");
				break;
		}
		return mask;
	}
}

public static class Tracks_DataMapExtension
{
	/// <summary>
	/// A tier outside 1 to 10 returns a two-element array of zeros instead of throwing.
	/// </summary>
	public static int[] GetTier(this Tracks_DataMap dm, int tier)
	{
		switch (tier)
		{
			case 1: return dm.GetTier1();
			case 2: return dm.GetTier2();
			case 3: return dm.GetTier3();
			case 4: return dm.GetTier4();
			case 5: return dm.GetTier5();
			case 6: return dm.GetTier6();
			case 7: return dm.GetTier7();
			case 8: return dm.GetTier8();
			case 9: return dm.GetTier9();
			case 10: return dm.GetTier10();
			default: return new int[2];
		}
	}
}
