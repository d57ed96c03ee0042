using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/// <summary>
/// Progress toward one achievement, keyed by the template id of its data map entry; only the id and
/// current progress are saved, the maximum is looked up again on every construction.
/// </summary>
[Serializable]
public class Achievement
{
	private int id;
	private int progress;
	private int maxProgress;
	
	// static data
	private static Dictionary<string, int> medalValues;
	private static Dictionary<string, int> challengeLegendarySpecialValues;
	
	/// <summary>
	/// Missing "id" or "p" children fall back to 0, so a damaged node yields an achievement with id
	/// 0 and no progress.
	/// </summary>
	public Achievement(NBTNode data)
	{
		id = data.GetChildValue<int>("id", 0);
		progress = data.GetChildValue<int>("p", 0);
		
		// Must run after id is set, because the maximum comes from the data map entry for that id.
		SetupProgress();
	}
	
	public Achievement(int id)
	{
		this.id = id;
		this.progress = 0;
		
		SetupProgress();
	}
	
	public int Id
	{
		get { return id; }
	}
	
	public int Progress
	{
		get { return progress; }
	}
	
	public int MaxProgress
	{
		get { return maxProgress; }
	}
	
	public bool Unlocked
	{
		get { return Progress >= MaxProgress; }
	}
	
	// This will initialize maxProgress when created.
	private void SetupProgress()
	{
		Achievements_DataMap achiev = DataMapping.Instance.GetAssetDataMappingForID<Achievements_DataMap>(id);
		
		if (achiev == null)
		{
			// With a maximum of 0, Unlocked is true at once because any progress is at least 0.
			maxProgress = 0;
			return;
		}
		
		// Setup max progress. There are currently three types of achievements:
		// 
		// - STATS_GREATER_EQUAL: increases progress based on a stat value, max progress
		// is the value set in the achievement.
		// 
		// - ACHIEVEMENTS: Progress will be the number of achievements unlocked in the
		// list of achievements. The max progress for this type is the number of achievements
		// in the list.
		//
		// - CHALLENGE: progress will be for campaigns the number of regular medals in the campaign and,
		//              for challenges, getting a gold medal
		//
		switch (achiev.GetAchievementType())
		{
		case "STATS_GREATER_EQUAL":
			maxProgress = achiev.GetValue();
			break;
		case "ACHIEVEMENTS":
			// Simple, max progress is the number of achievements specified
			maxProgress = achiev.GetIds().Length;
			break;
		case "CHALLENGE":
			// Condition 1: challenge id
			if (achiev.GetIds().Length == 2)
			{
				// Get campaign id
				int campaignId = achiev.GetIds()[1];
				// If the campaign is missing, maxProgress stays 0 and the achievement counts as
				// unlocked.
				CampaignTier_DataMap campaign = DataMapping.Instance.GetAssetDataMappingForID(campaignId) as CampaignTier_DataMap;
				// Count number of challenges
				if (campaign != null)
					maxProgress = campaign.GetChallenges().Count;
			}
			// Condition 2: challenge value (gold, silver, legend...)
			else if (achiev.GetIds().Length == 3)
			{
				// Just one gold medal
				maxProgress = 1;
			}
			break;
		default:
			// We only support one shot achievements at the moment
			maxProgress = 1;
			break;
		}
	}
	
	public NBTNode Serialize()
	{
		NBTNode node = new NBTNode();
		
		node.SetChildValue<int>("id", id);
		node.SetChildValue<int>("p", progress);
		
		return node;
	}
	
	// Generic function that will update progress if necessary
	// returns true if the achievement got unlocked
	private bool UpdateProgress(int progress)
	{
		bool wasUnlocked = this.Unlocked;
		// Progress is clamped to the maximum, so a stat of 250 against a maximum of 100 stores
		// 100.
		this.progress = Math.Min(progress, this.MaxProgress);
		// True only on the call that crosses the threshold, so repeat calls never report an unlock
		// twice.
		return this.Unlocked && !wasUnlocked;
	}

