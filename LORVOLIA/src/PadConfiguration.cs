/*
 * Holds the pickup setup for a track's pads as a map from pad id to IPickupConfiguration, filled
 * with PickupState entries. The static factories build it in one of three ways: from the scene's
 * PickupTrigger objects matched against a track data map, from the data map's pad list alone, or
 * with one fixed pickup on every scene pad. A built configuration is turned into bytes by
 * Serialize and rebuilt by the ByteStream constructor. GetCurrentIndices and SetCurrentIndices
 * copy only each pad's current item position between instances.
 */
using QRCModuleInterface;
using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Serialisation;
using UnityEngine;

public class PadConfiguration
{
    /// <summary>
    /// Keyed by pad id. Every value added in this class is a PickupState, which Serialize relies on
    /// when it casts back.
    /// </summary>
    private Dictionary<int, IPickupConfiguration> pickupPads = new Dictionary<int, IPickupConfiguration>();
    /// <summary>
    /// Set only by the int-config factory when the config id is -1, and such a configuration has no
    /// pads.
    /// </summary>
    public bool IsPickupTurnedOff { get; private set; }

    private PadConfiguration()
    {}

    /// <summary>
    /// Reads the layout Serialize writes: one count byte, then for each pad its id byte followed by
    /// a PickupState. A repeated pad id makes Dictionary.Add throw.
    /// </summary>
    public PadConfiguration(ByteStream data)
    {
        int count = data.ReadByte();
        for(int i = 0; i < count; i++)
        {
            byte padIndex = data.ReadByte();
            PickupState pc = new PickupState(data);
            pickupPads.Add((int)padIndex, pc);
        }
    }

    public Dictionary<int, IPickupConfiguration> GetAllConfigStates()
    {
        return pickupPads;
    }

    public IPickupConfiguration this[int i]
    {
        get
        {
            // For an unknown pad id this logs an error and returns null, so callers must handle a
            // missing pad.
            if (!pickupPads.ContainsKey(i))
            {
                DebugLog.Error("Pickup pad id "+i+" not found");
                return null;
            }
            return pickupPads[i];
        }
    }

    public int Count
    {
        get
        {
            return pickupPads.Keys.Count;
        }
    }

    public void Serialize(ByteStream data)
    {
        // The count and the pad ids are cast to single bytes to match the byte reads in the
        // ByteStream constructor.
        data.Write((byte) pickupPads.Count);
        foreach (int padIndex in pickupPads.Keys)
        {
            data.Write((byte)padIndex);
            (pickupPads[padIndex] as PickupState).Serialize(data);
        }
    }

    public byte[] Serialized()
    {
        ByteStream data = new ByteStream();
        Serialize(data);
        return data.Bytes;
    }

    /// <summary>
    /// Builds an array indexed by pad id up to the highest id, and gaps get 255. For keys {0, 2}
    /// with current indices 1 and 3 the result is [1, 255, 3]. An empty config gives [255], because
    /// lastId starts at 0.
    /// </summary>
    public static byte[] GetCurrentIndices(IDictionary<int, IPickupConfiguration> config)
    {
        int lastId = 0;
        foreach (int i in config.Keys)
        {
            if (i > lastId)
                lastId = i;
        }
        var indices = new byte[lastId + 1];
        for (int i = 0; i < indices.Length; i++)
        {
            if (!config.ContainsKey(i))
                indices[i] = 255; // invalid pad id
            else
                indices[i] = config[i].CurrentIndex;
        }
        return indices;
    }

    public byte[] GetCurrentIndices()
    {
        return GetCurrentIndices(pickupPads);
    }

    /// <summary>
    /// Treats each array index as a pad id. Entries for pads not held here, such as the 255 gaps
    /// from GetCurrentIndices, log an error and are skipped. The CurrentIndex setter itself ignores
    /// a value past the pad's item list.
    /// </summary>
    public void SetCurrentIndices(byte[] indices)
    {
        for (int i = 0; i < indices.Length; i++)
        {
            if (!pickupPads.ContainsKey(i))
            {
                DebugLog.Error("SetCurrentIndices: pickuppad " + i + " not found in pad configuration");
                continue;
            }
            pickupPads[i].CurrentIndex = indices[i];
        }
    }
   
	/// <summary>
	/// -1 is accepted as the turned-off configuration. Any other id must be below the track's
	/// pickup pad configuration count.
	/// </summary>
	public static bool IsValidConfigId(int trackId, int configId)
	{
		if(configId == -1) return true;
		
		if(!Track.TrackObjectNames.ContainsKey(trackId)) return false;
		
		if(configId >= Track.DataMaps[trackId].GetNumPickupPadConf()) return false;
		
		return true;
	}

