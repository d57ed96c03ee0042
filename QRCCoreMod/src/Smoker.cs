/*
 * Implements a single race against NPC opponents, each of which gets a SmokerBehavior set up with
 * a smoke interval and duration. The user is started when the race starts, and the NPCs are
 * started by a timer 4 seconds after the countdown begins. Because the user's countdown is longer
 * by HeadStart, the NPCs gain that many seconds. SmokerMeta declares the extra parameters and
 * rejects settings whose interval is not positive or is shorter than the smoke duration. Medals go
 * only to a first-place finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QRCCoreMod;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;

public class Smoker : SingleRace
{
	/// <summary>
	/// Seconds the NPCs race before the countdown ends for the player.
	/// </summary>
	private float headStart = 0f;
	private float smokeInterval = 8f;
	private float smokeDuration = 5f;

	private float bossStartTime = -1f;

	public Smoker(IGameModeUtilities utils, IDictionary<string, object> info) :base(utils, info)
	{
		// HeadStart is optional and defaults to 0. SmokeInterval and SmokeDuration must be present
		// as floats, or the cast or lookup throws.
		headStart = info.ContainsKey("HeadStart") ? (float)info["HeadStart"] : 0f;
		smokeInterval = (float)info["SmokeInterval"];
		smokeDuration = (float)info["SmokeDuration"];
	}

	protected override void StartRacer(IPlayer player)
	{
		base.StartRacer(player);
		// Every racer except the user gets smoke behaviour.
		if (!player.Equals(GetUserPlayer()))
		{
			SmokerBehavior smoker = player.Racer.UnityObject.AddComponent<SmokerBehavior>();
			smoker.Init(player.Racer, smokeInterval, smokeDuration);
		}
	}

	protected override void DeactivateRacer(IPlayer player)
	{
		IRacerBase racer = player.Racer;
		if (racer != null)
		{
			RemoveComponentSafe<SmokerBehavior>(racer);
		}
		base.DeactivateRacer(player);
	}

	protected override void OnRaceStart()
	{
		// Only the user is started here. The NPCs were already started by StartNPCs during the
		// countdown.
		StartTime = Time.time;
		StartRacer(GetUserPlayer());
	}

	private void StartNPCs()
	{
		foreach (var player in Players)
		{
			if (!player.Equals(GetUserPlayer()))
			{
				StartRacer(player);
				bossStartTime = Time.time;
			}
		}
	}

	protected override void StartCountdown()
	{
		// Example: with HeadStart 3 the user's countdown lasts 7 seconds while the NPCs start at
		// 4, giving them 3 seconds of racing first.
		SetupCountdown(4f + headStart);
		utilities.RunLater(StartNPCs, 4f);
	}

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
		RewardMedals medal = RewardMedals.NONE;
		// Only the player placed first can earn a medal. A first place with a negative EndTime
		// stays at BRONZE.
		if (GetPlayerPlacements(true, false)[0].Equals(player))
		{
			medal = RewardMedals.BRONZE;
			float time = player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime;
			if (time >= 0f && time <= silverTarget)
			{
				if (time <= goldTarget)
				{
					medal = RewardMedals.GOLD;
				}
				else
				{
					medal = RewardMedals.SILVER;
				}
			}
		}
		return medal;
    }

	protected override bool[] GetReverseResultSortingLogic()
	{
		return new bool[]{true, true, true};
	}

	protected override MatchResult CreateResult()
	{
		return CreateResultForUser();
	}
}

public class SmokerMeta : SingleRaceMeta
{
	public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
	{
		return new Smoker(utilities, info);
	}

	public override string NameLV{ get{ return "LV_BOSS_AE_T4";} }
	public override string DescriptionLV{ get{ return "LV_BOSS_AE_T4_DESC";} }
	public override int IconAssetId{ get{ return 224000;} }
	public override string[] StatsKeys{ get{ return null;} }

	protected override IDictionary<string, GameModeParameter> GetParameterInfo()
	{
		IDictionary<string, GameModeParameter> parameterInfo = base.GetParameterInfo();
		GameModeParameter headStart = new GameModeParameter("HeadStart", DefaultParameterFormatting.FormatParamTime);
		parameterInfo["HeadStart"] = headStart;
		GameModeParameter smokeInterval = new GameModeParameter("SmokeInterval", DefaultParameterFormatting.FormatParamTime);
		parameterInfo["SmokeInterval"] = smokeInterval;
		GameModeParameter smokeDuration = new GameModeParameter("SmokeDuration", DefaultParameterFormatting.FormatParamTime);
		parameterInfo["SmokeDuration"] = smokeDuration;
		SetTargetFormatter(parameterInfo, DefaultParameterFormatting.FormatParamPlacement,
		                   DefaultParameterFormatting.FormatParamTimePrecise, DefaultParameterFormatting.FormatParamTimePrecise);
		return parameterInfo;
	}

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        bronzeLv = "LV_NEXT_BETTER_PLACE_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv = "LV_NEXT_BETTER_TIME_GOLD";
    }

	public override bool AreParametersValid(IDictionary<string, object> info)
	{
		bool valid = base.AreParametersValid(info);
		// A missing key leaves -1, which fails the positive checks below.
		float smokeDuration = -1f;
		float smokeInterval = -1f;
		if (info.ContainsKey("SmokeInterval"))
		{
			smokeInterval = (float) info["SmokeInterval"];
		}
		if (info.ContainsKey("SmokeDuration"))
		{
			smokeDuration = (float) info["SmokeDuration"];
		}
		// Example: interval 8 with duration 5 passes, and interval 5 with duration 8 fails.
		return valid && smokeInterval > 0 && smokeDuration > 0f && smokeInterval >= smokeDuration;
	}

	public override string InternalName{ get{ return "Smoker";} }
	public override bool IsAvailableInArcade{ get{ return false;} }
}