	// Returns true if achievement could be unlocked
	public static bool Check(Achievements_DataMap achiev, Dictionary<int, Achievement> achievs, Dictionary<string, Dictionary<string, object>> stats, Dictionary<string, int> challengeMedals)
	{
		// The key into achievs is the template id, which must match the id the instance was built
		// with.
		int id = achiev.GetTemplateID();
		
		// Don't check achievements already unlocked
		bool isNew = !(achievs.ContainsKey(id) && achievs[id].Unlocked);
		if (!isNew)
			return false;
		
		// Get achievement instance from profile or create a new one
		Achievement achievement;
		// A new instance is not added to achievs until it has progress, so checks that find
		// nothing leave the dictionary untouched.
		if (achievs.ContainsKey(id))
			achievement = achievs[id];
		else
			achievement = new Achievement(id);
		
		// Do different checks depending if the achievement is new
		// Get value for achievement (simple)
		switch (achiev.GetAchievementType())
		{
		case "STATS_GREATER_EQUAL":
			{
				// Achievements with value 0 are not valid to us and are ignored.
				if (achiev.GetValue() == 0)
					return false;
				
				// Get player stats and evaluate
				int stat = GetStatsValue(stats, achiev.GetStatsSection(), achiev.GetKey());
				// Update achiev progress (automatically limited to max)
				achievement.UpdateProgress(stat);
			}
			break;
		case "ACHIEVEMENTS":
			{
				// Achievements with empty achiev list are not valid to us and are ignored.
				if (achiev.GetIds().Length == 0)
					return false;
				
				// Loop through all other achievements that we need progress on in this achievement and
				// check how many has been unlocked. Achievement progress will be how many unlocked, 
				// max progress is sum of all possible
				int unlockedCount = 0;
				foreach (int nid in achiev.GetIds())
				{
					// Check if achievement exists and is unlocked
					if (achievs.ContainsKey(nid) && achievs[nid].Unlocked)
						unlockedCount++;
				}
				// Achievements listed here must be checked first in the same pass, or this count
				// lags by one pass.
				achievement.UpdateProgress(unlockedCount);
			}
			break;
		case "CHALLENGE":
			// 3 types of CHALLENGE achievements:
			// one with three ids is if a medal was achieved (silver, gold, legendary)
			// one with two is in case of the full campaign, max progress is number of 
			// challenges in campaign
			int[] ids = achiev.GetIds();

			// A value of 0 or less counts every recorded medal, since any stored medal value is at
			// least 0.
			int value = achiev.GetValue(); // 1:gold, 2:silver, 3:legendary
				
			if (ids.Length == 2) // CAMPAIGN:ID:
			{
				// The trailing colon keeps campaign 1 from matching keys of campaign 12, e.g.
				// "5:1:" versus "5:12:3".
				string ch = ids[0] + ":" + ids[1] + ":";
				int medalCount = 0;
				foreach (var medal in challengeMedals)
				{
					if (medal.Key.StartsWith(ch) && medal.Value >= value)
						medalCount++;
				}
				
				// Sanity check, make sure campaign really exists, 
				// if not, skip this achievement
				CampaignTier_DataMap campaign = DataMapping.Instance.GetAssetDataMappingForID(ids[1]) as CampaignTier_DataMap;
				if (campaign != null)
					achievement.UpdateProgress(medalCount);
			}
			else if (ids.Length == 3)
			{
				// The key has no trailing colon, so it must equal the stored medal key exactly.
				string ch = ids[0] + ":" + ids[1] + ":" + ids[2];
				if (challengeMedals.ContainsKey(ch) && challengeMedals[ch] >= value)
					achievement.UpdateProgress(1);
			}
			else
				return false;
			break;
		}
		
		// Add to profile achievements only if progress is not 0
		if (achievement.Progress > 0 && !achievs.ContainsKey(id))
			achievs.Add(id, achievement);
		
		// A CHALLENGE entry whose campaign is missing still returns true, because its maximum is
		// 0.
		return achievement.Unlocked;
	}

	// Utility method for getting a stats value, or 0 if the section or key doesn't exist
	private static int GetStatsValue(Dictionary<string, Dictionary<string, object>> stats, string section, string key)
	{
		if (!stats.ContainsKey(section))
			return 0;

		if (!stats[section].ContainsKey(key))
			return 0;
		
		// Unboxing throws InvalidCastException if the stored stat is anything but a boxed int,
		// such as a long or float.
		return (int)stats[section][key];
	}
}
