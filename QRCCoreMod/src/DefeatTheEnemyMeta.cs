/*
 * Describes the DefeatTheEnemy mode to the game: its localisation keys, icon and arcade
 * availability, stats keys with their display formatting, and setup parameters. Its factory
 * creates the DefeatTheEnemy race that reads those parameters.
 */
using System;
using System.Collections.Generic;
using QRCModuleInterface;
using UnityEngine;

public class DefeatTheEnemyMeta : ARaceMeta
{
    /// <summary>
    /// Combined "value:racer" keys pair a best value with the ship body stored next to it by
    /// DefeatTheEnemy.UpdateStats; FormatStats receives those as an object array.
    /// </summary>
    private string[] keys = {"count", "killsTarget", "kills", "deaths",
            "bestKills:bestKillsRacer", "bestTime:bestTimeRacer"};

    public override string InternalName
    {
        // Matches the stats category name that DefeatTheEnemy.UpdateStats writes under.
        get { return "DefeatTheEnemy"; }
    }

    public override string NameLV
    {
        get { return "LV_CHALLENGE_DEFEAT_THE_ENEMY"; }
    }

    public override string DescriptionLV
    {
        get { return "LV_CHALLENGE_DEFEAT_THE_ENEMY_DESC"; }
    }

    public override int IconAssetId
    {
        get { return 224005; }
    }

    public override bool IsAvailableInArcade
    {
        get { return true; }
    }

    public override string[] StatsKeys
    {
        get
        {
            return keys;
        }
    }

    public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText)
    {
        switch (Name)
        {
            case "count":
                // Totals that were never recorded are shown as 0.
                if (Value == null) Value = 0;
                LabelText = "LV_STATS_TOTAL_RACES";
                ValueText = Value.ToString();
                return true;
            case "kills":
                if (Value == null) Value = 0;
                LabelText = "LV_STATS_TOTAL_KILLS";
                ValueText = Value.ToString();
                return true;
            case "killsTarget":
                if (Value == null) Value = 0;
                LabelText = "LV_STATS_TOTAL_TARGET_KILLS";
                ValueText = Value.ToString();
                return true;
            case "deaths":
                if (Value == null) Value = 0;
                LabelText = "LV_STATS_TOTAL_DEATHS";
                ValueText = Value.ToString();
                return true;
            case "bestKills:bestKillsRacer":
                LabelText = "LV_STATS_BEST_KILLS";
                // A best value that was never set shows the not-available label; otherwise the
                // array is read as [value, racer body ID].
                if (Value == null)
                {
                    ValueText = "LV_STATS_NOT_AVAILABLE";
                }
                else
                {
                    object[] values = Value as object[];
                    ValueText = values[0].ToString() + " (" +
                            GlobalStatsFormatter.FormatDatamap((int)values[1]) + ")";
                }
                return true;
            case "bestTime:bestTimeRacer":
                LabelText = "LV_STATS_BEST_TIME";
                if (Value == null)
                {
                    ValueText = "LV_STATS_NOT_AVAILABLE";
                }
                else
                {
                    object[] values = Value as object[];
                    string timestring;
                    // The stored best time is read as seconds and formatted as a full time,
                    // followed by the racer's datamap name.
                    DefaultParameterFormatting.FormatParamTimeFull(TimeSpan.FromSeconds(Convert.ToDouble(values[0])),
                            out timestring);
                    ValueText = timestring + " (" + GlobalStatsFormatter.FormatDatamap(Convert.ToInt32(values[1])) + ")";
                }
                return true;
        }

        // Names not handled here fall through to the base formatter.
        return base.FormatStats(Name, Value, out LabelText, out ValueText);
    }

    protected override IDictionary<string, GameModeParameter> GetParameterInfo()
    {
        IDictionary<string, GameModeParameter> parameter = base.GetParameterInfo();

        GameModeParameter laps = parameter["Laps"];
        // Laps are fixed at 0 and allied NPCs fixed on for this mode.
        laps.SetFixed(0);
        parameter["Laps"] = laps;

        GameModeParameter alliedAI = parameter["AlliedNpcs"];
        alliedAI.SetFixed(true);
        parameter["AlliedNpcs"] = alliedAI;

        // Adds the NumTargetAI setting that the DefeatTheEnemy constructor reads as numTargets.
        GameModeParameter npc = new GameModeParameter("NumTargetAI", DefaultParameterFormatting.FormatParam);
        parameter["NumTargetAI"] = npc;

        // All three medal targets are formatted as precise times, since medals compare the user's
        // kill time against them.
        SetTargetFormatter(parameter, DefaultParameterFormatting.FormatParamTimePrecise, DefaultParameterFormatting.FormatParamTimePrecise, DefaultParameterFormatting.FormatParamTimePrecise);

        return parameter;
    }

    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
        return new DefeatTheEnemy(utilities, info);
    }

    public override string[] GetResultDataLVs(object[] data, out string[] dataStrings)
    {
        // Formats the [deadTargets, time] array produced by DefeatTheEnemy.GetResultDataForPlayer.
        return DefaultResultFormatting.FormatKillsTimeResult(data, out dataStrings);
    }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        // Medal hints ask for a better, lower time, matching the lower-is-better medal comparison.
        bronzeLv = "LV_NEXT_BETTER_TIME_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv = "LV_NEXT_BETTER_TIME_GOLD";
    }

    public override bool AreParametersValid(IDictionary<string, object> info)
    {
        // Adds no checks of its own; validity is whatever the base decides.
        bool x = base.AreParametersValid(info);

        return x;
    }
}