    /// <summary>
    /// Builds pads from the scene. On a client it takes every PickupTrigger under the root of the
    /// first object tagged PickupPad; on the server it takes none, so the server result is empty.
    /// Each trigger's padId indexes the track's pad id list to find that pad's data map. Pads
    /// without data get a random fallback only when random is non-null; otherwise they are left
    /// out.
    /// </summary>
    public static PadConfiguration GetPadConfiguration(int trackId, byte configId, int tier, System.Random random)
    {
        PadConfiguration pc = new PadConfiguration();

        PickupTrigger[] pickupPads = new PickupTrigger[0];
        if (!Network.isServer)
        {
            // search locally on maps which are not mirrored on server (mostly training and single player)
            GameObject go = GameObject.FindGameObjectWithTag("PickupPad");

            if(go != null)
            {
                go = go.transform.root.gameObject;
                pickupPads = go.GetComponentsInChildren<PickupTrigger>();
            }
            else
            {
                pickupPads = new PickupTrigger[0];
            }
        }


        Tracks_DataMap trackDataMap = null;

        if (Track.DataMaps.ContainsKey(trackId))
        {
            trackDataMap = Track.DataMaps[trackId];
        }

        int[] pickupPadIds; 

        if (trackDataMap != null)
        {
            // An out-of-range id falls back to configuration 0 with an error, so the switch below
            // only sees valid ids.
            if (configId >= trackDataMap.GetNumPickupPadConf())
            {
                DebugLog.Error("Invalid pickup config id (" + configId + ") passed ... using 0");
                configId = 0;
            }

            // Only ids 0 and 1 are mapped: 1 takes the second list and everything else takes the
            // first.
            switch (configId)
            {
                case 1:
                    pickupPadIds = trackDataMap.GetPickupPadIDsConf2();
                    break;
                case 0:
                default:
                    pickupPadIds = trackDataMap.GetPickupPadIDsConf1();
                    break;
            }


        }
        else
        {
            pickupPadIds = new int[0];
        }

        DebugLog.Info("padconfig (" + trackId + ", " + configId + ") has " + pickupPadIds.Length + " entries");

        foreach (PickupTrigger ptrigger in pickupPads)
        {
            // The first trigger with a given padId wins, and later ones are skipped with a
            // warning.
            if (pc.pickupPads.ContainsKey(ptrigger.padId))
            {
                DebugLog.Warn("multiple padindex " + ptrigger.padId + " found");
                continue;
            }
            bool foundCfg = false;

            if(ptrigger.padId < pickupPadIds.Length)
            {
                // The as-cast yields null when the id maps to another data map type, which then
                // falls through to the fallback below.
                var DM = DataMapping.Instance.GetAssetDataMappingForID(pickupPadIds[ptrigger.padId]) as Pickuppads_DataMap;
                if(DM != null)
                {
                    int[] pickupIDs = DM.GetPickupIDs();
                    int[] pickupCounts = DM.GetAnzahlPickups();
                    bool randomize = DM.GetRandomize();
                    
                    PickupState state = new PickupState(pickupIDs, pickupCounts, tier, randomize);
                    // A randomizing pad starts on a randomly picked item instead of index 0.
                    if (state.random)
                    {
                        state.NextItem();
                    }
                    pc.pickupPads.Add(ptrigger.padId, state);
                    foundCfg = true;
                }
            }

            if (!foundCfg)
            {
                // print warning about missing pickup config
                // ... but not if track was supposed to be without pickuppads
                if (pickupPadIds.Length > 0)
                {
                    DebugLog.Warn("No PickupPad data found for PickupPad " + ptrigger.padId);
                }
                
                if (random == null)
                    continue;
                
                // Random.Next(n) returns 0 to n-1, so numItems ranges from 1 to the number of
                // known pickup types; with 4 types it is 1 to 4. Each fallback item gets one
                // charge and the pad is marked random, but it starts at index 0 because NextItem
                // is not called here.
                int numItems = random.Next(PickupGenerator.GetItemCount())+1;
                int[] pickupIDs = PickupGenerator.GetRandomConfig(numItems);
                int[] pickupCounts = new int[numItems];
                
                for(int i = 0; i < pickupCounts.Length; i++)
                {
                    pickupCounts[i] = 1;
                }
                
                pc.pickupPads.Add(ptrigger.padId, new PickupState(pickupIDs, pickupCounts, tier, true));
            }
        }

        return pc;
    }

