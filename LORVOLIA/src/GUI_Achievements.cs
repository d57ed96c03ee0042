using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window listing achievements grouped by category: a line per category, then a line per
/// achievement with its name and description, in the statistics window's grid and scroll bar.
/// </summary>
public class GUI_Achievements : GUI_Statistics
{
	public void SetupAchievementsDisplay(Dictionary<string, List<Achievements_DataMap>> groupedAchievements)
	{
		ClearGrid();
		foreach (KeyValuePair<string, List<Achievements_DataMap>> group in groupedAchievements)
		{
			SetupEntry(group.Key, group.Key, string.Empty);
			foreach (Achievements_DataMap achievement in group.Value)
			{
				SetupEntry(achievement.GetKey(), achievement.GetLV(), achievement.GetDescriptionLV());
			}
		}
	}
}
