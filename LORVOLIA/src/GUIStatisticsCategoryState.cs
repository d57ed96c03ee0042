/*
 * Drives a drill-down statistics browser on the shared grid, keeping the current path as strings
 * in context. A selection extends the path through Navigate, Back shortens it, and each change
 * ends in SetupStatsGUI. That method either fills the grid with the next choices or shows StatsGui
 * with player stats fetched in Setup. The top level offers "global", "tracks" and "gm"; track
 * stats go tier, then track id, then direction. A game mode either shows its stats at once or
 * reuses the track path after a leading "gm", as its formatter decides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;

public class GUIStatisticsCategoryState : GUIGridState
{
	private const int STATS_GRID_CONFIG = 1002020;
	public GUI_Statistics StatsGui;

	private Hashtable allStats;
	
	/// <summary>
	/// Path of choices, such as ["tracks", "2", "101", "FORWARD"] for tier 2, track 101, forward
	/// direction; an empty path means the top-level grid.
	/// </summary>
	private List<string> context = new List<string>();
	
	/// <summary>
	/// Icon ids returned by GetItemImage; TIER_ICON is offset by the tier number.
	/// </summary>
	private const int FORWARD_ICON = 235000;
	private const int BACKWARD_ICON = 235001;
	private const int TIER_ICON = 229999;
	private const int GLOBAL_ICON = 234002;
	private const int GM_ICON = 234001;
	private const int TRACKS_ICON = 234005;
	
	ShipManufacturer_DataMap manu;
	List<Campaign_DataMap> campaigns;

	readonly IStatsFormatter globalStatsFormatter = new GlobalStatsFormatter();
	readonly IStatsFormatter tracksStatsFormatter = new TrackStatsFormatter();

	public GUIStatisticsCategoryState() : base("GUIStatisticsCategoryState")
	{
	}

	public override string BreadCrumbLV { get { return "LV_STATS"; } }

	override protected void Setup(Hashtable Details)
	{		
		// Get Racer Stats
		Hashtable stats = new Hashtable();
		ActionEventArgs args = new ActionEventArgs(stats);
		EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.GET_PLAYER_STATS, args);
		allStats = stats;
		SetupStatsGUI();

		GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
	}

	override protected void OnItemHover(object item)
	{
		Debug.Log("Hover: " + item.ToString());
	}
	
	/// <summary>
	/// A top-level key restarts the path, and a game mode restarts it as ["gm", mode]. A direction
	/// replaces an earlier direction instead of stacking; anything else is appended. A direction
	/// needs a non-empty path, because the last entry is read.
	/// </summary>
	void Navigate(string str)
	{
		if (str == "global" || str == "tracks" || str == "gm")
		{
			// set context as the string
			context.Clear();
			context.Add(str);
		}
		else if (str == "FORWARD" || str == "BACKWARD")
		{
			if (context[context.Count-1] == "FORWARD" || context[context.Count-1] == "BACKWARD")
			{
				context.RemoveAt(context.Count-1);
			}
			context.Add(str);
		}
		else if (IsGameMode(str))
		{
			// set context as the string
			context.Clear();
			context.Add("gm");
			context.Add(str);
		}
		else
		{
			// add string to context
			context.Add(str);
		}
		
		SetupStatsGUI();
	}
	
	override protected void OnItemSelected(object item)
	{
		string s = item as string;
		
		// A compound item applies each part in order, so "101:FORWARD" picked at tier 2 turns
		// ["tracks", "2"] into ["tracks", "2", "101", "FORWARD"] in one click.
		if (s.Contains(':'))
		{
			string[] arr = s.Split(':');
			foreach (string str in arr)
			{
				Navigate(str);
			}
		}
		else
		{
			Navigate(s);
		}
	}

	override protected int GetItemImage(object item)
	{
		string key = item as string;
		if (key.Contains(':'))
		{
			key = key.Substring(0, key.IndexOf(':'));
		}
		
		switch (key)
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
			default: 
				int tmp = 0;
				// A positive number counts as a track template id when DataMapping resolves it to
				// a track, and otherwise as a tier: tier 3 gives TIER_ICON + 3.
				if (int.TryParse(key, out tmp) && tmp > 0)
				{
					Tracks_DataMap track = DataMapping.Instance.GetAssetDataMappingForID(tmp) as Tracks_DataMap;
					if (track != null)
					{
						return track.GetGuiGridIconImages();
					}
					
					// tier:
					return  TIER_ICON+tmp;
				}
				// game modes:
				if (context.Count > 0 && context[0] == "gm")
				{
					var list = Game.Instance.ModuleManager.FoundGameModeMetaInfo;
					foreach (var m in list)
					{
						// Compares references, so this matches the InternalName strings that
						// SetupGameModeSelection put into the grid.
						if ((object)m.InternalName == item)
						{
							return m.IconAssetId;
						}
					}
				}
				return -1;
		}
	}
	
	override protected void OnBackClicked(GameObject go)
	{
		if (!GridGUI.BackButton.isEnabled) return;
		
		GridGUI.BackButton.isEnabled = false;

		// At the top level, the state asks to leave with a null reason and the current
		// cachedDetails.
		if (context.Count == 0)
		{
            RequestLeave(null, cachedDetails);
			return;
		}
		
		string lastContext = context[context.Count-1];
		// A direction, or a game mode without track selection, was added together with the entry
		// before it, so both are removed. ["tracks", "2", "101", "FORWARD"] returns to ["tracks",
		// "2"], and ["gm", mode] returns to the top level.
		if (lastContext == "FORWARD" || lastContext == "BACKWARD" || (IsGameMode(lastContext) && !NeedsTrackSelection(lastContext)))
		{
			context.RemoveAt(context.Count-1);
		}
		context.RemoveAt(context.Count-1);
		SetupStatsGUI();
	}

	/// <summary>
	/// Chooses the screen from the first path entry. The back button is hidden on the top grid and
	/// the global screen, and shown for tracks and game modes.
	/// </summary>
	public void SetupStatsGUI()
	{
		if (context.Count == 0)
		{
			// show 'global' and 'tracks' buttons
			List<string> l = new List<string>(3);
			l.Add("global");
			l.Add("tracks");
			l.Add("gm");
			
			this.BuildGrid<String>(STATS_GRID_CONFIG, 1000000, l, 0);
			GridGUI.BackButton.gameObject.SetActiveRecursively(false);
		}
		else if (context[0] == "global")
		{
			// Expects allStats to hold ".medalsBronze", ".medalsSilver", ".medalsGold", ".parts"
			// and ".racers"; a missing key makes ToString throw NullReferenceException.
			StatsGui.SetWindowVisible(false);

			// set up global stats display
			StatsGui.Setup(allStats, "global", string.Empty);

			// Add Custom entries to the main stats list
			StatsGui.SetupEntry(".medalsBronze", "LV_STATS_BRONZE_MEDALS", allStats[".medalsBronze"].ToString());
			StatsGui.SetupEntry(".medalsSilver", "LV_STATS_SILVER_MEDALS", allStats[".medalsSilver"].ToString());
			StatsGui.SetupEntry(".medalsGold", "LV_STATS_GOLD_MEDALS", allStats[".medalsGold"].ToString());

			StatsGui.SetupEntry(".parts", "LV_STATS_UNLOCKED_PARTS", allStats[".parts"].ToString());
			StatsGui.SetupEntry(".racers", "LV_STATS_UNLOCKED_RACERS", allStats[".racers"].ToString());

            HandleCellMenuCreated(null, null);

			StatsGui.SetWindowVisible(true);
			GridGUI.BackButton.gameObject.SetActiveRecursively(false);
		}
		else if (context[0] == "tracks")
		{
			SetupTrackSelection();
			GridGUI.BackButton.gameObject.SetActiveRecursively(true);
		}
		else if (context[0] == "gm")
		{
			SetupGameModeSelection();
			GridGUI.BackButton.gameObject.SetActiveRecursively(true);
		}
	}
	
	void SetupTrackSelection()
	{
		// A leading "gm" is not counted, so ["gm", mode, "2"] is handled like ["tracks", "2"]. The
		// count then selects tiers, tracks, directions or the stats display.
		int numContext = context.Count;
        var skipInitialGm = context[0] == "gm";
        if (skipInitialGm) { numContext--; }
		switch(numContext)
		{
		case 1:
			// show tiers: 1..6
			List<string> l = new List<string>();
			for (int i = 1; i < 7; i++)
			{
				l.Add(i.ToString());
			}
			this.BuildGrid(STATS_GRID_CONFIG, 1000000, l, 0);
			break;
		case 2:
            var tier = int.Parse(context[skipInitialGm ? 2 : 1]); // last entry in the context
			// show tracks based on current tier
			List<Tracks_DataMap> tracks = DataMapping.Instance.GetAllDataMapsForType<Tracks_DataMap>();
			List<string> tl = new List<string>();
			foreach (Tracks_DataMap t in tracks)
			{
				int[] tiers = t.GetTier(tier);
				// A track is listed only if it is released and its data for this tier starts with
				// a positive value. Each entry carries ":FORWARD", so one click also picks a
				// direction.
				if (t.GetReleased() > 0 && tiers != null && tiers.Length > 0 && tiers[0] > 0)
				{
					tl.Add( t.GetTemplateID().ToString() + ":FORWARD");
				}
			}
			
			this.BuildGrid(STATS_GRID_CONFIG, 1000000, tl, 0);
			break;
		case 3:
			// show "FORWARD" and "BACKWARD":
			List<string> tl2 = new List<string>();
			tl2.Add("FORWARD");
			tl2.Add("BACKWARD");
			
			this.BuildGrid(STATS_GRID_CONFIG, 1000000, tl2, 0);
			break;
		case 4:
			// setup stats display for track
            if (skipInitialGm)
            {
                // The three entries after the mode or "tracks" are joined; for example, ["tracks",
                // "2", "101", "FORWARD"] gives the key "2:101:FORWARD".
                StatsGui.Setup(allStats, context[1], string.Join(":", context.GetRange(2, 3).ToArray()));
            }
            else
            {
                StatsGui.Setup(allStats, "tracks", string.Join(":", context.GetRange(1, 3).ToArray()));
            }
			HandleCellMenuCreated(null, null);

			StatsGui.SetWindowVisible(true);
			break;
		}
	}

	void SetupGameModeSelection()
	{
		int numContext = context.Count;

		if (numContext == 1)
		{
			List<string> gms = new List<string>();
			var list = Game.Instance.ModuleManager.FoundGameModeMetaInfo;
			foreach (var m in list)
			{
                if (m.StatsKeys != null)
                {
				    gms.Add(m.InternalName);
                }
			}

			this.BuildGrid(STATS_GRID_CONFIG, 1000000, gms, 0);
			StatsGui.SetWindowVisible(false);
		}
		else if (numContext > 1)
		{
			// Modes that need tracks go through SetupTrackSelection, which skips the leading "gm";
			// others show their stats directly.
			if (NeedsTrackSelection(context[1]))
			{
				SetupTrackSelection();
			}
			else
			{
				StatsGui.SetWindowVisible(false);
				StatsGui.Setup(allStats, context[1], string.Empty);
				HandleCellMenuCreated(null, null);

				StatsGui.SetWindowVisible(true);
			}
		}
	}

	bool IsGameMode(string str)
	{
		var list = Game.Instance.ModuleManager.FoundGameModeMetaInfo;
		foreach (var m in list)
		{
			if (m.InternalName == str)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Names without a formatter, such as a tier number, count as not needing track selection.
	/// </summary>
	bool NeedsTrackSelection(string str)
	{
		var f = GetFormatter(str);
		if (f == null)
		{
			return false;
		}
		
		return f.StatsNeedTrackSelection;
	}
	
	/// <summary>
	/// Apart from "global" and "tracks", a game mode's meta info is itself the formatter; null is
	/// returned when nothing matches.
	/// </summary>
	IStatsFormatter GetFormatter(string str)
	{
		if (str == "global")
		{
			return globalStatsFormatter;
		}
		else if (str == "tracks")
		{
			return tracksStatsFormatter;
		}
		else
		{
			var list = Game.Instance.ModuleManager.FoundGameModeMetaInfo;
			foreach (var m in list)
			{
				if (m.InternalName == str)
				{
					return m;
				}
			}
		}
		return null;
	}
}
