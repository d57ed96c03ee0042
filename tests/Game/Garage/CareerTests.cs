/*
 * Checks the career path from the garage: picking a manufacturer, campaign and tier shows the
 * tier's single-race cells. A COMPLETE_CHALLENGE profile event carrying a bronze result opens the
 * race that needs one medal and unlocks the first race's reward. Picking a race cell then starts a
 * race whose matchInfo holds that race's row values. Rows builds the tables on top of
 * BreadCrumbTests.ArcadeRows, Cell finds a race's cell on the current screen, and events go
 * through EventSystem.Profiles as a race's end would send them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Garage
{
    public class CareerTests : GarageTest
    {
        // The arcade rows' maker, campaign and tier; the tier holds two single races, the second needing one medal.
        static Dictionary<string, string[]> Rows()
        {
            var rows = new Dictionary<string, string[]>(BreadCrumbTests.ArcadeRows);
            // Replacing the CampaignTier key in the copied dictionary leaves
            // BreadCrumbTests.ArcadeRows unchanged for the other tests.
            rows["CampaignTier"] = new[] { "TemplateID=8000|LV=LV_TIER_A|CellPrefab=1000000|GridConfig=1002002|Challenges=1:9001,2:9002" };
            rows["SingleRace"] = new[] {
                "TemplateID=9001|LV=LV_RACE_1|TrackID=2000|Laps=2|NumAI=0|AILevel=300000|Direction=FORWARD|Bronze=3|Silver=2|Gold=1|BronzeUnlocks=2010",
                "TemplateID=9002|LV=LV_RACE_2|TrackID=2000|Laps=4|NumAI=0|AILevel=300000|Direction=FORWARD|Bronze=3|Silver=2|Gold=1|MedalsRequired=1" };
            rows["Tracks"] = new[] { "TemplateID=2000|LV=LV_TRACK_A|ObjectName=TrackA|GuiImageID=-1|Tier1=1" };
            rows["AITypes"] = new[] { "TemplateID=300000|ObjectName=AI300000|SteeringAbility=GOOD|SpeedMod=1|TurnMod=1|UpdateTime=0.1" };
            // Five CellConfig rows, with ids 1001003 through 1001007, each with the same four
            // colours.
            rows["CellConfig"] = Enumerable.Range(1001003, 5).Select(id => "TemplateID=" + id + "|Color1=1,2,3,255|Color2=1,2,3,255|Color3=1,2,3,255|Color4=1,2,3,255").ToArray();
            return rows;
        }

        static CellInfo Cell(int challenge)
        {
            // Single throws if the current screen shows no cell, or more than one, for that race
            // id, so every Cell call also checks that the race is listed exactly once.
            return CellManager.Instance.CellList.Single(c => c.EventData is SingleRace_DataMap && ((SingleRace_DataMap)c.EventData).GetTemplateID() == challenge);
        }

        [Fact]
        public void ACareerChallengeStartsWithItsRowAsTheModesParametersAndAMedalOpensTheNextAndItsReward()
        {
            global::Game game = GarageScene.Enter(Rows());
            GarageScene.Pick(item => item is ShipManufacturer_DataMap);
            GarageScene.Pick(item => item is Campaign_DataMap);
            GarageScene.Pick(item => item is CampaignTier_DataMap);

            // Race 9002 has MedalsRequired=1, so before any result its cell cannot be clicked.
            Assert.True(Cell(9002).ClickDisabled);

            // A bronze medal in the first race, as the race's end reports it to the profile, opens the second
            // race and unlocks the first race's bronze reward.
            Hashtable result = new Hashtable();
            result["Campaign"] = 6000;
            result["Tier"] = 8000;
            result["Challenge"] = 9001;
            result["Medal"] = (int)RewardMedals.BRONZE;
            result["ResultAnalysis"] = new MatchResultAnalysis(RewardMedals.BRONZE, 2.5f, new[] { false }, 3f, 2f, 1f);
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.COMPLETE_CHALLENGE, new ActionEventArgs(result));
            // Leaving and picking the tier again builds its cells anew, so Cell(9002) is read from
            // a screen made after the medal was reported.
            GarageScene.Get<GUICellMenu>().BackButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GarageScene.Pick(item => item is CampaignTier_DataMap);
            Assert.False(Cell(9002).ClickDisabled);
            GarageScene.Hover(item => item is SingleRace_DataMap && ((SingleRace_DataMap)item).GetTemplateID() == 9002);
            GarageScene.Get<GUICellMenu>().BackButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GarageScene.Pick(item => item is CampaignTier_DataMap);
            Assert.Same(Cell(9002), CellManager.Instance.HoverCell); // the screen comes back to the challenge last looked at
            Hashtable unlocked = new Hashtable();
            unlocked["ids"] = new List<int> { 2010 };
            // The handler gives its answer in the same hashtable's ids entry; 2010, the first
            // race's BronzeUnlocks, still being there shows the bronze reward counts as unlocked.
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST, new ActionEventArgs(unlocked));
            Assert.Equal(new List<int> { 2010 }, unlocked["ids"]);

            GarageScene.Pick(item => item is SingleRace_DataMap && ((SingleRace_DataMap)item).GetTemplateID() == 9001);

            GameRaceState race = Assert.IsType<GameRaceState>(game.GameFSM.CurrentState);
            // matchInfo is a private field read by reflection, so renaming it in GameRaceState
            // breaks this test.
            var info = (IDictionary<string, object>)typeof(GameRaceState).GetField("matchInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(race);
            // These are race 9001's row values, Laps=2 and Bronze=3, with Bronze arriving as a
            // float and Direction=FORWARD as the TrackDirection enum.
            Assert.Equal(2, info["Laps"]);
            Assert.Equal(3f, info["Bronze"]);
            Assert.Equal(TrackDirection.FORWARD, info["Direction"]);
        }
    }
}
