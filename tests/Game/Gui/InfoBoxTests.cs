/*
 * Checks the figures the part info boxes show. One test reads a booster's figures from the racing
 * world's data. The other registers a projectile record through GuiWorld and builds a weapon
 * record directly. It gives both to a hand-built info box, which is initialised before the part is
 * set.
 */
using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Gui
{
    /// <summary>
    /// Dispose takes out the maps added through GuiWorld.AddMap, so the projectile with template ID
    /// 991001 does not stay in the shared mapping for later tests.
    /// </summary>
    public class InfoBoxTests : IDisposable
    {
        public void Dispose()
        {
            GuiWorld.Stop();
        }

        // The booster figures an info box compares with include the booster's force factor (2 in the racing world).
        [Fact]
        public void BoosterDataHoldsTheBoostersForce()
        {
            Racing.RacingWorld.NewGame();
            float force, speed, heat, energy;
            DetailInfoHelper.GetBoosterData((Booster_DataMap)DataMapping.Instance.GetAssetDataMappingForID(Racing.RacingWorld.BoosterId),
                out force, out speed, out heat, out energy);
            Assert.Equal(2f, force);
        }

        // A shotgun-less weapon firing three projectiles per shot: its info box lists the count.
        [Fact]
        public void WeaponInfoShowsTheProjectileCount()
        {
            GuiWorld.Start();
            // Registered under 991001, the ID the weapon's Munitionstyp names below. The weapon
            // record itself is never registered and goes straight to SetPart.
            GuiWorld.AddMap(new Projectile_DataMap(Map(new Dictionary<string, BinaryDataMap.Value> {
                { "BundleName", new BinaryDataMap.Value("") }, { "FollowGround", new BinaryDataMap.Value(false) },
                { "ImpactID", new BinaryDataMap.Value(0) }, { "LV", new BinaryDataMap.Value("LV_AMMO") },
                { "MuzzleFlash", new BinaryDataMap.Value(0) }, { "ObjectName", new BinaryDataMap.Value("Ammo_Projectile") },
                { "ProjectileRadius", new BinaryDataMap.Value(0.5f) }, { "SelfColliding", new BinaryDataMap.Value(false) },
                { "TemplateID", new BinaryDataMap.Value(991001) } })));
            Dictionary<string, BinaryDataMap.Value> weapon = new Dictionary<string, BinaryDataMap.Value>();
            // Every other field the weapon record is built from gets a zero or, on the next loop,
            // an empty string.
            foreach (string key in new[] { "BodyFilter", "CPPUnlock", "GuiImageID", "MaxAmmunition", "Modifier", "ProjectileSpeed", "SplashRadius", "Temperatursteigerung" })
                weapon[key] = new BinaryDataMap.Value(0);
            foreach (string key in new[] { "BundleName", "LV", "ObjectName" })
                weapon[key] = new BinaryDataMap.Value("");
            weapon["Damage"] = new BinaryDataMap.Value(10);
            weapon["LifeTime"] = new BinaryDataMap.Value(1f);
            weapon["Mass"] = new BinaryDataMap.Value(1f);
            weapon["ShieldMultiplicator"] = new BinaryDataMap.Value(1f);
            weapon["Munitionstyp"] = new BinaryDataMap.Value(991001);
            // The figure the test expects: three projectiles should show as "3".
            weapon["ProjectileNumber"] = new BinaryDataMap.Value(3);
            weapon["Schussfrequenz"] = new BinaryDataMap.Value(120);
            weapon["Spread"] = new BinaryDataMap.Value(7);
            weapon["TemplateID"] = new BinaryDataMap.Value(991002);
            weapon["Waffengattung"] = new BinaryDataMap.Value("MG");
            PrimaryWeapons_DataMap data = new PrimaryWeapons_DataMap(Map(weapon));

            GUIInfoBoxPart box = new GameObject("PartsInfo").AddComponent<GUIInfoBoxPart>();
            // Eight rows, each with its own name and value labels, are built before Initialise.
            box.properties = new InfoBoxAttributeEntry[8];
            for (int i = 0; i < box.properties.Length; i++)
            {
                InfoBoxAttributeEntry row = GuiWorld.Child<InfoBoxAttributeEntry>(box, "Row" + i);
                row.NameLabel = GuiWorld.Child<UILabel>(row, "Name");
                row.ValueLabel = GuiWorld.Child<UILabel>(row, "Value");
                box.properties[i] = row;
            }
            box.Initialise();
            box.SetPart(data);

            // weapon type, ammo, armour and shield damage, heat, fire rate, then the projectiles
            Assert.Equal("projnumber", box.properties[6].NameLabel.text);
            // Counted from zero, the six rows listed above come first (weapon type 0 to fire rate
            // 5), so the projectile count is in row 6.
            Assert.Equal("3", box.properties[6].ValueLabel.text);
        }

        private static BinaryDataMap Map(Dictionary<string, BinaryDataMap.Value> values)
        {
            // The values are copied into a SortedList ordered by key, the form BinaryDataMap
            // takes.
            return new BinaryDataMap(new SortedList<string, BinaryDataMap.Value>(values));
        }
    }
}
