using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QRCModuleInterface;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Garage
{
    public class ArcadeTests : GarageTest
    {
        // Two tracks of tier 1 (open in a new profile); laps, direction, track and hidden ranking offered in arcade; the
        // default AI level, no AI opponents.
        static Dictionary<string, string[]> Rows()
        {
            string tiers = string.Join("|", Enumerable.Range(1, 10).Select(i => "Tier" + i + "=1"));
            var rows = new Dictionary<string, string[]>(BreadCrumbTests.ArcadeRows);
            rows["Tracks"] = new[] { "TemplateID=2000|LV=LV_TRACK_A|ObjectName=TrackA|GuiImageID=-1|" + tiers,
                "TemplateID=2008|LV=LV_TRACK_B|ObjectName=TrackB|GuiImageID=-1|" + tiers };
            rows["IntegerParameters"] = new[] {
                "TemplateID=1202202|LV=LV_PARAM_LAPS|ObjectName=Laps|Default=3|HideValue=3|InArcade=1|Maximum=9|Minimum=1",
                "TemplateID=1202204|LV=LV_PARAM_NUMAI|ObjectName=NumAI|Default=0|Maximum=7",
                "TemplateID=1202208|LV=LV_PARAM_RESPAWNLIMIT|ObjectName=RespawnLimit|Default=-1|HideValue=-1|InArcade=1|Maximum=99|Minimum=-1",
                "TemplateID=1202211|LV=LV_PARAM_TRACKID|ObjectName=TrackID|Default=2000|HideValue=2000|InArcade=1|Maximum=2999|Minimum=2000" };
            rows["AITypes"] = new[] { "TemplateID=300000|ObjectName=AI300000|SteeringAbility=GOOD|SpeedMod=1|TurnMod=1|UpdateTime=0.1" };
            rows["BooleanParameters"] = new[] { "TemplateID=1202101|LV=LV_PARAM_HIDERANKING|ObjectName=HideRanking|InArcade=1|Optional=1" };
            rows["GenericParameters"] = new[] { "TemplateID=1202001|LV=LV_PARAM_DIRECTION|ObjectName=Direction|InArcade=1" };
            return rows;
        }

        // From the garage through the arcade screens to the parameters of a single race: maker, ship, mode.
        static void ToSingleRaceParameters()
        {
            GarageScene.Get<GUINavigationMenu>().ArcadeButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GarageScene.Pick(item => item is ShipManufacturer_DataMap);
            GarageScene.Pick(item => item is Ships_DataMap);
            GarageScene.Pick(item => item is AGameModeMeta && ((AGameModeMeta)item).InternalName == "SingleRace");
        }

        [Fact]
        public void AnArcadeRaceIsSetUpRestoredFromTheProfileAndStarted()
        {
            global::Game game = GarageScene.Enter(Rows());
            ToSingleRaceParameters();

            // The parameter rows: a toggle, a range and lists (direction, track).
            GUI_ArcadeModifierWindow window = GarageScene.Get<GUI_ArcadeModifierWindow>();
            var rows = window.Grid.GetComponentsInChildren<GUI_ArcadeModifier>().ToDictionary(m => m.Key);
            Assert.IsType<GUI_ArcadeModifierToggle>(rows["HideRanking"]);
            Assert.IsType<GUI_ArcadeModifierRange>(rows["Laps"]);
            Assert.IsType<GUI_ArcadeModifierList>(rows["Direction"]);
            Assert.Equal(2000, rows["TrackID"].Value);
            ((GUI_ArcadeModifierList)rows["TrackID"]).RightButton.gameObject.SendMessage("OnClick");
            Assert.Equal(2008, rows["TrackID"].Value);
            // A range row takes the value of the step its slider is moved to (-1..99: step 53 is 52).
            ((GUI_ArcadeModifierRange)rows["RespawnLimit"]).Slider.sliderValue = 53f / 100f;
            Assert.Equal(52, rows["RespawnLimit"].Value);

            // The trail is kept in the profile: back to the main menu and into the garage again, the arcade
            // screens are replayed up to the parameters.
            GarageScene.Get<GUINavigationMenu>().MainMenuButton.SendMessage("OnClick");
            GarageScene.Settle();
            Assert.IsType<GameMainMenuState>(game.GameFSM.CurrentState);
            game.ProfileManager.SelectMostRecentProfile();
            GarageScene.Settle();
            rows = window.Grid.GetComponentsInChildren<GUI_ArcadeModifier>().ToDictionary(m => m.Key);
            Assert.True(rows.ContainsKey("Laps"));

            // The rows' values go into the match: ranking hidden, five laps (1..9: step 5 of 9).
            rows["HideRanking"].gameObject.SendMessage("OnKey", KeyCode.Return);
            ((GUI_ArcadeModifierRange)rows["Laps"]).Slider.sliderValue = 0.5f;
            window.StartButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GameRaceState race = Assert.IsType<GameRaceState>(game.GameFSM.CurrentState);
            Assert.Equal("TrackA", game.Levelloader.SceneLoading);
            var info = (IDictionary<string, object>)typeof(GameRaceState).GetField("matchInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(race);
            Assert.Equal(true, info["HideRanking"]);
            Assert.Equal(5, info["Laps"]);
        }

        // An arrow key moves a continuous range row a step the key's way, also where the range is under one unit wide.
        [Fact]
        public void AnArrowKeyMovesANarrowFloatRangeRowTheKeysWay()
        {
            var rows = Rows();
            rows["FloatParameters"] = new[] { "TemplateID=1202399|LV=LV_PARAM_SHARE|ObjectName=Share|Default=0.25|HideValue=0.25|InArcade=1|Maximum=0.5|Minimum=0" };
            GarageScene.Enter(rows);
            ToSingleRaceParameters();

            GUI_ArcadeModifier share = GarageScene.Get<GUI_ArcadeModifierWindow>().AddParameter("Share", new GameModeParameter("Share"), 0.25f);
            share.gameObject.SendMessage("OnKey", KeyCode.RightArrow);
            Assert.Equal(0.5f, (float)share.Value, 3);
        }
    }
}
