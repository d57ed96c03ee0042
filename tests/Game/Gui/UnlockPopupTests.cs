/*
 * Checks that an unlock popup shows two unlocks in the order given. It first writes a two-record
 * language file and opens it through the Lv subclass. It then registers a ship, an armor part
 * whose BodyFilter points at that ship, and a red colour. The popup is wired to its child widgets
 * and shown the colour, then the part. Frames are advanced, the icon colour is checked, and after
 * a click on Next the part's text and icon are checked. Dispose resets the shared language and GUI
 * state after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.Serialisation;
using LORVOLIA.GameIndependent.Shared.Utility;
using LORVOLIA.UnityEditor.Lang;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Gui
{
    public class UnlockPopupTests : IDisposable
    {
        // Reaches Lv's protected setup the way the game's LvSetup does.
        class LvAccess : Lv
        {
            /// <summary>
            /// Forget runs first so that no language left loaded by an earlier test remains; the
            /// three setup calls then run in the order written.
            /// </summary>
            public static void Open(string dir, string lang) { Forget(); Init(dir, lang); ImportLang(lang); SetCurrentLang(lang); }
            /// <summary>
            /// Clearing CurrentLang after the loop also covers a current language that
            /// AvailableLangs does not list.
            /// </summary>
            public static void Forget() { foreach (string lang in AvailableLangs) ClearLang(lang); ClearLang(CurrentLang); }
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so every test starts with no languages loaded and
        /// GuiWorld stopped.
        /// </summary>
        public void Dispose()
        {
            LvAccess.Forget();
            GuiWorld.Stop();
        }

        // A colour unlock, then a part for the ship "Arrow": the part's text names the ship and its
        // icon is not tinted with the colour.
        [Fact]
        public void PartUnlockNamesItsShipWithAnUntintedIcon()
        {
            GuiWorld.Start();
            string dir = Path.Combine(Application.persistentDataPath, "LangFiles");
            LvBinaryGroup lvb = new LvBinaryGroup();
            lvb.AddRecord(Record(1, "LV_SHIP_ARROW", "Arrow"));
            // The placeholder {0} becomes the ship's name from record 1, giving the "Fits the
            // Arrow" asserted below.
            lvb.AddRecord(Record(2, "LV_UNLOCK_PART_INFO", "Fits the {0}", "ship"));
            Directory.CreateDirectory(Path.Combine(dir, "en"));
            // The file goes in the "en" folder under dir, the same directory and language passed
            // to Open.
            lvb.SaveAs(Path.Combine(dir, "en", "unlocks.lvb"));
            LvAccess.Open(dir, "en");

            Dictionary<string, BinaryDataMap.Value> ship = new Dictionary<string, BinaryDataMap.Value>();
            // Every field gets a zero of its type (0, "", 0f, a zero vector or an empty array);
            // only LV and TemplateID carry meaningful values.
            foreach (string key in new[] { "BodyFilter", "CPPUnlock", "DashDistance", "DefaultArmor", "DefaultBooster", "DefaultCooler", "DefaultEngine", "DefaultShields", "DefaultSkin", "DefaultWeapon", "GravityModifier", "GuiImageID", "Manufacturer", "Mass", "MaxNosePitch", "MaxYAngleAirbrake", "MaxZAngleAirbrake", "OverallRotationStrength", "PitchSpeed", "Tier" })
                ship[key] = new BinaryDataMap.Value(0);
            foreach (string key in new[] { "BundleName", "Defense", "EnergyManagement", "Handling", "HeatManagement", "LV_DESC", "ObjectName", "SpecialTreat", "Speed" })
                ship[key] = new BinaryDataMap.Value("");
            foreach (string key in new[] { "CollisionDamageModifier", "DashDuration", "RespawnArmorPercent", "RespawnShieldPercent", "SteeringParameter" })
                ship[key] = new BinaryDataMap.Value(0f);
            foreach (string key in new[] { "BodyMaxAngle", "CapsuleColliderCentre", "Drag", "Pivot" })
                ship[key] = new BinaryDataMap.Value(new LORVOLIAVector3());
            ship["CapsuleColliderDimensions"] = new BinaryDataMap.Value(new float[0]);
            ship["LV"] = new BinaryDataMap.Value("LV_SHIP_ARROW");
            ship["TemplateID"] = new BinaryDataMap.Value(993001);
            GuiWorld.AddMap(new Ships_DataMap(Map(ship)));

            Dictionary<string, BinaryDataMap.Value> armor = new Dictionary<string, BinaryDataMap.Value>();
            foreach (string key in new[] { "ArmorValue", "CPPUnlock", "GuiImageID", "Manufacturer", "Mass" })
                armor[key] = new BinaryDataMap.Value(0);
            foreach (string key in new[] { "AccelerationInfluence", "SlideInfluence", "SteerInfluence" })
                armor[key] = new BinaryDataMap.Value(0f);
            armor["BundleName"] = new BinaryDataMap.Value("");
            armor["ObjectName"] = new BinaryDataMap.Value("");
            armor["LV"] = new BinaryDataMap.Value("LV_ARMOR_HEAVY");
            // BodyFilter 993001 equals the ship's TemplateID, and this link is what puts "Arrow"
            // into the part's text.
            armor["BodyFilter"] = new BinaryDataMap.Value(993001);
            armor["TemplateID"] = new BinaryDataMap.Value(993002);
            GuiWorld.AddMap(new Armor_DataMap(Map(armor)));

            // The colour is given in 0–255 components; (255, 0, 0) is expected to show as
            // Color.red on the icon.
            GuiWorld.AddMap(new Colors_DataMap(Map(new Dictionary<string, BinaryDataMap.Value> {
                { "Color", new BinaryDataMap.Value(new LORVOLIAVector3(255, 0, 0)) }, { "CPPUnlock", new BinaryDataMap.Value(0) },
                { "GuiImageID", new BinaryDataMap.Value(0) }, { "LV", new BinaryDataMap.Value("LV_COLOR_RED") },
                { "TemplateID", new BinaryDataMap.Value(993003) } })));

            GUIUnlockPopup popup = new GameObject("UnlockPopup").AddComponent<GUIUnlockPopup>();
            popup.icon = GuiWorld.Child<UITexture>(popup, "Icon");
            popup.info = GuiWorld.Child<UILabel>(popup, "Info");
            popup.objectName = GuiWorld.Child<UILabel>(popup, "Name");
            popup.unlockedCount = GuiWorld.Child<UILabel>(popup, "Count");
            popup.nextButton = GuiWorld.Child<UIButton>(popup, "Next");
            popup.Initialise();

            // The colour 993003 is shown first and the armor 993002 second; one Next click moves
            // from the first entry to the second.
            popup.ShowUnlockedItems(new[] { 993003, 993002 });
            // Icons come from asset bundles; without them an entry shows after its three seconds.
            for (int i = 0; i < 200; i++) Engine.Frame();
            Assert.Equal(Color.red, popup.icon.color);

            GuiWorld.Click(popup.nextButton);
            Assert.Equal("Fits the Arrow", popup.info.text);
            Assert.Equal(Color.white, popup.icon.color);
        }

        private static byte[] Record(int id, params string[] strings)
        {
            // Four bytes of the id in the machine's byte order come first, then the strings as
            // GetBytesTiny encodes them. On a little-endian machine, id 1 starts 01 00 00 00.
            List<byte> record = new List<byte>(BitConverter.GetBytes(id));
            record.AddRange(ArrayConverter.GetBytesTiny(strings));
            return record.ToArray();
        }

        private static BinaryDataMap Map(Dictionary<string, BinaryDataMap.Value> values)
        {
            // The SortedList copies the entries and orders them by key.
            return new BinaryDataMap(new SortedList<string, BinaryDataMap.Value>(values));
        }
    }
}
