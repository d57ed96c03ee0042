/*
 * Holds a ship manufacturer's tunable behaviour: how lock-on time and effect lifetime are derived,
 * how heat is clamped, when overheating ends, and what a ship does when it explodes on death. Get
 * is the entry point. It resolves the quirk class named in the manufacturer's data map by
 * reflection, caches that class's constructor per manufacturer ID, and builds a new instance from
 * the data map. The constructor reads numeric settings from the data map's "Name=value" strings
 * through ReadAbilityValue and ParseAbilityValues. Subclasses override the virtual hooks to change
 * behaviour.
 */
using System;
using System.Globalization;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using System.Collections.Generic;
using System.Reflection;
using QRCModuleInterface.Racer;
using UnityEngine;

/// <summary>
/// The default quirk adds damage to ship explosions
/// </summary>
public class DefaultManufacturerQuirk : IManufacturerQuirk {

    protected float radius;
    protected float pushForce;
    protected float eq;
    protected float shieldFactor;
    /// <summary>
    /// One damage value per tier, with index 0 holding tier 1. OnDeathExplosion deals no damage for
    /// tiers outside this list.
    /// </summary>
    protected List<float> damageByTier = new List<float>();
    /// <summary>
    /// Shared by all instances. It maps each manufacturer ID to the constructor chosen for it, so
    /// the type lookup and its error logs happen only once per ID.
    /// </summary>
    private static Dictionary<int, ConstructorInfo> quirks = new Dictionary<int, ConstructorInfo>();

    public DefaultManufacturerQuirk(ShipManufacturer_DataMap datamap)
    {
        // Settings missing from the data map read as 0, so a missing Radius or PushForce gives an
        // explosion with that value at zero.
        radius = ReadAbilityValue(datamap.GetAbilityValues(), "Radius");
        pushForce = ReadAbilityValue(datamap.GetAbilityValues(), "PushForce");
        shieldFactor = ReadAbilityValue(datamap.GetAbilityValues(), "ShieldFactor");
        damageByTier = ParseAbilityValues(datamap.GetAbilityValues2(), "DamageByTier");
    }

    /// <summary>
    /// Used by Get as a fallback. All settings stay zero and damageByTier stays empty, so this
    /// quirk's death explosions deal no damage.
    /// </summary>
    public DefaultManufacturerQuirk() { }

    public float GetEffectiveTargetedLockonTime(int pickupTemplateId)
    {
        // Looks the pickup up by template ID and delegates to the virtual overload, so subclasses
        // only need to override that one.
        return GetEffectiveTargetedLockonTime((Pickups_DataMap)DataMapping.Instance.GetAssetDataMappingForID(pickupTemplateId));
    }

    public virtual float GetEffectiveTargetedLockonTime(Pickups_DataMap pickup)
    {
        return pickup.GetLockonTime();
    }

    public virtual float GetEffectiveLifeTime(float baseLifeTime, int templateID)
    {
        // Returns the lifetime unchanged by default; OTRManufacturerQuirk adds a per-template
        // offset.
        return baseLifeTime;
    }

    public virtual float OnHeatChange(IRacerCooler cooling, float newHeat)
    {
        // Heat at or above the maximum is clamped and sets the overheat flag, which clears only
        // once heat falls to 10% of the maximum. Example: with a maximum of 100, an incoming 130
        // returns 100 and sets the flag. The flag stays set at 50 and clears at 10 or below.
        if (newHeat >= cooling.MaxTemperature)
        {
            newHeat = cooling.MaxTemperature;
            cooling.IsOverHeated = true;
        }
        if (cooling.IsOverHeated && newHeat <= cooling.MaxTemperature * 0.1f)
        {
            cooling.IsOverHeated = false;
        }
        return newHeat;
    }

    public virtual void OnEnergyChange(IRacerEngine engine)
    {
        // do nothing - respects quirk interface contract
    }

    public virtual void OnDeathExplosion(IRacerBase racerBase)
    {
        var tier = racerBase.ShipInfo.Tier;
        // Tier is 1-based. For example, with DamageByTier=10 20 30, tier 2 deals 20 and tier 4
        // deals nothing.
        if (tier > 0 && tier <= damageByTier.Count)
        {
            DoExplosionDamage(racerBase, radius, damageByTier[tier - 1], shieldFactor, pushForce);
        }
    }

    public virtual int GetDeathExplosionId()
    {
        return 160002;
    }

    protected void DoExplosionDamage(IRacerBase racerBase, float expRadius, float baseDamage, float shieldFactor, float basePush)
    {
        // Every racer in the race is checked, not only those found by a physics query.
        var racerBases = racerBase.GameModeInfo.GetSortedRacers();
        var epicenter = racerBase.UnityObject.transform.position;
        foreach (var other in racerBases)
        {
            if (other == racerBase) continue; // Player doesn't get blown up by their own explosion
            var distance = other.UnityObject.transform.position - epicenter;
            // Coarse distance filter with 100 units of slack beyond the radius. CalcDamageEffects
            // then decides the actual damage and may change force through its ref argument.
            if (distance.magnitude < expRadius + 100)
            {
                var impactVector = distance.normalized;
                float force = basePush;
                var damageToApply = AbstractProjectile.CalcDamageEffects(other.UnityObject, baseDamage, ref force, epicenter, expRadius);

                // Racers left with no damage receive no push either.
                if (damageToApply > 0)
                {
                    other.ApplyDamageForce(force * impactVector, epicenter, ForceMode.Impulse, 1.5f);
                    // The damage is credited to the exploding racer and its body ID.
                    other.ApplyDamage(damageToApply, shieldFactor, new DamageSource(racerBase, racerBase.ShipInfo.BodyID));
                }
            }
        }
    }

