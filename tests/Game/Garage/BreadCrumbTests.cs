using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Garage
{
    public class BreadCrumbTests : GarageTest
    {
        // One manufacturer with one campaign whose first tier (always open) holds one ship.
        public static Dictionary<string, string[]> ArcadeRows = new Dictionary<string, string[]>
        {
            { "ShipManufacturer", new[] { "TemplateID=5000|LV=LV_MAN_A|GuiImageID=-1|GuiBGImageID=-1" } },
            { "Campaign", new[] { "TemplateID=6000|LV=LV_CAMP_A|ManufacturerID=5000|Ships=100|Tiers=8000|CellPrefab=1000000|GridConfig=1002001|GuiImageID=-1|GuiBGImageID=-1" } },
            { "CampaignTier", new[] { "TemplateID=8000|LV=LV_TIER_A|CellPrefab=1000000|GridConfig=1002002" } },
        };

        [Fact]
        public void TheTrailNamesEachScreenAndBackOrACrumbReturnsToAnEarlierOne()
        {
            global::Game game = GarageScene.Enter(ArcadeRows);
            Assert.IsType<GameGarageState>(game.GameFSM.CurrentState);
            GarageScene.Get<GUINavigationMenu>().ArcadeButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GUIBreadCrumb crumb = GarageScene.Get<GUIBreadCrumb>();
            Assert.Equal("LV_MANUFACTURER", crumb.Labels[0].text);
            Assert.True(crumb.Buttons[0].gameObject.active);
            Assert.False(crumb.Buttons[1].gameObject.active);
            GarageScene.Pick(item => item is ShipManufacturer_DataMap);
            GarageScene.Pick(item => item is Ships_DataMap);

            // manufacturer, racer, game mode
            Assert.Equal(new[] { "LV_MANUFACTURER", "LV_TIER", "LV_CHALLENGE" }, crumb.Labels.Take(3).Select(l => l.text));
            // After the manufacturer and ship picks, the trail has three labels, and the fourth
            // crumb's button is still inactive.
            Assert.False(crumb.Buttons[3].gameObject.active);

            // Back from the game-mode screen returns to the ship list, and the third crumb's
            // button goes inactive with it.
            GarageScene.Get<GUICellMenu>().BackButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            Assert.Contains(CellManager.Instance.CellList, c => c.EventData is Ships_DataMap);
            Assert.False(crumb.Buttons[2].gameObject.active);

            // Clicking the first crumb skips the ship screen and goes straight back to the
            // manufacturer list, which leaves the second crumb inactive.
            crumb.Buttons[0].gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            Assert.Contains(CellManager.Instance.CellList, c => c.EventData is ShipManufacturer_DataMap);
            Assert.False(crumb.Buttons[1].gameObject.active);
        }
    }
}
