/*
 * On the first use of the class, this builds a registry from pickup template ids to the (int, int)
 * constructors of the types named in the Pickups data maps. Pickups are then created through that
 * registry, and it also draws random distinct template ids for pad setups.
 */
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public static class PickupGenerator
{
    private static Dictionary<int, ConstructorInfo> pickups;

    private static Random random;
    
    static PickupGenerator()
    {
        var dataMaps = DataMapping.Instance.GetAllDataMapsForType<Pickups_DataMap>();

        pickups = new Dictionary<int, ConstructorInfo>();
        
        foreach (var pdm in dataMaps)
        {
            // Each entry has its own try, so a failing entry, such as a repeated template id, is
            // logged and the rest still load.
            try
            {
                var t = Type.GetType(pdm.GetTypeName());
                if (t == null)
                {
                    DebugLog.Error("Couldn't find pickup type '"+pdm.GetTypeName()+"'.");
                    continue;
                }
                
                var c = t.GetConstructor(new Type[] {typeof(int), typeof(int)});
                pickups.Add(pdm.GetTemplateID(), c);
            }
            catch (Exception ex)
            {
                DebugLog.Error("Could not initialise PickupGenerator", ex);
            }
        }
    }

    public static AbstractPickup GetItem(int id, int tier)
    {
        if (!pickups.ContainsKey(id))
        {
            DebugLog.Error("Unknown pickup id received: "+id);
            return null;
        }
        // The constructor receives the template id and the tier, in that order.
        return (AbstractPickup) pickups[id].Invoke(new object[] {id, tier});
    }

    public static int[] GetRandomConfig(int count)
    {
        if (random == null)
        {
            random = new Random();
        }
        int[] config = new int[count];
        // Ids are drawn without replacement. The count is capped at the number of known pickups,
        // but the array keeps the requested length: asking for 5 with 3 known fills three slots
        // and leaves two at 0.
        count = Math.Min(count, pickups.Count);
        List<int> keys = new List<int>();
        foreach (int key in pickups.Keys)
        {
            keys.Add(key);
        }
        for (int i = 0; i < count; i++)
        {
            int j = random.Next(keys.Count);
            config[i] = keys[j];
            keys.RemoveAt(j);
        }
        return config;
    }

    public static int GetItemCount()
    {
        return pickups.Count;
    }
}
