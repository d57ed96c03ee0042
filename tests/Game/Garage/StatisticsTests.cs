/*
 * Seeds one track row and one achievement row, pushes a stats hashtable through SET_PLAYER_STATS,
 * then opens the profile page and drills through string-keyed cells, checking the value that each
 * statistics or achievement entry shows. Shown reads a grid into a name-to-value map. Back presses
 * the cell menu's back button once, so the Back calls after each drill must match the number of
 * levels picked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Garage
{
    public class StatisticsTests : GarageTest
    {
        static Dictionary<string, string> Shown(UIGrid grid)
        {
            // ToDictionary throws on a repeated name label, so each page checked here must list
            // each stat name once.
            return grid.GetComponentsInChildren<GUI_StatisticsEntry>().ToDictionary(e => e.NameLabel.text, e => e.ValueLabel.text);
        }

        static void Back()
        {
            GarageScene.Get<GUICellMenu>().BackButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
        }

        [Fact]
        public void TheProfilePagesShowTheStatsTheRacesWroteAndTheAchievements()
        {
            var rows = new Dictionary<string, string[]>
            {
                { "Tracks", new[] { "TemplateID=2000|LV=LV_TRACK_A|ObjectName=TrackA|Released=1|Tier1=1" } },
                { "Achievements", new[] { "TemplateID=7100|LV=LV_ACH_WIN|Category=Modes|Key=win|DescriptionLV=LV_ACH_WIN_DESC" } },
            };
            global::Game game = GarageScene.Enter(rows);
            // What the races' stats updaters wrote into the profile.
            Hashtable stats = new Hashtable();
            stats["global"] = new Dictionary<string, object> { { "totalRaces", 4 }, { "kills", 2 } };
            // The page for this count is reached by picking "tracks", then "1", then
            // "2000:FORWARD", which are the parts of this key before ":count".
            stats["track"] = new Dictionary<string, object> { { "1:2000:FORWARD:count", 3 } };
            stats["SingleRace"] = new Dictionary<string, object> { { "count", 5 } };
            EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.SET_PLAYER_STATS, new ActionEventArgs(stats));

            GarageScene.Get<GUINavigationMenu>().ProfileButton.gameObject.SendMessage("OnClick");
            GarageScene.Settle();
            GUI_Statistics page = GarageScene.Get<GUI_Statistics>();

            GarageScene.Pick(item => (string)item == "global");
            Assert.Equal("4", Shown(page.Grid)["LV_STATS_TOTAL_RACES"]);
            // The player name is not in the stats hashtable; it comes from the profile the garage
            // was entered with.
            Assert.Equal("Player1", Shown(page.Grid)["LV_STATS_PLAYER_NAME"]);
            Back();

            GarageScene.Pick(item => (string)item == "tracks");
            GarageScene.Pick(item => (string)item == "1");
            GarageScene.Pick(item => (string)item == "2000:FORWARD");
            Assert.Equal("3", Shown(page.Grid)["LV_STATS_TOTAL_RACES"]);
            // Three levels were picked (tracks, 1, 2000:FORWARD), so three Backs return to the top
            // page before "gm" is picked.
            Back(); Back(); Back();

            GarageScene.Pick(item => (string)item == "gm");
            GarageScene.Pick(item => (string)item == "SingleRace");
            Assert.Equal("5", Shown(page.Grid)["LV_STATS_TOTAL_RACES"]);
            Back();

            GarageScene.Pick(item => (string)item == "achievements_general");
            GUI_Achievements achievements = GarageScene.Get<GUI_Achievements>();
            // Each achievement entry pairs its LV name with its DescriptionLV text.
            Assert.Equal("LV_ACH_WIN_DESC", Shown(achievements.Grid)["LV_ACH_WIN"]);
        }
    }
}
