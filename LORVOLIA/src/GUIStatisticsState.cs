/*
 * Browses player statistics and achievements through a path of strings held in context. A selected
 * grid string, split on ':', is fed through Navigate segment by segment. Each call then rebuilds
 * the screen in SetupStatsGUI, which branches on context[0] and on the path depth. Stats are
 * gathered once in Setup by firing GET_PLAYER_STATS with an empty table for handlers to fill. Back
 * pops one or two segments, and an empty path leaves to the main menu. SetStatsGui and
 * SetAchievementsGui must be called before Setup, because SetupStatsGUI uses both windows
 * directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;

public class GUIStatisticsState : GUIGridState
{
	/// <summary>
	/// context[0] is a top category. Under "tracks" it continues with tier, track template ID and
	/// direction. Under "gm" it is "gm", the mode name, then optionally tier, track and direction.
	/// </summary>
	private List<string> context = new List<string>();

	private const int STATS_GRID_CONFIG = 1002020;
	private const int TIERS_GRID_CONFIG = 1002029;

	private const int FORWARD_ICON = 235000;
	private const int BACKWARD_ICON = 235001;
	/// <summary>
	/// Used as a base for numeric items that are not track mappings, so tier "3" gets TIER_ICON +
	/// 3.
	/// </summary>
	private const int TIER_ICON = 229999;
	private const int GLOBAL_ICON = 234002;
	private const int GM_ICON = 234001;
	private const int TRACKS_ICON = 234005;
	private const int ACHIEVEMENTS_MANUFACTURER_ICON = 234003;
	private const int ACHIEVEMENTS_TRACKS_ICON = 234004;
	private const int ACHIEVEMENTS_CAREER_ICON = 234000;
	private const int ACHIEVEMENTS_GENERAL_ICON = 234006;

	/// <summary>
	/// Whatever GET_PLAYER_STATS handlers put in the table; the global view expects keys such as
	/// ".medalsBronze".
	/// </summary>
	private Hashtable allStats;
	private ShipManufacturer_DataMap manu;
	private List<Campaign_DataMap> campaigns;
	private GUI_Statistics statsGui;
	private GUI_Achievements achievementsGui;

	/// <summary>
	/// Looked up through GetFormatter only to answer NeedsTrackSelection for "global" and "tracks".
	/// </summary>
	private readonly IStatsFormatter globalStatsFormatter = new GlobalStatsFormatter();
	private readonly IStatsFormatter tracksStatsFormatter = new TrackStatsFormatter();

	public GUIStatisticsState() : base("GUIStatisticsState") { }

	/// <summary>
	/// Sets the Statistices GUI
	/// </summary>
	/// <param name="gui">New GUI</param>
	public void SetStatsGui(GUI_Statistics gui)
	{
		statsGui = gui;
	}

	/// <summary>
	/// Sets the Achievements GUI
	/// </summary>
	/// <param name="gui">New GUI</param>
	public void SetAchievementsGui(GUI_Achievements gui)
	{
		achievementsGui = gui;
	}

	public override String BreadCrumbLV
	{
		get { return "LV_STATS"; }
	}

	protected override void OnDeactivate()
	{
		// Clearing the path makes the next visit start at the category grid.
		context.Clear();
		if (statsGui != null)
			statsGui.SetWindowVisible(false);
		if (achievementsGui != null)
			achievementsGui.SetWindowVisible(false);
		base.OnDeactivate();
	}

	protected override void Setup(Hashtable Details)
	{
		Hashtable stats = new Hashtable();
		// Handlers fill the passed table in place, and allStats keeps a reference to it.
		EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.GET_PLAYER_STATS, new ActionEventArgs(stats));

		allStats = stats;

		SetupStatsGUI();

		GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
	}

	protected override void OnItemHover(object item)
	{
		Debug.Log("Hover: " + item.ToString());
	}

	/// <summary>
	/// A top category name resets the path to that name. A game-mode name resets it to ["gm",
	/// mode]. Anything else, such as a tier number or track ID, is appended.
	/// </summary>
	private void Navigate(String str)
	{
		if (str == "global" || str == "tracks" || str == "gm" ||
		    str == "achievements_general" || str == "achievements_career" ||
		    str == "achievements_tracks" || str == "achievements_manufacturer")
		{
			context.Clear();
			context.Add(str);
		}

		else if (str == "FORWARD" || str == "BACKWARD")
		{
			// A direction replaces a trailing direction instead of stacking on it. Assumes context
			// is non-empty, since direction items only appear inside a category.
			if (context[context.Count - 1] == "FORWARD" || context[context.Count - 1] == "BACKWARD")
				context.RemoveAt(context.Count - 1);

			context.Add(str);
		}

		else if (IsGameMode(str))
		{
			context.Clear();
			context.Add("gm");
			context.Add(str);
		}


		else
		{
			context.Add(str);
		}

		SetupStatsGUI();
	}

	protected override void OnItemSelected(object item)
	{
		String name = item as String;
		// Track items look like "55:FORWARD", so one selection appends "55" and then "FORWARD",
		// jumping straight to the stats view.
		if (name.Contains(':'))
		{
			string[] parts = name.Split(':');
			foreach (string part in parts)
			{
				Navigate(part);
			}
		}
		else
		{
			Navigate(name);
		}
	}

	protected override int GetItemImage(object item)
	{
		String str = item as String;
		// Only the part before ':' picks the icon, so "55:FORWARD" shows track 55's icon.
		if (str.Contains(':'))
			str = str.Substring(0, str.IndexOf(':'));

		switch (str)
		{
			case "FORWARD":
				return FORWARD_ICON;
			case "BACKWARD":
				return BACKWARD_ICON;
			case "global":
				return GLOBAL_ICON;
			case "tracks":
				return TRACKS_ICON;
			case "gm":
				return GM_ICON;
			case "achievements_general":
				return ACHIEVEMENTS_GENERAL_ICON;
			case "achievements_career":
				return ACHIEVEMENTS_CAREER_ICON;
			case "achievements_manufacturer":
				return ACHIEVEMENTS_MANUFACTURER_ICON;
			case "achievements_tracks":
				return ACHIEVEMENTS_TRACKS_ICON;
			default:
				{
					// Here we assume its a track ID and we need to get the assetID for the grid from the template ID.
					int trackAsID = 0;
					// Positive numbers are tried as track template IDs. Numbers that don't map to
					// a track, such as tiers 1 to 7, fall back to TIER_ICON plus the number.
					if (Int32.TryParse(str,out trackAsID) && trackAsID > 0)
					{
						IDataMap assetForTid = DataMapping.Instance.GetAssetDataMappingForID(trackAsID);
						if (assetForTid is Tracks_DataMap)
							return ((Tracks_DataMap) assetForTid).GetGuiGridIconImages();
						return TIER_ICON + trackAsID;
					}

					// Inside the game-mode branch, mode names are matched against module meta to
					// use the mode's own icon.
					if (context.Count > 0 && context[0] == "gm")
					{
						List<AGameModeMeta> gms =
								Game.Instance.ModuleManager.FoundGameModeMetaInfo;

						foreach (AGameModeMeta gm in gms)
						{
							if (gm.InternalName == (String)item)
								return gm.IconAssetId;
						}
					}

					return -1;
				}
		}
	}

	protected override void OnBackClicked(GameObject go)
	{
		if (!GridGUI.BackButton.isEnabled)
			return;

		GridGUI.BackButton.isEnabled = false;
		// An empty path means the category grid is showing, so Back leaves the state.
		if (context.Count == 0)
		{
			RequestLeave("mainMenuClicked", cachedDetails);
		}
		else
		{
			String last = context[context.Count - 1];
			// A trailing direction or a no-track game mode is popped together with the entry
			// before it. From ["tracks","3","55","FORWARD"] this gives ["tracks","3"], the track
			// list. From ["gm", mode] it gives an empty path.
			if (last == "FORWARD" || last == "BACKWARD" || IsGameMode(last) && !NeedsTrackSelection(last))
				context.RemoveAt(context.Count - 1);

			context.RemoveAt(context.Count - 1);
			SetupStatsGUI();
		}
	}

	/// <summary>
	/// These seven strings are the top categories that Navigate resets on and SetupStatsGUI
	/// branches on.
	/// </summary>
	private void SetupCategoryGrid()
	{
		List<String> categories = new List<string>(3);
		categories.Add("global");
		categories.Add("tracks");
		categories.Add("gm");
		categories.Add("achievements_general");
		categories.Add("achievements_manufacturer");
		categories.Add("achievements_tracks");
		categories.Add("achievements_career");
		BuildGrid(STATS_GRID_CONFIG, GridGUI.GridButtonPrefab, categories);
	}

	public void SetupStatsGUI()
	{
		// An empty path shows the category grid with both windows hidden.
		if (context.Count == 0)
		{
			achievementsGui.SetWindowVisible(false);
			statsGui.SetWindowVisible(false);
			SetupCategoryGrid();
		}
		else
		{
			if (context[0] == "global")
			{
				achievementsGui.SetWindowVisible(false);
				statsGui.SetWindowVisible(false);
				// Expects allStats to hold the five keys read below; each value is shown through
				// ToString.
				statsGui.Setup(allStats, "global", string.Empty);
				statsGui.SetupEntry(".medalsBronze", "LV_STATS_BRONZE_MEDALS", allStats[".medalsBronze"].ToString());
				statsGui.SetupEntry(".medalsSilver", "LV_STATS_SILVER_MEDALS", allStats[".medalsSilver"].ToString());
				statsGui.SetupEntry(".medalsGold", "LV_STATS_GOLD_MEDALS", allStats[".medalsGold"].ToString());
				statsGui.SetupEntry(".parts", "LV_STATS_UNLOCKED_PARTS", allStats[".parts"].ToString());
				statsGui.SetupEntry(".racers", "LV_STATS_UNLOCKED_RACERS", allStats[".racers"].ToString());
				statsGui.SetWindowVisible(true);
			}
			else if (context[0] == "tracks")
			{
				achievementsGui.SetWindowVisible(false);
				SetupTrackSelection();
			}
			else if (context[0] == "gm")
			{
				achievementsGui.SetWindowVisible(false);
				SetupGameModeSelection();
			}
			else if (context[0] == "achievements_general")
			{
				statsGui.SetWindowVisible(false);
				SetupAchievementsGeneralSelection();
			}
			else if (context[0] == "achievements_manufacturer")
			{
				statsGui.SetWindowVisible(false);
				SetupAchievementsManufacturerSelection();
			}
			else if (context[0] == "achievements_tracks")
			{
				statsGui.SetWindowVisible(false);
				SetupAchievementsTracksSelection();
			}
			else if (context[0] == "achievements_career")
			{
				statsGui.SetWindowVisible(false);
				SetupAchievementsCareerSelection();
			}
		}
	}

	/// <summary>
	/// Keeps achievements whose category starts with "Career" and groups them by the rest after
	/// "Career/", so "Career/X" is grouped under "X".
	/// </summary>
	private void SetupAchievementsCareerSelection()
	{
		List<Achievements_DataMap> achievements =
				DataMapping.Instance.GetAllDataMapsForType<Achievements_DataMap>();

		if (achievements != null)
		{
			achievementsGui.SetWindowVisible(true);
			Dictionary<string, List<Achievements_DataMap>> groupedAchievements =
					new Dictionary<string, List<Achievements_DataMap>>();

			List<Achievements_DataMap> sortedAchievements =
					achievements.Where(x => x.GetCategory().StartsWith("Career")).ToList();

			foreach (Achievements_DataMap achievement in sortedAchievements)
			{
				var category =
						achievement.GetCategory().Replace("Career/", String.Empty);
				if (!groupedAchievements.ContainsKey(category))
					groupedAchievements[category] = new List<Achievements_DataMap>();

				groupedAchievements[category].Add(achievement);
			}

			if (achievementsGui != null)
				achievementsGui.SetupAchievementsDisplay(groupedAchievements);
		}
	}


	/// <summary>
	/// One "Tracks" group of achievements whose category equals exactly "Tracks".
	/// </summary>
	private void SetupAchievementsTracksSelection()
	{
		List<Achievements_DataMap> achievements =
				DataMapping.Instance.GetAllDataMapsForType<Achievements_DataMap>();

		if (achievements != null)
		{
			achievementsGui.SetWindowVisible(true);
			Dictionary<string, List<Achievements_DataMap>> groupedAchievements =
					new Dictionary<string, List<Achievements_DataMap>>();

			groupedAchievements.Add("Tracks",
			                        achievements.Where(x => x.GetCategory()
			                                             .Equals("Tracks")).ToList());

			if (achievementsGui != null)
				achievementsGui.SetupAchievementsDisplay(groupedAchievements);
		}
	}

	/// <summary>
	/// One "Modes" group of achievements whose category equals exactly "Modes".
	/// </summary>
	private void SetupAchievementsGeneralSelection()
	{
		List<Achievements_DataMap> achievements =
				DataMapping.Instance.GetAllDataMapsForType<Achievements_DataMap>();

		if (achievements != null)
		{
			achievementsGui.SetWindowVisible(true);
			Dictionary<string, List<Achievements_DataMap>> groupedAchievements =
					new Dictionary<string, List<Achievements_DataMap>>();

			groupedAchievements.Add("Modes",
			                        achievements.Where(x => x.GetCategory().Equals("Modes")).ToList());

			if (achievementsGui != null)
				achievementsGui.SetupAchievementsDisplay(groupedAchievements);
		}
	}

	/// <summary>
	/// Four fixed groups by exact category match; a group with no matches is still added as an
	/// empty list.
	/// </summary>
	private void SetupAchievementsManufacturerSelection()
	{
		List<Achievements_DataMap> achievements =
				DataMapping.Instance.GetAllDataMapsForType<Achievements_DataMap>();


		if (achievements != null)
		{
			achievementsGui.SetWindowVisible(true);
			Dictionary<string, List<Achievements_DataMap>> groupedAchievements =
					new Dictionary<string, List<Achievements_DataMap>>();

			groupedAchievements.Add("IES", achievements.Where(x => x.GetCategory().Equals("IES")).ToList());
			groupedAchievements.Add("NIT", achievements.Where(x => x.GetCategory().Equals("NIT")).ToList());
			groupedAchievements.Add("NMW", achievements.Where(x => x.GetCategory().Equals("NMW")).ToList());
			groupedAchievements.Add("Manu", achievements.Where(x => x.GetCategory().Equals("Manu")).ToList());

			if (achievementsGui != null)
				achievementsGui.SetupAchievementsDisplay(groupedAchievements);
		}
	}

	/// <summary>
	/// n is the depth below the category, so the extra "gm" entry is not counted. Depth 1 lists
	/// tiers, 2 lists tracks, 3 lists directions, and 4 shows the stats window.
	/// </summary>
	private void SetupTrackSelection()
	{
		int n = context.Count;
		bool isGM = context[0] == "gm";

		if (isGM)
			--n;

		List<String> tiers = new List<string>();
		int config = STATS_GRID_CONFIG;
		switch (n)
		{
			case 1: // Level
				for (int i = 1; i <= 7; ++i)
				{
					tiers.Add(i.ToString());
				}
				config = TIERS_GRID_CONFIG;
				break;
			case 2: // Track
				// The tier sits at context[1] under "tracks" and at context[2] under a game mode.
				int tier = int.Parse(context[isGM ? 2 : 1]);
				List<Tracks_DataMap> set = DataMapping.Instance.GetAllDataMapsForType<Tracks_DataMap>();

				foreach (Tracks_DataMap dm in set)
				{
					int[] t = dm.GetTier(tier);
					// A track is listed only if it is released and its first value for this tier
					// is positive.
					if (dm.GetReleased() > 0 && t != null && t.Length > 0 && t[0] > 0)
					{
						tiers.Add(dm.GetTemplateID() + ":FORWARD");
					}
				}
				break;
			case 3:
				tiers.Add("FORWARD");
				tiers.Add("BACKWARD");
				break;
			case 4:
				// For ["gm", mode, "2", "55", "FORWARD"], stats are set up for the mode with
				// "2:55:FORWARD". The plain track path uses "track" with the same three segments.
				if (isGM)
					statsGui.Setup(allStats, context[1], string.Join(":", context.GetRange(2, 3).ToArray()));
				else
					statsGui.Setup(allStats, "track", string.Join(":", context.GetRange(1, 3).ToArray()));
				HandleCellMenuCreated(null, null);
				statsGui.SetWindowVisible(true);
				return;
		}

		// Reached for every depth except 4; any depth other than 1 to 3 builds an empty grid with
		// the stats config.
		BuildGrid(config, GridGUI.GridButtonPrefab, tiers);
		statsGui.SetWindowVisible(false);
	}

	/// <summary>
	/// At depth 1, lists modes that declare StatsKeys. Deeper, a mode either goes through track
	/// selection or shows its stats directly with an empty suffix.
	/// </summary>
	private void SetupGameModeSelection()
	{
		int n = context.Count;
		if (n == 1)
		{
			List<String> gms = new List<string>();

			List<AGameModeMeta> gmms =
					Game.Instance.ModuleManager.FoundGameModeMetaInfo;


			foreach (AGameModeMeta gm in gmms)
			{
				if (gm.StatsKeys == null)
					continue;

				gms.Add(gm.InternalName);
			}

			BuildGrid(STATS_GRID_CONFIG, GridGUI.GridButtonPrefab, gms);
			statsGui.SetWindowVisible(false);
		}

		else if (n > 1)
		{
			if (NeedsTrackSelection(context[1]))
			{
				SetupTrackSelection();
			}

			else
			{
				statsGui.SetWindowVisible(false);
				statsGui.Setup(allStats, context[1], string.Empty);
				HandleCellMenuCreated(null, null);
				statsGui.SetWindowVisible(true);
			}
		}
	}

	/// <summary>
	/// Linear scan of the module's game-mode meta by InternalName.
	/// </summary>
	private bool IsGameMode(String str)
	{
		List<AGameModeMeta> gmms =
				Game.Instance.ModuleManager.FoundGameModeMetaInfo;


		foreach (AGameModeMeta gm in gmms)
		{
			if (gm.InternalName == str)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Names without a formatter never need track selection.
	/// </summary>
	private bool NeedsTrackSelection(String str)
	{
		IStatsFormatter f = GetFormatter(str);
		return (f != null) ? f.StatsNeedTrackSelection : false;
	}

	/// <summary>
	/// "global" and "tracks" use the local formatters. Other names resolve to the matching
	/// game-mode meta itself, or null when nothing matches.
	/// </summary>
	private IStatsFormatter GetFormatter(String str)
	{
		if (str == "global")
			return globalStatsFormatter;

		else if (str == "tracks")
			return tracksStatsFormatter;

		else
		{
			List<AGameModeMeta> gmms =
					Game.Instance.ModuleManager.FoundGameModeMetaInfo;


			foreach (AGameModeMeta gm in gmms)
			{
				if (gm.InternalName == str)
					return gm;
			}
		}

		return null;
	}
}
