/*
 * Checks that DefaultParameterFormatting returns a localisation key for a parameter value and
 * gives the text to show through the out parameter. For times, the key names the largest unit
 * present.
 */
using System;
using QRCModuleInterface;
using Xunit;

namespace LORVOLIA.Tests.ModuleInterface
{
    public class DefaultParameterFormattingTests
    {
        [Fact]
        public void TimesGetTheKeyOfTheirLargestUnit()
        {
            string shown;
            // 5.5 seconds is under a minute, so the key is seconds and the precise form shows two
            // decimals.
            Assert.Equal("LV_Target_TimeSecs", DefaultParameterFormatting.FormatParamTimePrecise(5.5, out shown));
            Assert.Equal("5.50", shown);
            // 65 seconds is 1 minute 5 seconds, so the key is minutes and the text is m:ss.
            Assert.Equal("LV_Target_TimeMins", DefaultParameterFormatting.FormatParamTime(TimeSpan.FromSeconds(65), out shown));
            Assert.Equal("1:05", shown);
            // 3725.5 seconds is 1 h 2 min 5.5 s, so hours lead the text and the precise form keeps
            // the fraction of the seconds.
            Assert.Equal("LV_Target_TimeHours", DefaultParameterFormatting.FormatParamTimePrecise(3725.5, out shown));
            Assert.Equal("1:02:05.50", shown);
        }

        [Fact]
        public void ValuesGetTheirKeyAndDisplayText()
        {
            string shown;
            // -1 gets the infinite key; the shown text is not checked here.
            Assert.Equal("LV_INFINITE", DefaultParameterFormatting.FormatParamIntWithInfinite(-1, out shown));
            // 42.6 is shown rounded to the whole percent, 43.
            Assert.Equal("LV_Target_Percent", DefaultParameterFormatting.FormatParamPercent(42.6f, out shown));
            Assert.Equal("43", shown);
            Assert.Equal("LV_Target_HasToKillOne", DefaultParameterFormatting.FormatParamHasToKill(1f, out shown));
            Assert.Equal("LV_BACKWARD", DefaultParameterFormatting.FormatParamEnum(TrackDirection.BACKWARD, out shown));
        }
    }
}
