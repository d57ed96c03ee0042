/*
 * Compact variant of the part box that shows only weapon rows: weapon type, ammunition and the two
 * per-second damage rows, with bars compared against weapons for the same valid bodies. Only the
 * part overload of SetProperties is overridden, so SetShipConfig still shows the inherited engine,
 * cooler, armor and shield rows.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using System.Collections.Generic;


public class GUIInfoBoxWeapon : GUIInfoBoxPart
{
	/// <summary>
	/// Non-weapon parts fail the type check and leave every row hidden, while SetPart still shows
	/// the window itself.
	/// </summary>
	protected override void SetProperties(IParts_DataMap data)
	{
        HideAllProperties();
		propIndex = 0;
		
		if (titleLabel != null)
        {
            titleLabel.name = data.GetLV();
        }
		
		var validBodies = DetailInfoHelper.GetValidBodyIdsWithTier(data.GetBodyFilter());
		if (data is PrimaryWeapons_DataMap)
		{
			ShowCompactWeaponProps(data as PrimaryWeapons_DataMap, validBodies);
		}
	}
	
    /// <summary>
    /// Per-second figures follow the base weapon method: damage times projectile count, times fire
    /// rate divided by 60 unless the type is BEAM_STATIC. The bars still compare per-shot damage.
    /// Example: damage 10, 2 projectiles and 300 per minute give 100 per second.
    /// </summary>
    protected void ShowCompactWeaponProps(PrimaryWeapons_DataMap newData, List<int> boundsBodyIDs)
    {
        float minDamage = 10000000;
        float minShieldDamage = 10000000;

        float maxDamage = 0;
        float maxShieldDamage = 0;

        // Must resolve to a Projectile_DataMap, or GetLV on the null result throws.
        var ammo = DataMapping.Instance.GetAssetDataMappingForID(newData.GetMunitionstyp()) as Projectile_DataMap;

        var weaponMaps = DataMapping.Instance.GetAllDataMapsForType<PrimaryWeapons_DataMap>();
        foreach (var weapon in weaponMaps)
        {
            if (!boundsBodyIDs.Contains(weapon.GetBodyFilter()))
                continue;

            minDamage = Mathf.Min(minDamage, weapon.GetDamage());
            minShieldDamage = Mathf.Min(minShieldDamage, weapon.GetDamage() * weapon.GetShieldMultiplicator());

            maxDamage = Mathf.Max(maxDamage, weapon.GetDamage());
            maxShieldDamage = Mathf.Max(maxShieldDamage, weapon.GetDamage() * weapon.GetShieldMultiplicator());
        }

        bool isLaser = newData.GetWaffengattung().Equals("BEAM_STATIC");
        int proj = newData.GetProjectileNumber();
        float dmgPerSec = newData.GetDamage() * proj;
        float shieldDmgPerSec = dmgPerSec * newData.GetShieldMultiplicator();

        if (!isLaser)
        {
            float shotsPerSec = newData.GetSchussfrequenz() / 60f;
            dmgPerSec *= shotsPerSec;
            shieldDmgPerSec *= shotsPerSec;
        }

        string shieldText = Mathf.RoundToInt(dmgPerSec) + " " + Lv.Get(HITPOINTLV) + "/s";
        string armorText = Mathf.RoundToInt(shieldDmgPerSec) + " " + Lv.Get(HITPOINTLV) + "/s";

        ShowProperty("weapontype", Lv.Get("LV_" + newData.GetWaffengattung()).Format, DEFAULT_ICON_COLOR);
        ShowProperty("ammo", Lv.Get(ammo.GetLV()).Format, GUI_ItemInfo.getAmmoColor(newData));
        ShowProperty("damagearmor", shieldText,
                    newData.GetDamage(), 0.8f * minDamage, maxDamage);
        ShowProperty("damageshield", armorText,
                    newData.GetDamage() * newData.GetShieldMultiplicator(), 0.8f * minShieldDamage, maxShieldDamage);
    }
}
