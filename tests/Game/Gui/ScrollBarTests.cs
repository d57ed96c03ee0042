/*
 * Fills two list windows with more entries than fit and checks that the scroll bar's barSize is
 * the visible share: 18 of 20 statistics lines and 9 of 10 arcade modifiers, both 0.9. Each window
 * gets the grid, prefabs and fields its Initialise uses before entries are added. SwitchRow
 * supplies the modifier defaults as data maps so AddParameter can find a row for each parameter
 * name.
 */
using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Gui
{
    public class ScrollBarTests : IDisposable
    {
        public void Dispose()
        {
            GuiWorld.Stop();
        }

        // 20 statistics lines, 18 visible: the bar covers 18/20 of the track.
        [Fact]
        public void StatisticsBarShowsTheVisibleShare()
        {
            GuiWorld.Start();
            GUI_Statistics stats = new GameObject("Statistics").AddComponent<GUI_Statistics>();
            stats.Grid = GuiWorld.Child<UIGrid>(stats, "Grid");
            stats.ScrollBar = GuiWorld.Child<UIScrollBar>(stats, "ScrollBar");
            Transform template = GuiWorld.Child<Transform>(stats, "Template");
            stats.EntryPrefab = GuiWorld.Child<GUI_StatisticsEntry>(template, "Entry");
            stats.EntryPrefab.NameLabel = GuiWorld.Child<UILabel>(stats.EntryPrefab, "Name");
            stats.EntryPrefab.ValueLabel = GuiWorld.Child<UILabel>(stats.EntryPrefab, "Value");
            // Called only after every field above is set, since the entries added next are built
            // from EntryPrefab into Grid.
            stats.Initialise();

            for (int i = 0; i < 20; i++)
            {
                stats.SetupEntry("stat" + i, "LV_STAT", i.ToString());
            }

            // 18 visible of 20 gives 18/20 = 0.9, compared to 3 decimal places.
            Assert.Equal(0.9f, stats.ScrollBar.barSize, 3);
        }

        // 10 arcade modifiers, 9 visible: the bar covers 9/10 of the track.
        [Fact]
        public void ArcadeModifierBarShowsTheVisibleShare()
        {
            GuiWorld.Start();
            GUI_ArcadeModifierWindow window = new GameObject("ArcadeModifiers").AddComponent<GUI_ArcadeModifierWindow>();
            window.Grid = GuiWorld.Child<UIGrid>(window, "Grid");
            window.Grid.gameObject.AddComponent<UIButtonKeysContainer>();
            Transform templates = GuiWorld.Child<Transform>(window, "Templates");
            window.TogglePrefab = GuiWorld.Child<GUI_ArcadeModifierToggle>(templates, "Toggle");
            window.TogglePrefab.NameLabel = GuiWorld.Child<UILabel>(window.TogglePrefab, "Name");
            window.TogglePrefab.Button = GuiWorld.Child<UICheckbox>(window.TogglePrefab, "Check");
            window.RangePrefab = GuiWorld.Child<GUI_ArcadeModifierRange>(templates, "Range");
            GameObject list = new GameObject("List");
            list.SetActive(false);
            list.transform.parent = templates;
            window.ListPrefab = list.AddComponent<GUI_ArcadeModifierList>();
            window.StartButton = GuiWorld.Child<UIButton>(window, "Start");
            window.StartButton.gameObject.AddComponent<UIButtonKeys6>();
            window.ScrollBar = GuiWorld.Child<UIScrollBar>(window, "ScrollBar");
            window.Initialise();

            List<IDataMap> defaults = new List<IDataMap>();
            for (int i = 0; i < 10; i++)
            {
                defaults.Add(new SwitchRow("mod" + i));
            }
            // The defaults are set before AddParameter, and each row's name ("mod0" to "mod9")
            // matches one parameter name.
            GameModeParameter.Defaults = defaults;
            for (int i = 0; i < 10; i++)
            {
                window.AddParameter("mod" + i, new GameModeParameter("mod" + i, typeof(bool), false, null), false);
            }

            // 9 visible of 10 gives 9/10 = 0.9.
            Assert.Equal(0.9f, window.ScrollBar.barSize, 3);
        }

        // A module's on/off parameter as its parameter data map holds it.
        private class SwitchRow : IDataMap
        {
            /// <summary>
            /// Returned by GetObjectName, and it is the only value that differs between rows.
            /// </summary>
            private readonly string name;

            public SwitchRow(string name)
            {
                this.name = name;
                // The values of a plain on/off switch: shown in arcade, not hidden, not optional,
                // off by default.
                Data = new BinaryDataMap(new SortedList<string, BinaryDataMap.Value> {
                    { "DescriptionLV", new BinaryDataMap.Value("") }, { "Hidden", new BinaryDataMap.Value(false) },
                    { "Optional", new BinaryDataMap.Value(false) }, { "InArcade", new BinaryDataMap.Value(true) },
                    { "Default", new BinaryDataMap.Value(false) }, { "HideValue", new BinaryDataMap.Value(false) } });
            }

            /// <summary>
            /// All ten rows share template id 1; they differ only by object name.
            /// </summary>
            public override int GetTemplateID() { return 1; }
            public override string GetObjectName() { return name; }
        }
    }
}
