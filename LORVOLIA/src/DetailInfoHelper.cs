/*
 * Derives display statistics for ship parts from the data maps held by the DataMapping singleton.
 * Most sections follow one shape. A public Data method wraps a single part in a one-element list.
 * A public AverageForTier method collects the default part of every ship whose tier matches. Both
 * hand that list to a private Average method, which sums the fields and divides by the count. Some
 * derived values, such as the armor percentages and engine acceleration, come from public helpers
 * that the averages call for each item. Weapon extension methods add damage-per-second values and
 * unit label strings.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LORVOLIA.GameIndependent.Shared.DataMapping;

public static class DetailInfoHelper
{
    #region gameplay feature prediction helper
    /// <summary>
    /// Returns the template IDs of all ships that share the tier of the given body. If the ID does
    /// not resolve to a ship map, tier stays -1, and the -1 check then admits every ship.
    /// </summary>
    public static List<int> GetValidBodyIdsWithTier(int bodyID)
    {
        List<int> ids = new List<int>();

        int tier = -1;
        Ships_DataMap cs = DataMapping.Instance.GetAssetDataMappingForID(bodyID) as Ships_DataMap;
        if (cs != null)
        {
            tier = cs.GetTier();
        }

        List<Ships_DataMap> AllShips = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        foreach (Ships_DataMap ships in AllShips)
        {
            if (ships.GetTier() == tier || tier == -1)
            {
                ids.Add(ships.GetTemplateID());
            }
        }

        return ids;
    }

    /// <summary>
    /// Averages speed divided by time over each gear and rounds the result. The gear times array
    /// must be at least as long as the gear speeds array. Example: speeds {20, 40} and times {2, 4}
    /// give (10 + 10) / 2 = 10.
    /// </summary>
    public static float GetAcceleration(Engine_DataMap engine)
    {
        int[] gearSpeeds = engine.GetGearSpeeds();
        float[] gearTimes = engine.GetGearTimes();

        float sum = 0;
        for (int i = 0; i < gearSpeeds.Length; ++i)
        {
            sum += ((float)gearSpeeds[i] / gearTimes[i]);
        }

        return Mathf.Round(sum / gearSpeeds.Length);
    }

    /// <summary>
    /// Steering left after armor weight, as a percent: 100 / (1 + armorMass / shipMass *
    /// steerInfluence). Example: armor mass 200 on a ship of mass 1000 with influence 0.5 gives 100
    /// / 1.1, about 90.9. When the body filter resolves to no ship, the result is an unchanged 100.
    /// </summary>
    public static float GetArmorSteerPercent(Armor_DataMap armor)
    {
        Ships_DataMap ship = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(armor.GetBodyFilter());
        if (ship != null)
        {
            return 100.0f / (1.0f + ((float)armor.GetMass() / ship.GetMass()) * armor.GetSteerInfluence());
        }
        return 100.0f;
    }

    /// <summary>
    /// Uses the same formula as the steer percent but with the acceleration influence, so heavier
    /// armor or a higher influence pushes the percent toward zero.
    /// </summary>
    public static float GetArmorAccelerationPercent(Armor_DataMap armor)
    {
        Ships_DataMap ship = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(armor.GetBodyFilter());
        if (ship != null)
        {
            return 100.0f / (1.0f + ((float)armor.GetMass() / ship.GetMass()) * armor.GetAccelerationInfluence());
        }
        return 100.0f;
    }

    /// <summary>
    /// Unlike steer and acceleration, slide multiplies rather than divides, so armor raises it
    /// above 100. The example mass ratio of 0.2 with influence 0.5 yields 110.
    /// </summary>
    public static float GetArmorSlidePercent(Armor_DataMap armor)
    {
        Ships_DataMap ship = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(armor.GetBodyFilter());
        if (ship != null)
        {
            return 100.0f * (1.0f + ((float)armor.GetMass() / ship.GetMass()) * armor.GetSlideInfluence());
        }
        return 100.0f;
    }

    /// <summary>
    /// A speed factor of 1.25 reads as 125 percent.
    /// </summary>
    public static float GetBoosterSpeedPercent(Booster_DataMap booster)
    {
        return 100.0f * booster.GetSpeedFactor();
    }

    /// <summary>
    /// Midpoint of the turn range; for example, min 40 and max 60 give 50.
    /// </summary>
    public static float GetMeanTurnSpeed(Engine_DataMap engine)
    {
        return (engine.GetMaxTurn() + engine.GetMinTurn()) / 2.0f;
    }

    /// <summary>
    /// Scales energy per damage by 1000 for display, so 0.025 becomes 25. The shield average later
    /// rounds this scaled value.
    /// </summary>
    public static float GetShieldEfficiency(Shield_DataMap shield)
    {
        return 1000 * (shield.GetEnergyPerDamage());
    }

    /// <summary>
    /// Top speed is the last entry of the gear speed array, which must not be empty.
    /// </summary>
    public static float GetMaxSpeed(Engine_DataMap engine)
    {
        int[] gearSpeeds = engine.GetGearSpeeds();
        return gearSpeeds[gearSpeeds.Length - 1];
    }

    /// <summary>
    /// Tier of the ship that a part is restricted to through its body filter, or -1 when the part
    /// is null or the filter names no ship.
    /// </summary>
    public static int GetTierForPart(IParts_DataMap part)
    {
        if (part != null)
        {
            int shipid = part.GetBodyFilter();
            Ships_DataMap ship = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(shipid);
            return (ship != null ? ship.GetTier() : -1);
        }
        else
        {
            return -1;
        }
    }
    #endregion

    #region basic game info
    /// <summary>
    /// Shared averaging for ship stats; unlike the part averages, it rounds no output.
    /// </summary>
    private static void GetShipAverage(List<Ships_DataMap> datas, out float mass, out float gravityModifier, out float overallRotationStrength)
    {
        mass = 0;
        gravityModifier = 0;
        overallRotationStrength = 0;
        foreach (Ships_DataMap data in datas)
        {
            mass += data.GetMass();
            gravityModifier += data.GetGravityModifier();
            overallRotationStrength += data.GetOverallRotationStrength();
        }
        // Clamping the divisor to 1 keeps an empty list from dividing by zero and leaves every
        // output at zero.
        int count = (datas.Count > 0 ? datas.Count : 1);
        mass /= count;
        gravityModifier /= count;
        overallRotationStrength /= count;
    }

    /// <summary>
    /// Uses a one-element list so that a single ship reports through the same code path as a tier
    /// average.
    /// </summary>
    public static void GetShipData(Ships_DataMap data, out float mass, out float gravityModifier, out float overallRotationStrength)
    {
        GetShipAverage(new List<Ships_DataMap>{ data }, out mass, out gravityModifier, out overallRotationStrength);
    }

    /// <summary>
    /// Averages every ship whose tier equals the argument; a tier with no ships yields zeros.
    /// </summary>
    public static void GetShipAverageForTier(int tier, out float mass, out float gravityModifier, out float overallRotationStrength)
    {
        List<Ships_DataMap> shiplist = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        List<Ships_DataMap> filtered = new List<Ships_DataMap>();
        foreach(Ships_DataMap ship in shiplist)
        {
            if (ship.GetTier() == tier)
            {
                filtered.Add(ship);
            }
        }

        GetShipAverage(filtered, out mass, out gravityModifier, out overallRotationStrength);
    }
    #endregion

    #region shield info
    /// <summary>
    /// Sums the 1000-scaled efficiency of each shield and rounds the mean to a whole number.
    /// </summary>
    private static void GetShieldAverage(List<Shield_DataMap> datas, out float energyPerDamage)
    {
        energyPerDamage = 0;
        foreach (Shield_DataMap data in datas)
        {
            energyPerDamage += DetailInfoHelper.GetShieldEfficiency(data);
        }
        int count = (datas.Count > 0 ? datas.Count : 1);
        energyPerDamage = Mathf.Round(energyPerDamage / (float)count);
    }

    public static void GetShieldData(Shield_DataMap data, out float energyPerDamage)
    {
        GetShieldAverage(new List<Shield_DataMap>{ data }, out energyPerDamage);
    }

    /// <summary>
    /// Collects each matching ship's default shield, so a shield used as the default by several
    /// ships is counted once per ship and weighs more in the mean. The explicit cast requires each
    /// default shield ID to map to a shield.
    /// </summary>
    public static void GetShieldAverageForTier(int tier, out float energyPerDamage)
    {
        List<Ships_DataMap> shiplist = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        List<Shield_DataMap> shieldList = new List<Shield_DataMap>();
        foreach (Ships_DataMap ship in shiplist)
        {
            if (ship.GetTier() == tier)
            {
                shieldList.Add((Shield_DataMap)DataMapping.Instance.GetAssetDataMappingForID(ship.GetDefaultShields()));
            }
        }

        GetShieldAverage(shieldList, out energyPerDamage);
    }
    #endregion

    #region armor info
    /// <summary>
    /// Armor value is rounded after averaging, while mass and the three percentages keep their
    /// fractions. Each percentage is computed per armor against that armor's own body-filter ship
    /// before averaging.
    /// </summary>
    private static void GetArmorAverage(List<Armor_DataMap> datas, out float armor, out float mass, out float rotation, out float acceleration, out float slide)
    {
        armor = 0;
        mass = 0;
        rotation = 0;
        acceleration = 0;
        slide = 0;
        foreach (Armor_DataMap data in datas)
        {
            armor += data.GetArmorValue();
            mass += data.GetMass();
            rotation += GetArmorSteerPercent(data);
            acceleration += GetArmorAccelerationPercent(data);
            slide += GetArmorSlidePercent(data);
        }
        int count = (datas.Count > 0 ? datas.Count : 1);
        armor = Mathf.Round(armor / (float)count);
        mass /= (float)count;
        rotation /= (float)count;
        acceleration /= (float)count;
        slide /= (float)count;
    }

    public static void GetArmorData(Armor_DataMap data, out float armor, out float mass, out float rotation, out float acceleration, out float slide)
    {
        GetArmorAverage(new List<Armor_DataMap> { data }, out armor, out mass, out rotation, out acceleration, out slide);
    }

    /// <summary>
    /// Uses the same per-ship gathering as the shield tier average, taking each ship's default
    /// armor.
    /// </summary>
    public static void GetArmorAverageForTier(int tier, out float armor, out float mass, out float rotation, out float acceleration, out float slide)
    {
        List<Ships_DataMap> shiplist = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        List<Armor_DataMap> armorList = new List<Armor_DataMap>();
        foreach (Ships_DataMap ship in shiplist)
        {
            if (ship.GetTier() == tier)
            {
                armorList.Add((Armor_DataMap)DataMapping.Instance.GetAssetDataMappingForID(ship.GetDefaultArmor()));
            }
        }

        GetArmorAverage(armorList, out armor, out mass, out rotation, out acceleration, out slide);
    }

    #endregion

    #region engine info
    /// <summary>
    /// Energy, acceleration, speed and rotation are rounded after averaging; charge speed keeps its
    /// fraction. Acceleration is already rounded per engine by GetAcceleration, so it is rounded
    /// twice.
    /// </summary>
    private static void GetEngineAverage(List<Engine_DataMap> datas, out float energy, out float chargeSpeed, out float accel, out float speed, out float rotation)
    {
        energy = 0;
        chargeSpeed = 0;
        accel = 0;
        speed = 0;
        rotation = 0;
        foreach (Engine_DataMap data in datas)
        {
            energy += data.GetEnergyPool();
            chargeSpeed += data.GetChargeSpeed();
            accel += GetAcceleration(data);
            // Example: a top gear of 50 becomes 180.
            speed += (DetailInfoHelper.GetMaxSpeed(data) * 3.6f); // km/h conversion
            rotation += GetMeanTurnSpeed(data);
        }
        int count = (datas.Count > 0 ? datas.Count : 1);
        energy = Mathf.Round(energy / (float)count);
        chargeSpeed /= (float)count;
        accel = Mathf.Round(accel / (float)count);
        speed = Mathf.Round(speed / (float)count);
        rotation = Mathf.Round(rotation / (float)count);
    }

    public static void GetEngineData(Engine_DataMap data, out float energy, out float chargeSpeed, out float accel, out float speed, out float rotation)
    {
        GetEngineAverage(new List<Engine_DataMap> { data }, out energy, out chargeSpeed, out accel, out speed, out rotation);
    }

    /// <summary>
    /// Averages the default engine of each ship in the tier.
    /// </summary>
    public static void GetEngineAverageForTier(int tier, out float energy, out float chargeSpeed, out float accel, out float speed, out float rotation)
    {
        List<Ships_DataMap> shiplist = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        List<Engine_DataMap> engineList = new List<Engine_DataMap>();
        foreach (Ships_DataMap ship in shiplist)
        {
            if (ship.GetTier() == tier)
            {
                engineList.Add((Engine_DataMap)DataMapping.Instance.GetAssetDataMappingForID(ship.GetDefaultEngine()));
            }
        }

        GetEngineAverage(engineList, out energy, out chargeSpeed, out accel, out speed, out rotation);
    }

    #endregion

    #region booster info
    /// <summary>
    /// All four outputs are rounded. Speed is the percent form from GetBoosterSpeedPercent, while
    /// force is the raw factor.
    /// </summary>
    private static void GetBoosterAverage(List<Booster_DataMap> datas, out float force, out float speed, out float heatPerSecond, out float energyPerSecond)
    {
        force = 0;
        speed = 0;
        heatPerSecond = 0;
        energyPerSecond = 0;
        foreach (Booster_DataMap data in datas)
        {
            force += data.GetForceFactor();
            speed += GetBoosterSpeedPercent(data);
            heatPerSecond += data.GetHeatPerSecond();
            energyPerSecond += data.GetEnergyPerSecond();
        }
        int count = (datas.Count > 0 ? datas.Count : 1);
        force = Mathf.Round(force / count);
        speed = Mathf.Round(speed / (float)count);
        heatPerSecond = Mathf.Round(heatPerSecond / (float)count);
        energyPerSecond = Mathf.Round(energyPerSecond / (float)count);
    }

    public static void GetBoosterData(Booster_DataMap data, out float force, out float speed, out float heatPerSecond, out float energyPerSecond)
    {
        GetBoosterAverage(new List<Booster_DataMap> { data }, out force, out speed, out heatPerSecond, out energyPerSecond);
    }

    public static void GetBoosterAverageForTier(int tier, out float force, out float speed, out float heatPerSecond, out float energyPerSecond)
    {
        List<Ships_DataMap> shiplist = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        List<Booster_DataMap> boosterList = new List<Booster_DataMap>();
        foreach (Ships_DataMap ship in shiplist)
        {
            if (ship.GetTier() == tier)
            {
                boosterList.Add((Booster_DataMap)DataMapping.Instance.GetAssetDataMappingForID(ship.GetDefaultBooster()));
            }
        }

        GetBoosterAverage(boosterList, out force, out speed, out heatPerSecond, out energyPerSecond);
    }
    #endregion

    #region cooler info
    /// <summary>
    /// Only the maximum temperature is rounded; cooling per second and delay keep their fractions.
    /// </summary>
    private static void GetCoolerAverage(List<Cooler_DataMap> datas, out float cooling, out float temp, out float delay)
    {
        cooling = 0;
        temp = 0;
        delay = 0;
        foreach (Cooler_DataMap data in datas)
        {
            cooling += data.GetCoolingPerSecond();
            temp += data.GetMaxTemperature();
            delay += data.GetCoolingDelay();
        }
        int count = (datas.Count > 0 ? datas.Count : 1);
        cooling = cooling / (float)count;
        temp = Mathf.Round(temp / (float)count);
        delay = delay / (float)count;
    }

    public static void GetCoolerData(Cooler_DataMap data, out float cooling, out float temp, out float delay)
    {
        GetCoolerAverage(new List<Cooler_DataMap> { data }, out cooling, out temp, out delay);
    }

    public static void GetCoolerAverageForTier(int tier, out float cooling, out float temp, out float delay)
    {
        List<Ships_DataMap> shiplist = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        List<Cooler_DataMap> coolerList = new List<Cooler_DataMap>();
        foreach (Ships_DataMap ship in shiplist)
        {
            if (ship.GetTier() == tier)
            {
                coolerList.Add((Cooler_DataMap)DataMapping.Instance.GetAssetDataMappingForID(ship.GetDefaultCooler()));
            }
        }

        GetCoolerAverage(coolerList, out cooling, out temp, out delay);
    }
    #endregion

    #region weapon info
    /// <summary>
    /// No output is rounded. Shield damage per weapon is damage times the shield multiplier without
    /// the projectile count, unlike GetTotalShieldDamage.
    /// </summary>
    private static void GetWeaponAverage(List<PrimaryWeapons_DataMap> datas, out float spread, out float heatup, out float damageArmor, out float damageShield, out float firerate)
    {
        spread = 0;
        heatup = 0;
        damageArmor = 0;
        damageShield = 0;
        firerate = 0;
        foreach (PrimaryWeapons_DataMap data in datas)
        {
            spread += data.GetSpread();
            heatup += data.GetTemperatursteigerung();
            damageArmor += data.GetDamage();
            damageShield += (data.GetDamage() * data.GetShieldMultiplicator());
            firerate += data.GetSchussfrequenz();
        }
        int count = (datas.Count > 0 ? datas.Count : 1);
        spread = spread / (float)count;
        heatup = heatup / (float)count;
        damageArmor = damageArmor / (float)count;
        damageShield = damageShield / (float)count;
        firerate = firerate / (float)count;
    }

    public static void GetWeaponData(PrimaryWeapons_DataMap data, out float spread, out float heatup, out float damageArmor, out float damageShield, out float firerate)
    {
        GetWeaponAverage(new List<PrimaryWeapons_DataMap> { data }, out spread, out heatup, out damageArmor, out damageShield, out firerate);
    }

    /// <summary>
    /// Averages the default primary weapon of each ship in the tier.
    /// </summary>
    public static void GetWeaponAverageForTier(int tier, out float spread, out float heatup, out float damageArmor, out float damageShield, out float firerate)
    {
        List<Ships_DataMap> shiplist = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
        List<PrimaryWeapons_DataMap> weaponList = new List<PrimaryWeapons_DataMap>();
        foreach (Ships_DataMap ship in shiplist)
        {
            if (ship.GetTier() == tier)
            {
                weaponList.Add((PrimaryWeapons_DataMap)DataMapping.Instance.GetAssetDataMappingForID(ship.GetDefaultWeapon()));
            }
        }

        GetWeaponAverage(weaponList, out spread, out heatup, out damageArmor, out damageShield, out firerate);
    }

    /// <summary>
    /// Damage of one shot summed across all its projectiles; for example, 10 damage with 3
    /// projectiles gives 30.
    /// </summary>
    public static float GetTotalArmorDamage(this PrimaryWeapons_DataMap data)
    {
        return data.GetDamage() * data.GetProjectileNumber();
    }

    /// <summary>
    /// Hitpoint label, suffixed with /s for beams, because GetArmorDPS treats beam damage as a
    /// per-second value.
    /// </summary>
    public static string GetArmorDamageString(this PrimaryWeapons_DataMap data)
    {
        return LORVOLIA.GameIndependent.Shared.Lang.Lv.Get("LV_HITPOINT", null) + (data.IsBeam() ? "/s" : string.Empty);
    }

    /// <summary>
    /// Identical to the armor damage label, since shield damage shares the hitpoint unit.
    /// </summary>
    public static string GetShieldDamageString(this PrimaryWeapons_DataMap data)
    {
        return LORVOLIA.GameIndependent.Shared.Lang.Lv.Get("LV_HITPOINT", null) + (data.IsBeam() ? "/s" : string.Empty);
    }

    /// <summary>
    /// DPS values are per second for every weapon type, so the suffix is unconditional.
    /// </summary>
    public static string GetArmorDPSString(this PrimaryWeapons_DataMap data)
    {
        return LORVOLIA.GameIndependent.Shared.Lang.Lv.Get("LV_HITPOINT", null) + "/s";
    }

    public static string GetShieldDPSString(this PrimaryWeapons_DataMap data)
    {
        return LORVOLIA.GameIndependent.Shared.Lang.Lv.Get("LV_HITPOINT", null) + "/s";
    }

    /// <summary>
    /// Fire rate is in shots per minute, which is why the DPS methods divide it by 60.
    /// </summary>
    public static string GetFireRateString(this PrimaryWeapons_DataMap data)
    {
        return LORVOLIA.GameIndependent.Shared.Lang.Lv.Get("LV_PER_MINUTE", null).ToString();
    }

    /// <summary>
    /// Total armor damage scaled by the shield multiplier; for example, 30 times 1.5 gives 45.
    /// </summary>
    public static float GetTotalShieldDamage(this PrimaryWeapons_DataMap data)
    {
        return data.GetTotalArmorDamage() * data.GetShieldMultiplicator();
    }

    /// <summary>
    /// Beams return their total damage directly as a per-second value. Other weapons convert the
    /// per-minute fire rate to per second and multiply. Example: 600 per minute and 30 total damage
    /// give 10 * 30 = 300.
    /// </summary>
    public static float GetArmorDPS(this PrimaryWeapons_DataMap data)
    {
        float roundsDamage = data.GetTotalArmorDamage();
        return (data.IsBeam() ? roundsDamage : data.GetSchussfrequenz() / 60.0f * roundsDamage);
    }

    /// <summary>
    /// Applies the same per-second rule as GetArmorDPS to the shield-scaled total.
    /// </summary>
    public static float GetShieldDPS(this PrimaryWeapons_DataMap data)
    {
        float roundsDamage = data.GetTotalShieldDamage();
        return (data.IsBeam() ? roundsDamage : data.GetSchussfrequenz() / 60.0f * roundsDamage);
    }

    /// <summary>
    /// Heat unit, shown per second for beams, as with the damage labels.
    /// </summary>
    public static string GetHeatString(this PrimaryWeapons_DataMap data)
    {
        return ("°C" + (data.IsBeam() ? "/s" : string.Empty));
    }

    /// <summary>
    /// Uses an exact, case-sensitive match on the weapon class string, so only that one class
    /// counts as a beam. IsShotgun instead accepts any class containing its text.
    /// </summary>
    public static bool IsBeam(this PrimaryWeapons_DataMap data)
    {
        return data.GetWaffengattung().Equals("BEAM_STATIC");
    }

    public static bool IsShotgun(this PrimaryWeapons_DataMap data)
    {
        return data.GetWaffengattung().Contains("SHOTGUN");
    }
    #endregion

    #region ammo info
    /// <summary>
    /// Display colors for each ammo kind, given as 0 to 255 channel values divided by 255 to fit
    /// Unity's 0 to 1 range.
    /// </summary>
    private static readonly Color AMMO_ION_COLOR = new Color(17.0f / 255.0f, 95.0f / 255.0f, 255.0f / 255.0f);
    private static readonly Color AMMO_LASER_COLOR = new Color(255.0f / 255.0f, 34.0f / 255.0f, 34.0f / 255.0f);
    private static readonly Color AMMO_PROJECTILE_COLOR = new Color(255.0f / 255.0f, 200.0f / 255.0f, 10.0f / 255.0f);

    /// <summary>
    /// Looks up the weapon's ammo map and picks a color by the suffix of its object name, checked
    /// in the order ion, laser, projectile. A name with none of these suffixes returns the default
    /// Color, with all channels zero.
    /// </summary>
    public static Color GetAmmoColor(this PrimaryWeapons_DataMap data)
    {
        Projectile_DataMap ammo = DataMapping.Instance.GetAssetDataMappingForID(data.GetMunitionstyp()) as Projectile_DataMap;
        if (ammo.GetObjectName().EndsWith("_Ion"))
        {
            return AMMO_ION_COLOR;
        }
        else
        if (ammo.GetObjectName().EndsWith("_Laser"))
        {
            return AMMO_LASER_COLOR;
        }
        else
        if (ammo.GetObjectName().EndsWith("_Projectile"))
        {
            return AMMO_PROJECTILE_COLOR;
        }

        return new Color();
    }



    #endregion
}