    /// <summary>
    /// Get the quirk for the ship of the given ID
    /// </summary>
    /// <param name="manufacturerID">Manufacturer ID</param>
    /// <returns>The manufacturer quirk</returns>
    public static DefaultManufacturerQuirk Get(int manufacturerID)
    {
        ConstructorInfo constructorInfo;
        // Looked up on every call, even when the constructor is cached, because each new instance
        // is built from it.
        var datamap = DataMapping.Instance.GetAssetDataMappingForID(manufacturerID) as ShipManufacturer_DataMap;
        // get factory constructor info
        if (quirks.ContainsKey(manufacturerID))
        {
            constructorInfo = quirks[manufacturerID];
        }
        else
        {
            // An invalid ID returns a plain default quirk and is not cached, so the error is
            // logged again on each call.
            if (datamap == null)
            {
                DebugLog.Error("Template ID " + manufacturerID + " is not a valid ship manufacturer ID");
                return new DefaultManufacturerQuirk();
            }
            string className = datamap.GetQuirkClass();
            // An unresolved class name falls back to the default class.
            System.Type type = System.Type.GetType(className);
            if (type == null)
            {
                DebugLog.Error("Manufacturer quirk class '" + className + "' was not found");
                type = typeof(DefaultManufacturerQuirk);
            }
            if (!type.IsSubclassOf(typeof(DefaultManufacturerQuirk)))
            {
                DebugLog.Error("Manufacturer quirk class '" + className + "' is not an AbstractManufacturerQuirk");
                type = typeof(DefaultManufacturerQuirk);
            }

            Type[] argsTypes = new Type[] {
                typeof(ShipManufacturer_DataMap)
            };
            // The chosen class must have a public constructor that takes exactly a
            // ShipManufacturer_DataMap.
            constructorInfo = type.GetConstructor(argsTypes);
            if (constructorInfo == null)
            {
                DebugLog.Error("Manufacturer quirk class '" + className + "' has no constructor that accepts ShipManufacturer_DataMap");
                constructorInfo = typeof(DefaultManufacturerQuirk).GetConstructor(argsTypes);
            }
            quirks[manufacturerID] = constructorInfo;
        }

        // create the Quirk object by given constructor
        object[] args = new object[] {
            datamap,
        };
        // Each call returns a new instance, so per-instance state, such as
        // NitroidManufacturerQuirk's overheat flag, is not shared between callers.
        DefaultManufacturerQuirk quirk = (DefaultManufacturerQuirk)constructorInfo.Invoke(args);
        return quirk;
    }

    protected float ReadAbilityValue(string[] values, string valName)
    {
        foreach (var value in values)
        {
            // Entries have the form Name=value. Splitting into at most two parts keeps any further
            // '=' inside the value.
            var parts = value.Trim().Split("=".ToCharArray(), 2);
            if (parts.Length != 2)
            {
                DebugLog.Warn("Malformed AbilityValue: " + value);
                continue;
            }
            // The first matching entry that parses wins. A matching entry with a bad number is
            // logged and the search continues, and 0 is returned when nothing matches. Example:
            // "PushForce=1,000" reads as 1000, because the invariant culture accepts a comma as
            // the thousands separator.
            if (parts[0] == valName)
            {
                float val;
                // Parsing uses the invariant culture.
                if (!float.TryParse(parts[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                {
                    DebugLog.Warn("Expected float, got: " + parts[1]);
                    continue;
                }
                else
                {
                    return val;
                }
            }
        }
        return 0;
    }

    protected List<float> ParseAbilityValues(string[] values, string valName)
    {
        var result = new List<float>();
        foreach (var value in values)
        {
            var parts = value.Trim().Split("=".ToCharArray(), 2);
            if (parts.Length != 2)
            {
                DebugLog.Warn("Malformed AbilityValue: " + value);
                continue;
            }
            if (parts[0] == valName)
            {
                // The value is a space-separated list; for example, "DamageByTier=10 20 30" gives
                // [10, 20, 30]. Doubled spaces produce empty entries, which are logged and
                // skipped.
                var entries = parts[1].Split(" ".ToCharArray());
                foreach (var entry in entries)
                {
                    float val;
                    if (!float.TryParse(entry, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                    {
                        DebugLog.Warn("Expected float, got: " + entry);
                        continue;
                    }
                    else
                    {
                        result.Add(val);
                    }
                }
                // Only the first entry with a matching name is used. If none matches, the empty
                // list is returned.
                return result;
            }
        }
        return result;
    }
}
