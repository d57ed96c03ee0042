using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using UnityEngine;
using LORVOLIA.Tests.Game.Racing;
using Xunit;

namespace LORVOLIA.Tests.Game.Garage
{
    public class CustomisationTests : GarageTest
    {
        [Fact]
        public void AnEngineFromTheUnlockedOnesIsShownWithItsValuesAndSavedIntoTheProfilesShipConfig()
        {
            var rows = new Dictionary<string, string[]>(BreadCrumbTests.ArcadeRows);
            rows["CustomisationCategory"] = new[] { "TemplateID=500100|LV=LV_CAT_ENGINE|TypeName=Engine" };
            // Beside the ship's own engine (RacingWorld): a free one and one the profile has not unlocked.
            string engine = "|BodyFilter=" + RacingWorld.Ship + "|GearSpeeds=50,100|GearTimes=1,2|EnergyPool=80|ChargeSpeed=10|MaxTurn=60|MinTurn=30|ThrottleGain=1|SteerGain=1|AirbrakeGain=1";
            rows["Engine"] = new[] { "TemplateID=202|LV=LV_ENGINE_FREE" + engine, "TemplateID=203|LV=LV_ENGINE_LOCKED|CPPUnlock=5" + engine };
            global::Game game = GarageScene.Enter(rows);
            GarageScene.Get<GUINavigationMenu>().ArcadeButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GarageScene.Pick(item => item is ShipManufacturer_DataMap);
            GarageScene.Pick(item => item is Ships_DataMap);
            GarageScene.Get<GUICellMenu>().CustomButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GarageScene.Pick(item => item is CustomisationCategory_DataMap);

            List<int> shown = CellManager.Instance.CellList.Where(c => c.EventData is Engine_DataMap).Select(c => ((Engine_DataMap)c.EventData).GetTemplateID()).ToList();
            Assert.Equal(new[] { RacingWorld.EngineId, 202 }, shown.OrderBy(id => id));
            GarageScene.Hover(item => item is Engine_DataMap && ((Engine_DataMap)item).GetTemplateID() == 202);
            GUIInfoBoxPart info = GarageScene.Get<GUICellMenu>().PartsInfo;
            Assert.Equal("80 GJ", info.properties[0].ValueLabel.text);

            GarageScene.Pick(item => item is Engine_DataMap && ((Engine_DataMap)item).GetTemplateID() == 202);
            Assert.Contains(CellManager.Instance.CellList, c => c.EventData is CustomisationCategory_DataMap);
            // The profile keeps the changed config for the ship.
            Hashtable list = new Hashtable();
            list["Manufacturer"] = GarageScene.Maker;
            list["ShipConfigs"] = new Dictionary<int, ShipConfigInfo> { { RacingWorld.Ship, RacingWorld.Config() } };
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_LIST, new ActionEventArgs(list));
            Assert.Equal(202, ((Dictionary<int, ShipConfigInfo>)list["ShipConfigs"])[RacingWorld.Ship].EngineID);
        }
    }
}
