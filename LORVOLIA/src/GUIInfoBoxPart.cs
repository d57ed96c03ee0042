/*
 * Fills a list of attribute rows that describe one ship part or a whole ship configuration, each
 * row showing a value beside a bar scaled against comparable parts. SetPart and SetShipConfig hide
 * the window for null input; otherwise they hide every row, reset the shared propIndex cursor and
 * call a per-type Show*Props method. Each of those scans all data maps of its type whose body
 * filter is among the valid body IDs to find a minimum and maximum. It then calls ShowProperty,
 * which writes into the next row and advances the cursor.
 */
using UnityEngine;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;


public class GUIInfoBoxPart : AbstractGUIWindow
{
    /// <summary>
    /// Localisation key whose text is appended as the hit point unit in the shield, armor and
    /// weapon damage rows.
    /// </summary>
    protected const string HITPOINTLV = "LV_HITPOINT";
    
    public UILabel titleLabel;
    /// <summary>
    /// Rows are filled in call order by ShowProperty, and the array length caps how many attributes
    /// can appear. It must be assigned, because HideAllProperties iterates it without a null check.
    /// </summary>
    public InfoBoxAttributeEntry[] properties;
    /// <summary>
    /// Optional. SetShipConfig activates its limit and SetPart deactivates it.
    /// </summary>
    public UILimitOffset offsetForWeapons;

	/// <summary>
	/// Index of the next row to fill. It is shared by all ShowProperty overloads and reset to 0 at
	/// the start of every SetProperties.
	/// </summary>
	protected int propIndex = 0;
	protected static readonly Color DEFAULT_ICON_COLOR = Color.white;

