/*
 * Builds garage rows on top of the shared arcade rows, enters the garage and walks arcade,
 * manufacturer, ship and the customise button down to the engine and colour categories, checking
 * which cells the grid offers at each step. Rows with CPPUnlock=5 are expected to stay hidden,
 * while free rows and the ship's own engine are shown. After an engine and a colour are picked,
 * the test raises the profile's ARCADE_SHIP_CONFIG_LIST event and reads the answer back out of the
 * same hashtable it passed in.
 */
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
        public void AnEngineAndAColourFromTheUnlockedOnesAreShownAndSavedIntoTheProfilesShipConfig()
        {
            // The copy constructor gives this test its own table, so the assignments below replace
            // rows only here and leave BreadCrumbTests.ArcadeRows unchanged for other tests.
            var rows = new Dictionary<string, string[]>(BreadCrumbTests.ArcadeRows);
            // TypeName is what the picks below match on ("Engine", "Colors"), and it names the row
            // table whose maps then fill the grid.
            rows["CustomisationCategory"] = new[] { "TemplateID=500100|LV=LV_CAT_ENGINE|TypeName=Engine", "TemplateID=500101|LV=LV_CAT_COLOUR1|TypeName=Colors" };
            // Only the gold row carries CPPUnlock, so it is the colour expected to stay out of the
            // list checked further down.
            rows["Colors"] = new[] { "TemplateID=510001|LV=LV_RED|Color=255,0,0", "TemplateID=510002|LV=LV_GOLD|Color=255,215,0|CPPUnlock=5" };
            // Beside the ship's own engine (RacingWorld): a free one and one the profile has not unlocked.
            string engine = "|BodyFilter=" + RacingWorld.Ship + "|GearSpeeds=50,100|GearTimes=1,2|EnergyPool=80|ChargeSpeed=10|MaxTurn=60|MinTurn=30|ThrottleGain=1|SteerGain=1|AirbrakeGain=1";
            // Both engines share the same stats suffix and differ only in CPPUnlock, so 203
            // failing to appear comes from the lock alone.
            rows["Engine"] = new[] { "TemplateID=202|LV=LV_ENGINE_FREE" + engine, "TemplateID=203|LV=LV_ENGINE_LOCKED|CPPUnlock=5" + engine };
            global::Game game = GarageScene.Enter(rows);
            GarageScene.Get<GUINavigationMenu>().ArcadeButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GarageScene.Pick(item => item is ShipManufacturer_DataMap);
            GarageScene.Pick(item => item is Ships_DataMap);
            GarageScene.Get<GUICellMenu>().CustomButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GarageScene.Pick(item => item is CustomisationCategory_DataMap && ((CustomisationCategory_DataMap)item).GetTypeName() == "Engine");

            List<int> shown = CellManager.Instance.CellList.Where(c => c.EventData is Engine_DataMap).Select(c => ((Engine_DataMap)c.EventData).GetTemplateID()).ToList();
            // Sorting makes the check independent of cell order; 203 must be absent and the ship's
            // own RacingWorld.EngineId must be present.
            Assert.Equal(new[] { RacingWorld.EngineId, 202 }, shown.OrderBy(id => id));
            GarageScene.Hover(item => item is Engine_DataMap && ((Engine_DataMap)item).GetTemplateID() == 202);
            GUIInfoBoxPart info = GarageScene.Get<GUICellMenu>().PartsInfo;
            // EnergyPool=80 from row 202 comes out as "80 GJ" in the info box's first property
            // while that engine is hovered.
            Assert.Equal("80 GJ", info.properties[0].ValueLabel.text);

            GarageScene.Pick(item => item is Engine_DataMap && ((Engine_DataMap)item).GetTemplateID() == 202);
            // Picking an engine returns the grid to the category cells, which is why the colour
            // category can be picked next.
            Assert.Contains(CellManager.Instance.CellList, c => c.EventData is CustomisationCategory_DataMap);

            // An optic: the first colour patch, from the colours open to the profile.
            GarageScene.Pick(item => item is CustomisationCategory_DataMap && ((CustomisationCategory_DataMap)item).GetTypeName() == "Colors");
            // Only 510001 is offered, because 510002 needs the unlock.
            Assert.Equal(new[] { 510001 }, CellManager.Instance.CellList.Where(c => c.EventData is Colors_DataMap).Select(c => ((Colors_DataMap)c.EventData).GetTemplateID()));
            GarageScene.Hover(item => item is Colors_DataMap);
            GarageScene.Pick(item => item is Colors_DataMap);
            // The profile keeps the changed config for the ship.
            Hashtable list = new Hashtable();
            list["Manufacturer"] = GarageScene.Maker;
            list["ShipConfigs"] = new Dictionary<int, ShipConfigInfo> { { RacingWorld.Ship, RacingWorld.Config() } };
            // The hashtable is both request and reply: it goes out holding the ship's starting
            // config and is read back below as the saved one.
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.ARCADE_SHIP_CONFIG_LIST, new ActionEventArgs(list));
            ShipConfigInfo saved = ((Dictionary<int, ShipConfigInfo>)list["ShipConfigs"])[RacingWorld.Ship];
            Assert.Equal(202, saved.EngineID);
            Assert.Equal(510001, saved.PlayerColor1ID);
        }
    }
}
