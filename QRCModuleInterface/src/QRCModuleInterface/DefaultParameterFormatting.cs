/*
 * Formatting callbacks that share one shape: each takes a boxed parameter value, writes the
 * display text to valString and returns a key string, mostly an LV_Target_ key. The time
 * formatters go through GetFormattedTime, which turns a TimeSpan or a number of seconds into a
 * TimeSpan. GetFormattedTimeSpanLV then picks a seconds, minutes or hours layout.
 * FormatParamDatamap instead resolves an asset ID through DataMapping and returns that mapping's
 * LV.
 */
using System;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;

namespace QRCModuleInterface
{
    public static class DefaultParameterFormatting
    {
        public static string FormatParam(object val, out string valString)
        {
            valString = val.ToString();
            return valString;
        }

        /// <summary>
        /// val must be a boxed int. -1 is shown as the LV_INFINITE text instead of a number, and
        /// any other value as its plain string.
        /// </summary>
        public static string FormatParamIntWithInfinite(object val, out string valString)
        {
            int ammo = (int)val;
            if (ammo == -1)
            {
                valString = "LV_INFINITE";
            }
            else
            {
                valString = val.ToString();
            }

            return valString;
        } 
        
        public static string FormatParamPlacement(object val, out string valString)
        {
            valString = val.ToString();
            return "LV_Target_Placement";
        }

        public static string FormatParamLaps(object val, out string valString)
        {
            valString = val.ToString();
            return "LV_Target_Lap";
        }

        public static string FormatParamMeters(object val, out string valString)
        {
            valString = val.ToString();
            return "LV_Target_Meters";
        }
        public static string FormatParamKills(object val, out string valString)
        {
            valString = val.ToString();
            return "LV_Target_Kills";
        }

        /// <summary>
        /// val must be a boxed float. A value of 0 or less picks the boss key and exactly 1 the
        /// single key. Anything else picks the many key, so 3 gives LV_Target_HasToKillMany with
        /// valString "3".
        /// </summary>
        public static string FormatParamHasToKill(object val, out string valString)
        {
            valString = val.ToString();
            float number = (float)val;
            if (number <= 0)
            {
                return "LV_Target_HasToKillBoss";
            }
            else if (number == 1)
            {
                return "LV_Target_HasToKillOne";
            }
            else
            {
                return "LV_Target_HasToKillMany";			
            }
        }

        public static string FormatParamBoosts(object val, out string valString)
        {
            valString = val.ToString();
            return "LV_Target_BoostStack";
        }

        /// <summary>
        /// Convert.ToInt32 accepts any convertible numeric type and rounds fractions, so 2.6 shows
        /// as "3".
        /// </summary>
        public static string FormatParamObjects(object val, out string valString)
        {
            Debug.Log("Type: " + val.GetType() + " Value: " + val.ToString());
            valString = Convert.ToInt32(val).ToString();
            return "LV_Target_Objects";
        }

        /// <summary>
        /// The value's text is parsed, so strings and any numeric type work, and 42.6 shows as
        /// "43". Text that fails to parse leaves "---".
        /// </summary>
        public static string FormatParamPercent(object val, out string valString)
        {
            valString = "---";
            double percent = 0;
            if (double.TryParse(val.ToString(), out percent))
            {
                int percentagePoints = (int)Math.Round(percent);
                valString = percentagePoints.ToString();
            }
            return "LV_Target_Percent";
        }

        public static string FormatParamTime(object val, out string valString)
        {
            return GetFormattedTime(val, false, false, out valString);
        }

        public static string FormatParamTimePrecise(object val, out string valString)
        {
            return GetFormattedTime(val, false, true, out valString);
        }

        public static string FormatParamTimeFull(object val, out string valString)
        {
            return GetFormattedTime(val, true, true, out valString);
        }

        /// <summary>
        /// A null value returns the text "null". An ID whose mapping is missing, empty or holds the
        /// placeholder text returns a line naming the ID instead of an LV. valString is empty in
        /// every case.
        /// </summary>
        public static string FormatParamDatamap(object val, out string valString)
        {
            if (val == null)
            {
                valString = "";
                return "null";
            }

            int assetId = (int)val;
            IDataMap assetDataMap = DataMapping.Instance.GetAssetDataMappingForID(assetId);
            valString = "";
            if (assetDataMap == null || string.IsNullOrEmpty(assetDataMap.GetLV()) || assetDataMap.GetLV() == "Unknown_-1_FixYourDataMappings")
            {
                return "Datamap " + assetId + " has no LV";
            }
            return assetDataMap.GetLV();
        }
        public static string FormatParamEnum(object val, out string valString)
        {
            valString = "LV_" + val.ToString();
            return valString;
        }

        /// <summary>
        /// A TimeSpan is used as it is. Anything else is parsed as seconds, so 90 and "90" both
        /// become "1:30". Null or unparseable input keeps the seconds key and shows "--".
        /// </summary>
        private static string GetFormattedTime(object val, bool alwaysMinutes, bool withCentis, out string valString)
        {
            valString = "";
            string lv = "LV_Target_TimeSecs";
            TimeSpan span;
            if (val is TimeSpan)
            {
                span = (TimeSpan)val;
                lv = GetFormattedTimeSpanLV(span, alwaysMinutes, withCentis, out valString);
            }
            else
            {
                double dSecs;
                if (val != null && double.TryParse(val.ToString(), out dSecs))
                {
                    span = TimeSpan.FromSeconds(dSecs);
                    lv = GetFormattedTimeSpanLV(span, alwaysMinutes, withCentis, out valString);
                }
                else
                {
                    valString = "--";
                }
            }

            return lv;
        }

        private static string GetFormattedTimeSpanLV(TimeSpan span, bool alwaysMinutes, bool withCentis, out string valString)
        {
            // minutes counts all whole minutes, hours included, so hours can be split off below.
            // secs takes only the seconds part plus milliseconds.
            int minutes = (int)Math.Floor(span.TotalMinutes);
            int hours = minutes / 60;
            double secs = span.Seconds;
            secs += span.Milliseconds * 0.001;

            string lv = "LV_Target_TimeSecs";
            string sSecs = withCentis ? ".00" : "";
            string zeroLW = "0";
            valString = "";

            // With 3725.5 seconds and centis, hours is 1, minutes 2 and secs 5.5, giving
            // "1:02:05.50" under LV_Target_TimeHours. With 7.25 seconds and no forced minutes the
            // result is "7.25" under LV_Target_TimeSecs. Forcing minutes gives "0:07.25" under
            // LV_Target_TimeMins.
            if (hours >= 1)
            {
                lv = "LV_Target_TimeHours";
                zeroLW = "00";
                valString = hours + ":";
                minutes -= 60 * hours;
            }
            if (hours >= 1 || minutes >= 1 || alwaysMinutes)
            {
                if (hours < 1) lv = "LV_Target_TimeMins";
                sSecs = "00" + sSecs;
                valString += minutes.ToString(zeroLW) + ":";
            }
            else
            {
                // Without a minutes part, "#0" drops the leading zero, so 7 seconds reads "7"
                // rather than "07".
                sSecs = "#0" + sSecs;
            }
            valString += secs.ToString(sSecs);

            return lv;
        }
        
    }
}
