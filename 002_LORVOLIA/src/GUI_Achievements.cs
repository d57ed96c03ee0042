using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window listing achievements grouped by category: a line per category, then a line per
/// achievement with its name and description.
/// </summary>
public class GUI_Achievements : AbstractGUIWindow
{
	public UIGrid Grid;
	public GUI_StatisticsEntry EntryPrefab;

	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		initialised = true;
		initialised &= (Grid != null);
		initialised &= (EntryPrefab != null);

		if (initialised)
		{
			ClearGrid();
		}
	}

	public override void CalledAfterEnabledChanged(bool active)
	{
		// The prefab lives under a template parent that must not show.
		EntryPrefab.transform.parent.gameObject.SetActiveRecursively(false);
	}

	protected override void ConnectEventHandlers()
	{
	}

	protected override void DisConnectEventHandlers()
	{
	}

	public void ClearGrid()
	{
		foreach (Transform t in Grid.transform)
		{
			t.gameObject.SetActiveRecursively(false);
			GameObject.Destroy(t.gameObject);
		}
	}

	public void SetupAchievementsDisplay(Dictionary<string, List<Achievements_DataMap>> groupedAchievements)
	{
		ClearGrid();
		foreach (KeyValuePair<string, List<Achievements_DataMap>> group in groupedAchievements)
		{
			AddEntry(group.Key, group.Key, string.Empty);
			foreach (Achievements_DataMap achievement in group.Value)
			{
				AddEntry(achievement.GetKey(), achievement.GetLV(), achievement.GetDescriptionLV());
			}
		}
		Grid.Reposition();
	}

	private void AddEntry(string key, string name, string value)
	{
		GameObject go = (GameObject)Instantiate(EntryPrefab.gameObject);
		GUI_StatisticsEntry entry = go.GetComponent<GUI_StatisticsEntry>();
		// The child-count prefix keeps the lines in the order they were added.
		entry.name = Grid.transform.GetChildCount().ToString("00_") + key;
		entry.SetValue(name, value);
		go.SetActiveRecursively(true);
		go.transform.parent = Grid.transform;
		go.transform.localScale = EntryPrefab.gameObject.transform.localScale;
	}
}
