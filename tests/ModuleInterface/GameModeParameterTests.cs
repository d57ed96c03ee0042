/*
 * Checks that a GameModeParameter built from a name finds its row in GameModeParameter.Defaults.
 * It takes its value type, localisation key, visibility and default from that row, and keeps its
 * default inside the minimum and maximum, both as loaded and after SetRange or a new default.
 */
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface;
using Xunit;

namespace LORVOLIA.Tests.ModuleInterface
{
    public class GameModeParameterTests
    {
        // A row of the game-mode parameter datamap, as the loader would build it.
        private class ParameterRow : IDataMap
        {
            private readonly string name;

            public ParameterRow(string name, SortedList<string, BinaryDataMap.Value> values)
            {
                this.name = name;
                Data = new BinaryDataMap(values);
            }

            public override int GetTemplateID() { return 1; }
            public override string GetObjectName() { return name; }
            /// <summary>
            /// The key is the name with an LV_Param_ prefix, which NameLv is expected to return.
            /// </summary>
            public override string GetLV() { return "LV_Param_" + name; }
        }

        [Fact]
        public void TakesItsDefaultsFromTheDatamapAndClampsThemToItsRange()
        {
            // The default of 9 lies above the maximum of 5, and the row's numbers are ints, so
            // ValueType is expected to be int.
            GameModeParameter.Defaults = new List<IDataMap> { new ParameterRow("Laps", new SortedList<string, BinaryDataMap.Value> {
                { "DescriptionLV", new BinaryDataMap.Value("LV_Param_Laps_Desc") }, { "Hidden", new BinaryDataMap.Value(false) },
                { "Optional", new BinaryDataMap.Value(false) }, { "InArcade", new BinaryDataMap.Value(true) },
                { "Minimum", new BinaryDataMap.Value(1) }, { "Maximum", new BinaryDataMap.Value(5) },
                { "Default", new BinaryDataMap.Value(9) }, { "HideValue", new BinaryDataMap.Value(0) } }) };

            GameModeParameter laps = new GameModeParameter("Laps");
            Assert.Equal(typeof(int), laps.ValueType);
            Assert.Equal("LV_Param_Laps", laps.NameLv);
            // The row is neither hidden nor optional and is in arcade, and the parameter is
            // expected to be user-definable.
            Assert.True(laps.IsUserDefinable);
            // 9 is clamped down to the maximum, 5.
            Assert.Equal(5, laps.DefaultValue);

            // Narrowing the range to 2..3 clamps the current 5 down to 3.
            laps.SetRange(2, 3);
            Assert.Equal(3, laps.DefaultValue);
            // 0 is below the new minimum of 2, so 2 is stored.
            laps.DefaultValue = 0;
            Assert.Equal(2, laps.DefaultValue);
        }
    }
}
