/*
 * Replaces the heat and death hooks for one manufacturer. OnHeatChange tracks, per quirk instance,
 * whether heat has reached the maximum, and fires a NITROID_OVERHEAT_CHANGED racer event on each
 * change, on clients only. Once heat passes the maximum times HeatRatio, the racer dies and heat
 * resets to 0. Unlike the default hook, it neither clamps heat nor sets IsOverHeated. Death
 * explosions use the base damage settings with their own explosion ID. The class carries private
 * copies of the ability parsers, and its own constructor uses them to read HeatRatio.
 */
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using System.Collections.Generic;
using System.Globalization;
using QRCModuleInterface.Racer;
using UnityEngine;

/// <summary>
/// Manufacturer quirk specific to Nitroid bodies
/// When the ship is overheated for too long, the racer will spontaneously combust.
/// </summary>
public class NitroidManufacturerQuirk : DefaultManufacturerQuirk
{
    private float heatRatio;
    /// <summary>
    /// Remembers the last reported state, so events fire only on transitions and not on every heat
    /// change.
    /// </summary>
    private bool overHeating = false;

    public NitroidManufacturerQuirk(ShipManufacturer_DataMap datamap) : base(datamap)
    {
        heatRatio = ReadAbilityValue(datamap.GetAbilityValues(), "HeatRatio");
    }

    public override float OnHeatChange(IRacerCooler cooling, float newHeat)
    {
        // The cooler must be an ACoolingSystemPart, which is how this method reaches the racer.
        var racer = ((ACoolingSystemPart)cooling).Racer;
        if (newHeat >= cooling.MaxTemperature)
        {
            // Start overheat flames
            if (!overHeating)
            {
                overHeating = true;
                // Raised only where Network.isServer is false, with a Hashtable payload whose
                // "Enabled" key holds the new state.
                if (!Network.isServer)
                {
                    var tmp = new System.Collections.Hashtable();
                    tmp.Add("Enabled", true);
                    racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.NITROID_OVERHEAT_CHANGED, tmp);
                }
            }
        }
        else if (overHeating)
        {
            // Heat dropping below the maximum ends the flames. The flag is also cleared on the
            // server, just without the event.
            overHeating = false;
            if (!Network.isServer)
            {
                var tmp = new System.Collections.Hashtable();
                tmp.Add("Enabled", false);
                racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.NITROID_OVERHEAT_CHANGED, tmp);
            }
        }

        // Let the body explode when staying to long in the overheat zone
        if (newHeat > cooling.MaxTemperature * heatRatio)
        {
            // Example: a maximum of 100 with HeatRatio 1.5 kills above 150, while heat between 100
            // and 150 only shows flames. A missing HeatRatio reads as 0, so any heat above 0
            // kills.
            newHeat = 0;
            racer.Die(new DamageSource("overheat"));
        }
        return newHeat;
    }

    /// <summary>
    /// Uses the same tier-indexed damage as the base; only GetDeathExplosionId differs.
    /// </summary>
    public override void OnDeathExplosion(IRacerBase racerBase)
    {
        var tier = racerBase.ShipInfo.Tier;
        if (tier > 0 && tier <= damageByTier.Count)
        {
            DoExplosionDamage(racerBase, radius, damageByTier[tier - 1], shieldFactor, pushForce);
        }
    }

    public override int GetDeathExplosionId()
    {
        return 160101;
    }

    /// <summary>
    /// Hides the base ReadAbilityValue with identical parsing. The base constructor still uses the
    /// base version for its own settings.
    /// </summary>
    private float ReadAbilityValue(string[] values, string valName)
    {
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
                float val;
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

    /// <summary>
    /// Same first-match, space-separated list parsing as the base version.
    /// </summary>
    private List<float> ParseAbilityValues(string[] values, string valName)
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
                return result;
            }
        }
        return result;
    }
}
