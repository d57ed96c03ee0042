/*
 * Describes the Courier mode to the host game: its localization keys, menu icon, arcade
 * availability, the stats it records and how they are labelled, the parameters a race can be set
 * up with, medal hint keys and result formatting. CreateGameModeInstance is the factory that
 * builds a Courier match from the utilities and the chosen parameter values.
 */
using System.Collections.Generic;
using QRCModuleInterface;

public class CourierMeta : QRCModuleInterface.ARaceMeta
{
    public override string NameLV { get { return "LV_GAMEMODE_COURIER"; } }
    public override string DescriptionLV { get { return "LV_GAMEMODE_COURIER_DESC"; } }

    // Service menu icon key to use
    public override int IconAssetId { get { return 224002; } }
    public override string InternalName { get { return "Courier"; } }

    // Whether this mode can be placed in the Arcade menu
    public override bool IsAvailableInArcade { get { return true; } }

    /// <summary>
    /// The three stat names FormatStats handles itself; StatsKeys hands out this same array
    /// instance on every call.
    /// </summary>
    private string[] keys = new string[] {  "count", "collected", "lost"};
    public override string[] StatsKeys { get { return keys; } }

    /// <summary>
    /// Each known stat gets its own label key and shows its value's text, with a missing value
    /// shown as 0; for example a null "lost" yields the label key LV_STATS_TOTAL_LOST and the text
    /// "0". Any other name is passed to the base class.
    /// </summary>
    public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText){
        switch(Name)
        {
            case "count":                   if (Value == null) Value = 0; LabelText = "LV_STATS_TOTAL_RACES";                                             ValueText = Value.ToString(); return true;
			case "collected":               if (Value == null) Value = 0; LabelText = "LV_STATS_TOTAL_COLLECTED";                                         ValueText = Value.ToString(); return true;
			case "lost":					if (Value == null) Value = 0; LabelText = "LV_STATS_TOTAL_LOST";                                              ValueText = Value.ToString(); return true;
		}

		return base.FormatStats(Name, Value, out LabelText, out ValueText);
	}

	protected override IDictionary<string, GameModeParameter> GetParameterInfo()
	{
		IDictionary<string, GameModeParameter> paramInfo = base.GetParameterInfo();

		// fix and hide laps parameter because race is timed
		GameModeParameter p = paramInfo["Laps"];
		p.SetFixed(0);
		p.IsHidden = true;
		paramInfo["Laps"] = p;

		GameModeParameter param2 = new GameModeParameter("Duration", DefaultParameterFormatting.FormatParamTime);
		paramInfo["Duration"] = param2;

		// SpeedLossRate and SteerLossRate are multiplied by the held count in
		// CourierRacerBehaviour to cut a loaded racer's top speed and steering.
		GameModeParameter param3 = new GameModeParameter("SpeedLossRate", DefaultParameterFormatting.FormatParamPercent);
		paramInfo["SpeedLossRate"] = param3;

		GameModeParameter param4 = new GameModeParameter("SteerLossRate", DefaultParameterFormatting.FormatParamPercent);
		paramInfo["SteerLossRate"] = param4;

		GameModeParameter param5 = new GameModeParameter("NumObjects", DefaultParameterFormatting.FormatParam);
		paramInfo["NumObjects"] = param5;

		GameModeParameter param6 = new GameModeParameter("ItemId", (FormatValueLvDelegate)null);
		paramInfo["ItemId"] = param6;

		SetTargetFormatter(paramInfo, DefaultParameterFormatting.FormatParamObjects);

		return paramInfo;
	}

	public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
	{
		bronzeLv = "LV_NEXT_BETTER_COLLECT_BRONZE";
		silverLv = "LV_NEXT_BETTER_COLLECT_SILVER";
		goldLv   = "LV_NEXT_BETTER_COLLECT_GOLD";
	}
	
	public override string[] GetResultDataLVs(object[] data, out string[] dataStrings)
	{
		return DefaultResultFormatting.FormatCourierResults(data, out dataStrings);
	}
	

	public override QRCModuleInterface.AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
		return new Courier(utilities, info);
    }
}
