/*
 * Changes lock-on times and lifetimes per pickup template. The constructor reads two tables from
 * the data map: lock-on offsets from the first ability value array and lifetime offsets from the
 * second, each as "templateID=offset" entries. The overrides add the matching offset to the base
 * value, or return it unchanged when there is none. The same arrays also feed the base
 * constructor, which reads named settings and DamageByTier from them.
 */
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface.Racer;
using System.Collections.Generic;
using System.Globalization;

///<summary>
/// Adds per-pickup modifiers to lock-on times and effect lifetimes.
/// </summary>
public class OTRManufacturerQuirk : DefaultManufacturerQuirk
{
    private Dictionary<int, float> lockonModifiers = new Dictionary<int, float>();
    private Dictionary<int, float> lifetimeModifiers = new Dictionary<int, float>();

    /// <summary>
    /// Create a new ship manufacturer.
    /// </summary>
    public OTRManufacturerQuirk(ShipManufacturer_DataMap datamap) : base(datamap)
    {
        // Entries with non-integer keys, such as the named settings the base constructor reads,
        // are logged and skipped here.
        ParseAbilityValues(datamap.GetAbilityValues(), ref lockonModifiers);
        ParseAbilityValues(datamap.GetAbilityValues2(), ref lifetimeModifiers);
    }

    public override float GetEffectiveTargetedLockonTime(Pickups_DataMap pickup)
    {
        int id = pickup.GetTemplateID();
        if (lockonModifiers.ContainsKey(id))
        {
            // Example: a lock-on time of 2 with an entry of -0.5 for this template gives 1.5.
            return pickup.GetLockonTime() + lockonModifiers[id];
        }
        return pickup.GetLockonTime();
    }

    public override float GetEffectiveLifeTime(float baseLockOnTime, int templateID)
    {
        if (lifetimeModifiers.ContainsKey(templateID))
        {
            return baseLockOnTime + lifetimeModifiers[templateID];
        }
        return baseLockOnTime;
    }

    private void ParseAbilityValues(string[] values, ref Dictionary<int, float> dict)
    {
        foreach (var value in values)
        {
            var parts = value.Trim().Split("=".ToCharArray(), 2);
            if (parts.Length != 2)
            {
                DebugLog.Warn("Malformed AbilityValue: " + value);
                continue;
            }
            int entryId;
            // int.TryParse here uses the current culture, while the float value uses the invariant
            // culture without thousands separators.
            if (!int.TryParse(parts[0], out entryId))
            {
                DebugLog.Warn("Expected int, got: " + parts[0]);
                continue;
            }
            float val;
            if (!float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
            {
                DebugLog.Warn("Expected float, got: " + parts[1]);
                continue;
            }
            else
            {
                // Add throws on a repeated template ID, which makes construction fail.
                dict.Add(entryId, val);
            }
        }
    }
}