    /// <summary>
    /// Builds pads from the track data map alone, without any scene lookup, so it also works where
    /// no PickupTrigger objects exist. Pad ids here are positions in the data map's list, not
    /// trigger padIds. Returns null for ids that IsValidConfigId rejects.
    /// </summary>
    public static PadConfiguration GetPadConfiguration(int trackId, int configId, int tier)
    {
        if(!IsValidConfigId(trackId, configId))
        {
            DebugLog.Error("Invalid parameters passed to GetPadConfiguration ... use IsValidConfigId for pre-checking");
            return null;
        }
		
        PadConfiguration pc = new PadConfiguration();

        if (configId == -1)
        {
			pc.IsPickupTurnedOff = true;
        }
        else
        {
            var trackDataMap = Track.DataMaps[trackId];
            int[] pickupPadIds;

            switch (configId)
            {
                case 1:
                    pickupPadIds = trackDataMap.GetPickupPadIDsConf2();
                    break;
                case 0:
                default:
                    pickupPadIds = trackDataMap.GetPickupPadIDsConf1();
                    break;
            }

            DebugLog.Info("padconfig (" + trackId + ", " + configId + ") has " + pickupPadIds.Length + " entries");

            for (int i = 0; i < pickupPadIds.Length; ++i)
            {
                // A template id of 0 marks an empty slot, so that position gets no pad and leaves
                // a gap in the keys.
                if (pickupPadIds[i] == 0)
					continue;
				
                // This is a direct cast, unlike in the scene-based overload, so a data map of
                // another type throws instead of giving null.
                var dm = (Pickuppads_DataMap)DataMapping.Instance.GetAssetDataMappingForID(pickupPadIds[i]);

                if (dm == null)
                {
                    DebugLog.Error("No pickup pad config found for templateId " + pickupPadIds[i] + " (track: " + trackId + ", pickupConf: " + configId + ")");
                    continue;
                }

                int[] pickupIDs = dm.GetPickupIDs();
                int[] pickupCounts = dm.GetAnzahlPickups();
                bool randomize = dm.GetRandomize();
                
                PickupState state = new PickupState(pickupIDs, pickupCounts, tier, randomize);
                if (state.random)
                {
                    state.NextItem();
                }
                pc.pickupPads.Add(i, state);
            }
        }
        
        return pc;
    }
	
	/// <summary>
    /// Returns a PadConfiguration for training mode
    /// </summary>
    /// <param name="trackId">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="tier">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="PadConfiguration"/>
	/// </returns>
	public static PadConfiguration ForTraining(int trackId, int tier)
	{
		byte rand = 0;
		System.Random random = new System.Random();
		
		if (Track.TrackObjectNames.ContainsKey(trackId))
        {
            if (Track.DataMaps[trackId].GetNumPickupPadConf() >= 1)
            {
                // This picks 0 or 1 even when the track has only one configuration. In that case a
                // 1 is reset to 0 by the clamp in GetPadConfiguration, with an error logged.
                rand = (byte)random.Next(2);
            }
        }
        
		// Passing the Random turns on the random fallback for pads that have no data map entry.
		return GetPadConfiguration(trackId, rand, tier, random);
	}

    /// <summary>
    /// Chooses the config the same way as ForTraining: 0, unless the track has at least one pad
    /// configuration, in which case 0 or 1 at random.
    /// </summary>
    public static PadConfiguration GetRandomPadConfiguration(int trackId, int tier)
    {
        byte rand = 0;
        System.Random random = new System.Random();
        
        if (Track.TrackObjectNames.ContainsKey(trackId))
        {
            if (Track.DataMaps[trackId].GetNumPickupPadConf() >= 1)
            {
                rand = (byte)random.Next(2);
            }
        }
        
        return GetPadConfiguration(trackId, rand, tier, random);
    }

    //creates a special padconfig just for ability testing
    public static PadConfiguration FilledPadConfiguration(int pickupId, int tier)
    {
        PadConfiguration pc = new PadConfiguration();
        
        PickupTrigger[] pickupPads;
        
        GameObject go = GameObject.FindGameObjectWithTag("PickupPad");
        
        if(go != null)
        {
            go = go.transform.root.gameObject;
            pickupPads = go.GetComponentsInChildren<PickupTrigger>();
        }
        else
        {
            pickupPads = new PickupTrigger[0];
        }
        
        
        foreach (PickupTrigger ptrigger in pickupPads)
        {
            if (pc.pickupPads.ContainsKey(ptrigger.padId))
            {
                DebugLog.Error("multiple padindex " + ptrigger.padId + " found");
                continue;
            }
            
            // Every scene pad gets the single requested pickup with 100 charges. With only one
            // item, the random flag always lands on index 0.
            int[] pickupIDs = new int[]{pickupId};
            int[] pickupCounts = new int[]{100};
            
            pc.pickupPads.Add(ptrigger.padId, new PickupState(pickupIDs, pickupCounts, tier, true));
            
        }
        
        return pc;
    }
}