    /// <summary>
    /// Sets initialised with no check of the serialized fields. SetPart and SetShipConfig return
    /// early until this has run.
    /// </summary>
    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();
        initialised = true;
    }
	
	protected override void DisConnectEventHandlers()
	{
	}
	
	protected override void ConnectEventHandlers()
	{
		DisConnectEventHandlers();
	}
	
	public void SetOffsetEnabled(bool state)
	{
		if(offsetForWeapons != null)
		{
			offsetForWeapons.condition = state ? UILimitOffset.LimitActivation.Active : UILimitOffset.LimitActivation.Deactivated;
		}
	}
	
	public void SetPart(IParts_DataMap part)
	{
        if (initialised == false)
        {
            return;
        }
        else if (part == null)
        {
            SetWindowVisible(false);
            return;
        }
        
		SetWindowVisible(true);
		SetProperties(part);
		initialiseLVs();
		SetOffsetEnabled(false);
	}
	
    public void SetShipConfig(IShipConfigInfo info)
    {
        if (initialised == false)
        {
            return;
        }
        else if (info == null)
        {
            SetWindowVisible(false);
            return;
        }
        
        SetWindowVisible(true);
        SetProperties(info);
        initialiseLVs();
		SetOffsetEnabled(true);
    }
    
    /// <summary>
    /// Dispatches on the runtime type of the part. Engine, cooler and armor get their full row
    /// sets, and a type matching none of the branches leaves every row hidden. data must not be
    /// null, which SetPart guarantees.
    /// </summary>
    protected virtual void SetProperties(IParts_DataMap data)
	{
		HideAllProperties();
		propIndex = 0;
		
		if(titleLabel != null) titleLabel.name = data.GetLV();
		
		// Only parts whose body filter appears in this list contribute to the minimum and maximum
		// of each bar.
		var validBodies = DetailInfoHelper.GetValidBodyIdsWithTier(data.GetBodyFilter());
		
		if(data is Engine_DataMap)
		{
			ShowEngineProps(data as Engine_DataMap, validBodies, true);
		}
		else if(data is Shield_DataMap)
		{
			ShowShieldProps(data as Shield_DataMap, validBodies);
		}
		else if(data is Booster_DataMap)
		{
			ShowBoosterProps(data as Booster_DataMap, validBodies);
		}
		else if(data is Cooler_DataMap)
		{
			ShowCoolerProps(data as Cooler_DataMap, validBodies, true);
		}
		else if(data is Armor_DataMap)
		{
			ShowArmorProps(data as Armor_DataMap, validBodies, true);
		}
		else if(data is PrimaryWeapons_DataMap)
		{
			ShowWeaponProps(data as PrimaryWeapons_DataMap, validBodies);
		}
	}
	
	/// <summary>
	/// Shows compact engine, cooler and armor rows followed by the shield row, in that order. Each
	/// ID must resolve to a map of the cast type: another type makes the cast throw, and a null
	/// body fails at GetLV.
	/// </summary>
	protected virtual void SetProperties(IShipConfigInfo data)
	{
		HideAllProperties();
		propIndex = 0;
		
		var body = (Ships_DataMap) DataMapping.Instance.GetAssetDataMappingForID(data.BodyID);
		var engine = (Engine_DataMap) DataMapping.Instance.GetAssetDataMappingForID(data.EngineID);
		var cooler = (Cooler_DataMap) DataMapping.Instance.GetAssetDataMappingForID(data.CoolerID);
		var armor = (Armor_DataMap) DataMapping.Instance.GetAssetDataMappingForID(data.ArmorID);
		var shield = (Shield_DataMap) DataMapping.Instance.GetAssetDataMappingForID(data.ShieldID);
		
		if(titleLabel != null) titleLabel.name = body.GetLV();
		
		var validBodies = DetailInfoHelper.GetValidBodyIdsWithTier(data.BodyID);
		
		ShowEngineProps(engine, validBodies, false);
		ShowCoolerProps(cooler, validBodies, false);
		ShowArmorProps(armor, validBodies, false);
		ShowShieldProps(shield, validBodies);
	}
	
	public virtual void HideAllProperties()
	{
		foreach(var property in properties)
		{
			if(property != null) property.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Row without a bar. The cursor advances even when the slot is missing or null, so later rows
	/// keep their positions and any attribute past the array length is dropped.
	/// </summary>
	protected void ShowProperty(string name, string valueText, Color color)
	{
		if(properties.Length > propIndex && properties[propIndex] != null)
			properties[propIndex].FillWith(name, color, valueText);
		
		propIndex++;
	}
	
	protected void ShowProperty(string name, string valueText, float newValue, float minValue, float maxValue)
	{
		ShowProperty(name, valueText, newValue, minValue, maxValue, DEFAULT_ICON_COLOR);
	}
	
	/// <summary>
	/// The row receives newValue together with minValue and maxValue, and the cursor advances under
	/// the same rule as the text-only overload.
	/// </summary>
	protected void ShowProperty(string name, string valueText, float newValue, float minValue, float maxValue, Color color)
	{
		if(properties.Length > propIndex && properties[propIndex] != null)
			properties[propIndex].FillWith(name, color, valueText, newValue, minValue, maxValue);
		
		propIndex++;
	}

	// Available infobox properties
	protected void ShowShieldProps(Shield_DataMap newData, System.Collections.Generic.List<int> boundsBodyIDs)
	{
		// Minimums start at 10000000 and maximums at 0, so the first matching map replaces both.
		// If no map matches, the bounds keep these values.
		float minShieldEnergy = 10000000;
		float maxShieldEnergy = 0;
		
		var shieldMaps = DataMapping.Instance.GetAllDataMapsForType<Shield_DataMap>();
		foreach(var shield in shieldMaps)
		{
			if(!boundsBodyIDs.Contains(shield.GetBodyFilter()))
				continue;
			
			minShieldEnergy = Mathf.Min(minShieldEnergy, DetailInfoHelper.GetShieldEfficiency(shield));
			maxShieldEnergy = Mathf.Max(maxShieldEnergy, DetailInfoHelper.GetShieldEfficiency(shield));
		}
		
		// Efficiency is divided by 1000 for both the text and the bar. Unlike most rows, the lower
		// bound is the true minimum without the 0.8 factor. Example: efficiency 3500 gives the
		// text 3.50 MJ/ plus the hit point unit, with bar value 3.5.
		ShowProperty("shield", 
					(DetailInfoHelper.GetShieldEfficiency(newData) / 1000f).ToString("0.00") + 
					" MJ/" + Lv.Get(HITPOINTLV).ToString(),
					DetailInfoHelper.GetShieldEfficiency(newData) / 1000f, minShieldEnergy / 1000f, maxShieldEnergy / 1000f);
	}
	
	/// <summary>
	/// Armor always gets its value row, and full adds mass and the three influence percentages.
	/// Lower bounds are 0.8 times the smallest matching value, so armor values from 100 to 300 give
	/// a bar from 80 to 300.
	/// </summary>
	protected void ShowArmorProps(Armor_DataMap newData, System.Collections.Generic.List<int> boundsBodyIDs, bool full)
	{
		float minArmor = 10000000;
		float minMass = 10000000;
		float minSteer = 10000000;
		float minAccel = 10000000;
		
		float maxArmor = 0;
		float maxMass = 0;
		float maxSlide = 0;
		
		var armorMaps = DataMapping.Instance.GetAllDataMapsForType<Armor_DataMap>();
		foreach(var armor in armorMaps)
		{
			if(!boundsBodyIDs.Contains(armor.GetBodyFilter()))
				continue;
			
			minArmor = Mathf.Min(minArmor, armor.GetArmorValue());
			minMass = Mathf.Min(minMass, armor.GetMass());
			minSteer = Mathf.Min(minSteer, DetailInfoHelper.GetArmorSteerPercent(armor));
			minAccel = Mathf.Min(minAccel, DetailInfoHelper.GetArmorAccelerationPercent(armor));
			
			maxArmor = Mathf.Max(maxArmor, armor.GetArmorValue());
			maxMass = Mathf.Max(maxMass, armor.GetMass());
			maxSlide = Mathf.Max(maxSlide, DetailInfoHelper.GetArmorSlidePercent(armor));
		}

		ShowProperty("armor", newData.GetArmorValue() + " " + Lv.Get(HITPOINTLV),
					newData.GetArmorValue(), 0.8f * minArmor, maxArmor);
		if(full)
		{
			ShowProperty("mass", newData.GetMass() + " t", 
						newData.GetMass(), 0.8f * minMass, maxMass);
			// Steer and acceleration bars end at a fixed 100 percent. The slide bar starts at a
			// fixed 80 and ends at the largest matching slide percent.
			ShowProperty("steerInfluence", (DetailInfoHelper.GetArmorSteerPercent(newData)).ToString("0.##") + " %",
						DetailInfoHelper.GetArmorSteerPercent(newData), 0.8f * minSteer, 100);
			ShowProperty("accelInfluence", (DetailInfoHelper.GetArmorAccelerationPercent(newData)).ToString("0.##") + " %",
						DetailInfoHelper.GetArmorAccelerationPercent(newData), 0.8f * minAccel, 100);
			ShowProperty("slideInfluence", (DetailInfoHelper.GetArmorSlidePercent(newData)).ToString("0.##") + " %",
						DetailInfoHelper.GetArmorSlidePercent(newData), 80, maxSlide);
		}
	}

	/// <summary>
	/// Energy, acceleration, speed and rotation rows always appear. full adds the charge row
	/// between energy and acceleration.
	/// </summary>
	protected void ShowEngineProps(Engine_DataMap newData, System.Collections.Generic.List<int> boundsBodyIDs, bool full)
	{
		float minEnergy = 10000000;
		float minReload = 10000000;
		float minAccel = 10000000;
		float minSpeed = 10000000;
		float minSteer = 10000000;
		
		float maxEnergy = 0;
		float maxReload = 0;
		float maxAccel = 0;
		float maxSpeed = 0;
		float maxSlide = 0;

		var engineMaps = DataMapping.Instance.GetAllDataMapsForType<Engine_DataMap>();
		foreach(var engine in engineMaps)
		{
			if(!boundsBodyIDs.Contains(engine.GetBodyFilter()))
				continue;
			
			minEnergy = Mathf.Min(minEnergy, engine.GetEnergyPool());
			minReload = Mathf.Min(minReload, engine.GetChargeSpeed());
			minAccel = Mathf.Min(minAccel, DetailInfoHelper.GetAcceleration(engine));
			// Speed is converted from metres per second to kilometres per hour by 3.6, so 50 m/s
			// counts as 180 km/h. The displayed speed uses the same conversion, rounded.
			minSpeed = Mathf.Min(minSpeed, DetailInfoHelper.GetMaxSpeed(engine) * 3.6f);
			minSteer = Mathf.Min(minSteer, DetailInfoHelper.GetMeanTurnSpeed(engine));
			
			maxEnergy = Mathf.Max(maxEnergy, engine.GetEnergyPool());
			maxReload = Mathf.Max(maxReload, engine.GetChargeSpeed());
			maxAccel = Mathf.Max(maxAccel, DetailInfoHelper.GetAcceleration(engine));
			maxSpeed = Mathf.Max(maxSpeed, DetailInfoHelper.GetMaxSpeed(engine) * 3.6f);
			// maxSlide holds the largest mean turn speed and becomes the upper bound of the
			// rotation row.
			maxSlide = Mathf.Max(maxSlide, DetailInfoHelper.GetMeanTurnSpeed(engine));			
		}
	
		ShowProperty("energy", newData.GetEnergyPool() + " GJ",
					newData.GetEnergyPool(), 0.8f * minEnergy, maxEnergy);
		if(full)
		{
			// Charge speed is shown as a rounded percent, so 0.754 becomes 75 %. The bounds 80
			// times the minimum and 100 times the maximum put them on the same percent scale.
			ShowProperty("charge", Mathf.Round(newData.GetChargeSpeed() * 100) + " %", 
						Mathf.Round(newData.GetChargeSpeed() * 100), 80 * minReload, 100 * maxReload);
		}
		ShowProperty("acceleration", (DetailInfoHelper.GetAcceleration(newData)).ToString("0") + " m/s²", 
					DetailInfoHelper.GetAcceleration(newData), 0.8f * minAccel, maxAccel);
		ShowProperty("speed", Mathf.Round(DetailInfoHelper.GetMaxSpeed(newData) * 3.6f).ToString("0") + " km/h",
					Mathf.Round(DetailInfoHelper.GetMaxSpeed(newData) * 3.6f), 0.8f * minSpeed, maxSpeed);
		ShowProperty("rotation", DetailInfoHelper.GetMeanTurnSpeed(newData) + " °/s",
					DetailInfoHelper.GetMeanTurnSpeed(newData), 0.8f * minSteer, maxSlide);
	}

	/// <summary>
	/// Boosters always show all three rows. The speedboost bar starts at a fixed 80, so no minimum
	/// speed is collected.
	/// </summary>
	protected void ShowBoosterProps(Booster_DataMap newData, System.Collections.Generic.List<int> boundsBodyIDs)
	{		
		float minHeat = 10000000;
		float minEnergy = 10000000;
		
		float maxSpeed = 0;
		float maxHeat = 0;
		float maxEnergy = 0;

		var boosterMaps = DataMapping.Instance.GetAllDataMapsForType<Booster_DataMap>();
		foreach(var booster in boosterMaps)
		{
			if(!boundsBodyIDs.Contains(booster.GetBodyFilter()))
				continue;
			
			minHeat = Mathf.Min(minHeat, booster.GetHeatPerSecond());
			minEnergy = Mathf.Min(minEnergy, booster.GetEnergyPerSecond());
			
			maxSpeed = Mathf.Max(maxSpeed, DetailInfoHelper.GetBoosterSpeedPercent(booster));
			maxHeat = Mathf.Max(maxHeat, booster.GetHeatPerSecond());
			maxEnergy = Mathf.Max(maxEnergy, booster.GetEnergyPerSecond());
		}
		
		ShowProperty("speedboost", DetailInfoHelper.GetBoosterSpeedPercent(newData).ToString("0.##") + " %", 
					DetailInfoHelper.GetBoosterSpeedPercent(newData), 80, maxSpeed);	
		ShowProperty("heatup", newData.GetHeatPerSecond().ToString("0.##") + " °C/s", 
					newData.GetHeatPerSecond(), 0.8f * minHeat, maxHeat);
		ShowProperty("discharge", newData.GetEnergyPerSecond().ToString("0.##") + " GJ/s", 
					newData.GetEnergyPerSecond(), 0.8f * minEnergy, maxEnergy);
	}

	/// <summary>
	/// Maximum temperature always appears, while cooling rate and cooling delay are added only when
	/// full. Configurations therefore show the temperature row alone.
	/// </summary>
	protected void ShowCoolerProps(Cooler_DataMap newData, System.Collections.Generic.List<int> boundsBodyIDs, bool full)
	{
		float minCooling = 10000000;
		float minMaxTemp = 10000000;
		float minWaiting = 10000000;

		float maxCooling = 0;
		float maxMaxTemp = 0;
		float maxWaiting = 0;

		var coolerMaps = DataMapping.Instance.GetAllDataMapsForType<Cooler_DataMap>();
		foreach(var cooler in coolerMaps)
		{
			if(!boundsBodyIDs.Contains(cooler.GetBodyFilter()))
				continue;
			
			minCooling = Mathf.Min(minCooling, cooler.GetCoolingPerSecond());
			minMaxTemp = Mathf.Min(minMaxTemp, cooler.GetMaxTemperature());
			minWaiting = Mathf.Min(minWaiting, cooler.GetCoolingDelay());
			
			maxCooling = Mathf.Max(maxCooling, cooler.GetCoolingPerSecond());
			maxMaxTemp = Mathf.Max(maxMaxTemp, cooler.GetMaxTemperature());
			maxWaiting = Mathf.Max(maxWaiting, cooler.GetCoolingDelay());
		}

		ShowProperty("maxtemp", newData.GetMaxTemperature() + " °C", 
					newData.GetMaxTemperature(), 0.8f * minMaxTemp, maxMaxTemp);
		if(full)
		{
			ShowProperty("cooling", newData.GetCoolingPerSecond() + " °C/s", 
						newData.GetCoolingPerSecond(), 0.8f * minCooling, maxCooling);
			ShowProperty("coolwaiting", newData.GetCoolingDelay() + " s",
						newData.GetCoolingDelay(), 0.8f * minWaiting, maxWaiting);
		}
	}
	
	/// <summary>
	/// Damage and heat texts are per-second figures, while the bars compare per-shot values against
	/// the per-shot range of the matching weapons.
	/// </summary>
	protected void ShowWeaponProps(PrimaryWeapons_DataMap newData, System.Collections.Generic.List<int> boundsBodyIDs)
	{
		float minSpread = 10000000;
		float minHeat = 10000000;
		float minDamage = 10000000;
		float minShieldDamage = 10000000;
		float minFreq = 10000000;
		
		float maxSpread = 0;
		float maxHeat = 0;
		float maxDamage = 0;
		float maxShieldDamage = 0;
		float maxFreq = 0;

		Projectile_DataMap ammo = DataMapping.Instance.GetAssetDataMappingForID(newData.GetMunitionstyp()) as Projectile_DataMap;
		
		var weaponMaps = DataMapping.Instance.GetAllDataMapsForType<PrimaryWeapons_DataMap>();
		foreach(var weapon in weaponMaps)
		{
			if(!boundsBodyIDs.Contains(weapon.GetBodyFilter()))
				continue;
			
			minSpread = Mathf.Min(minSpread, weapon.GetSpread());
			minHeat = Mathf.Min(minHeat, weapon.GetTemperatursteigerung());
			minDamage = Mathf.Min(minDamage, weapon.GetDamage());
			minShieldDamage = Mathf.Min(minShieldDamage, weapon.GetDamage() * weapon.GetShieldMultiplicator());
			minFreq = Mathf.Min(minFreq, weapon.GetSchussfrequenz());
			
			maxSpread = Mathf.Max(maxSpread, weapon.GetSpread());
			maxHeat = Mathf.Max(maxHeat, weapon.GetTemperatursteigerung());
			maxDamage = Mathf.Max(maxDamage, weapon.GetDamage());
			maxShieldDamage = Mathf.Max(maxShieldDamage, weapon.GetDamage() * weapon.GetShieldMultiplicator());
			maxFreq = Mathf.Max(maxFreq, weapon.GetSchussfrequenz());
		}
		
		bool isLaser = newData.GetWaffengattung().Equals("BEAM_STATIC");
		int proj = newData.GetProjectileNumber();
		// Damage per second starts as damage times projectile count, and heat starts as the
		// per-shot rise. Except for BEAM_STATIC, all three are then multiplied by shots per
		// second, which is the per-minute rate divided by 60. Example: damage 20, 3 projectiles,
		// 120 per minute and shield multiplier 1.5 give 120 and 180 per second.
		float dmgPerSec = newData.GetDamage() * proj;
		float shieldDmgPerSec = dmgPerSec * newData.GetShieldMultiplicator();
        float heatPerSec = newData.GetTemperatursteigerung();
        
		if(!isLaser)
		{
			float shotsPerSec = newData.GetSchussfrequenz() / 60f;
			dmgPerSec *= shotsPerSec;
			shieldDmgPerSec *= shotsPerSec;
			heatPerSec *= shotsPerSec;
		}
		
		// shieldText holds the plain damage and fills the damagearmor row. armorText holds the
		// shield-multiplied damage and fills the damageshield row.
		string shieldText = Mathf.RoundToInt(dmgPerSec) + " " + Lv.Get(HITPOINTLV) + "/s";
		string armorText = Mathf.RoundToInt(shieldDmgPerSec) + " " + Lv.Get(HITPOINTLV) + "/s";
		string heatText = Mathf.RoundToInt(heatPerSec) + " °C/s";
		
		ShowProperty("weapontype", Lv.Get("LV_" + newData.GetWaffengattung()).Format, DEFAULT_ICON_COLOR);
        // The ammunition ID must map to a Projectile_DataMap. Otherwise the as-cast yields null
        // and GetLV throws.
        ShowProperty("ammo", Lv.Get(ammo.GetLV()).Format, GUI_ItemInfo.getAmmoColor(newData));
		ShowProperty("damagearmor", shieldText, 
					newData.GetDamage(), 0.8f * minDamage, maxDamage);
		ShowProperty("damageshield", armorText, 
					newData.GetDamage() * newData.GetShieldMultiplicator(), 0.8f * minShieldDamage, maxShieldDamage);
		ShowProperty("heatup", heatText,
					newData.GetTemperatursteigerung(), 0.8f * minHeat, maxHeat);
		
		// Fire rate appears only for types that use it above. Spread appears only for types whose
		// name contains SHOTGUN, with the unscaled minimum as its lower bound. The projectile
		// count appears only when it is above one.
		if(!isLaser)
		{
			ShowProperty("firerate", newData.GetSchussfrequenz() + " " + Lv.Get("LV_PER_MINUTE").ToString(), 
						newData.GetSchussfrequenz(), 0.8f * minFreq, maxFreq);
		}
		
		if(newData.GetWaffengattung().Contains("SHOTGUN"))
		{
			ShowProperty("spread", newData.GetSpread().ToString(), 
						newData.GetSpread(), minSpread, maxSpread);
		}
		
		if(proj > 1)
		{
			ShowProperty("projnumber", proj.ToString(), DEFAULT_ICON_COLOR);
		}
	}	
}
