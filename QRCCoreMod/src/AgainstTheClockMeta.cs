/*
 * Describes the Against the Clock mode to the game-mode framework: its localization keys, icon,
 * arcade availability, stats keys and the labels for each stat. It also declares the parameters
 * the mode takes and builds an AgainstTheClock instance from them. GetParameterInfo pins Laps to 0
 * and adds LoseInterval, AreParametersValid requires LoseInterval to be positive, and
 * CreateGameModeInstance forces Laps to 0 again before construction.
 */
using System.Collections.Generic;
using QRCModuleInterface;

public class AgainstTheClockMeta : ARaceMeta
{
	public override string NameLV
	{
		get
		{
			return "LV_CHALLENGE_AGAINST_CLOCK";
		}
	}
	
	public override string DescriptionLV
	{
		get
		{
			return "LV_CHALLENGE_AGAINST_CLOCK_DESC";
		}
	}
	
	public override int IconAssetId
	{
		get
		{
			return 224001;
		}
	}
	
	public override string InternalName
	{
		get
		{
			return "AgainstTheClock";
		}
	}
	
	public override bool IsAvailableInArcade
	{
		get
		{
			return true;
		}
	}

	public override string[] StatsKeys
	{
		get { return keys; }
	}

	/// <summary>
	/// Each known stat key maps to a label key. A null value, as for a stat never recorded, shows
	/// as 0, and damage defaults to a double zero. Unknown keys go to the base formatter.
	/// </summary>
	public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText)
	{
		switch (Name)
		{
			case "count":
				if (Value == null) Value = 0;
				LabelText = "LV_STATS_TOTAL_RACES";
				ValueText = Value.ToString();
				return true;
			case "top3":
				if (Value == null) Value = 0;
				LabelText = "LV_STATS_TOP3_COUNT";
				ValueText = Value.ToString();
				return true;
			case "kills":
				if (Value == null) Value = 0;
				LabelText = "LV_STATS_TOTAL_KILLS";
				ValueText = Value.ToString();
				return true;
			case "deaths":
				if (Value == null) Value = 0;
				LabelText = "LV_STATS_TOTAL_DEATHS";
				ValueText = Value.ToString();
				return true;
			case "damage":
				if (Value == null) Value = 0d;
				LabelText = "LV_STATS_TOTAL_DAMAGE";
				ValueText = Value.ToString();
				return true;
		}

		return base.FormatStats(Name, Value, out LabelText, out ValueText);
	}

    protected override IDictionary<string, GameModeParameter> GetParameterInfo()
    {
        IDictionary<string, GameModeParameter> info = base.GetParameterInfo();

        GameModeParameter laps = info["Laps"];
        laps.SetFixed(0);
        // The modified parameter is written back into the dictionary, not left to change in place.
        info["Laps"] = laps;

        GameModeParameter timeout = new GameModeParameter("LoseInterval", DefaultParameterFormatting.FormatParamTime);
        info["LoseInterval"] = timeout;

        // Medal targets display as placements, matching how
        // AgainstTheClock.GetRewardMedalForPlayer compares them.
        SetTargetFormatter(info, DefaultParameterFormatting.FormatParamPlacement);

        return info;
    }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        bronzeLv = "LV_NEXT_BETTER_PLACE_BRONZE";
        silverLv = "LV_NEXT_BETTER_PLACE_SILVER";
        goldLv = "LV_NEXT_BETTER_PLACE_GOLD";
    }

    public override string[] GetResultDataLVs(object[] data, out string[] dataStrings)
	{
        return DefaultResultFormatting.FormatEmptyResult(data, out dataStrings);
	}

    public override bool AreParametersValid(IDictionary<string, object> info)
    {
        // The cast unboxes, so LoseInterval must be stored as a float; a positive value keeps the
        // kickout timer and the GUI countdown meaningful.
        return base.AreParametersValid(info) &&
            (float)info["LoseInterval"] > 0;
    }

	public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
	{
        // This also overwrites Laps in the caller's dictionary, because the same dictionary is
        // passed on to the mode.
        info["Laps"] = 0;

        return new AgainstTheClock(utilities, info);
	}

    /// <summary>
    /// These names match the keys handled in FormatStats and written by
    /// AgainstTheClock.UpdateStats.
    /// </summary>
    private string[] keys = { "count", "top3", "kills", "deaths", "damage" };
}
