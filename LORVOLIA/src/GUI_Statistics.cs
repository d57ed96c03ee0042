/*
 * Builds a scrollable statistics list for one section of the stats table: global totals, a track,
 * or one game mode. Setup clears the grid, picks a formatter for the section and adds header rows.
 * It then adds one row per formatter key through the private SetupEntry, which gathers the value,
 * or several values for colon-joined keys, and lets the formatter produce the name and value
 * texts. Rows are instantiated from EntryPrefab into the grid, and OnScroll activates only
 * gridHeight of them at a time, chosen by the scroll bar position. The global section derives its
 * favourite mode, favourite racer, top-3 sum and average rank from the per-mode stats.
 */
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// Class for the GUI statistics window. 
/// </summary>
public class GUI_Statistics : AbstractGUIWindow
{
    /// <summary>
    /// Rows visible at once; the scroll bar is shown only when there are more entries than this.
    /// </summary>
    private const int gridHeight = 18;
	public UIGrid Grid;
	public GUI_StatisticsEntry EntryPrefab;
	public UIScrollBar ScrollBar;

    private UIScrollBarKeys scrollKeys;

	/// <summary>
	/// Rows in the order added; OnScroll activates them by their index here.
	/// </summary>
	private List<GUI_StatisticsEntry> entries = new List<GUI_StatisticsEntry> ();

	protected override void InitaliseGUIObjects ()
	{
        base.InitaliseGUIObjects();
        initialised = true;
		
		initialised &= (Grid != null);
		initialised &= (EntryPrefab != null);
		initialised &= (ScrollBar != null);

		if (initialised)
		{
			scrollKeys = ScrollBar.GetComponent<UIScrollBarKeys>();
			ClearGrid();
		}
	}
	
	public override void CalledAfterEnabledChanged(bool active)
	{
		// The prefab's parent is kept inactive so the template row never shows.
		EntryPrefab.transform.parent.gameObject.SetActiveRecursively(false);
		ScrollBar.gameObject.SetActiveRecursively(entries.Count > gridHeight);
	}
	
	protected override void ConnectEventHandlers()
	{	
		DisConnectEventHandlers();
		ScrollBar.onChange += OnScroll;
	}
	
	protected override void DisConnectEventHandlers ()
	{
		ScrollBar.onChange -= OnScroll;
	}

	private void OnScroll (UIScrollBar sb)
	{
		// Maps the bar position onto the first visible row: with 30 entries, a scroll value of 0.5
		// gives (int)(0.5 * 12) = 6, so rows 6 to 23 are active. With 18 or fewer entries the
		// factor is zero or negative, and all rows stay active.
		int startIndex = (int) (sb.scrollValue * (entries.Count - gridHeight));
		
		for (int i = 0; i < entries.Count; ++i)
		{
			entries[i].gameObject.SetActiveRecursively(i >= startIndex &&  i < (startIndex + gridHeight));
		}
		Grid.Reposition();
	}

	public void ClearGrid()
	{
		foreach (Transform t in Grid.transform) 
		{
			// Deactivating first hides the row at once, since Unity's Destroy takes effect later
			// in the frame.
			t.gameObject.SetActiveRecursively (false);
			GameObject.Destroy (t.gameObject);
		}
		
		entries.Clear ();
		ScrollBar.gameObject.SetActiveRecursively(false);
	}
	
    public GUI_StatisticsEntry SetupEntry(string key, string Name, string Value)
    {
        GameObject newEntryGO = (GameObject) Instantiate(EntryPrefab.gameObject);
        GUI_StatisticsEntry newEntry = newEntryGO.GetComponent<GUI_StatisticsEntry>();
		// Names are numbered by the grid's child count at creation, e.g. 3 children and key top3
		// give 03_top3.
		newEntry.name = Grid.transform.GetChildCount().ToString("00_") + key;
        newEntry.SetValue(Name, Value);
        newEntryGO.SetActiveRecursively(true);
        newEntryGO.transform.parent = Grid.transform;
        newEntryGO.transform.localScale = EntryPrefab.gameObject.transform.localScale;
        newEntryGO.transform.localPosition = EntryPrefab.gameObject.transform.localPosition;
        
        entries.Add(newEntry);
		
		// Up to gridHeight entries fit without scrolling, so the bar stays hidden until then.
		if (entries.Count > gridHeight)
		{
			// The bar shows the visible share: with 20 entries it is 18 / 20 = 0.9.
			ScrollBar.barSize = (float)gridHeight / entries.Count;
			ScrollBar.gameObject.SetActiveRecursively(true);
		}

		Grid.Reposition ();
        return newEntry;
    }
	
	private GUI_StatisticsEntry SetupEntry(Dictionary<string, object> stats, string shortKey, string fullKey, IStatsFormatter formatter)
	{
		// A missing key gives null, and the formatter decides how to show that.
		object val = stats.ContainsKey(fullKey) ? stats[fullKey] : null;

		// For a compound key the parts are looked up under the same prefix as fullKey, e.g.
		// shortKey a:b with fullKey 1:5:a:b reads 1:5:a and 1:5:b into an array; if any part is
		// missing, the value becomes null.
		if (shortKey.Contains(":"))
		{
			string[] keys = shortKey.Split(new char[]{':'});
			object[] vals = new object[keys.Length];
			string baseKey = fullKey.Substring(0, fullKey.IndexOf(shortKey));

			val = vals;

			for (int i = 0; i < keys.Length; ++i)
			{
				if (!stats.ContainsKey(baseKey + keys[i]))
				{
					val = null;
					break;
				}

				vals[i] = stats[baseKey + keys[i]];
			}
		}
		
		string name;
		string value;
		formatter.FormatStats(shortKey, val, out name, out value);
		return SetupEntry(shortKey, name, value);
	}
	
	public void Setup(Hashtable allStats, string sectionKey, string trackKey)
	{
		IStatsFormatter formatter = null;

		ClearGrid();
		
		// An absent section falls back to an empty dictionary, so every row gets a null value.
		Dictionary<string, object> stats = allStats.ContainsKey(sectionKey) ? allStats[sectionKey] as Dictionary<string, object> : new Dictionary<string, object>();
		
        if (sectionKey == "global")
		{
			formatter = new GlobalStatsFormatter();
			// Global stats are not per track, so no prefix goes before the keys.
			trackKey = string.Empty;
			
			// Values here also go through Lv.Get in GUI_StatisticsEntry, the same as the name
			// keys.
			SetupEntry("playerName", "LV_STATS_PLAYER_NAME", Game.Instance.ProfileManager.ActiveProfile.Name);
			
			string favMode = GetFavoriteGameMode(allStats); 
			SetupEntry("faveMode",  "LV_STATS_FAVORITE_MODE", favMode);

            string favRacer = GetFavoriteRacer(allStats);
            SetupEntry("faveRacer",  "LV_STATS_FAVORITE_RACER", favRacer == null ? "LV_STATS_UNDECIDED" : favRacer);

			int top3=SumIntsOverGameModes(allStats, "top3");
			SetupEntry("top3", "LV_STATS_TOP3_COUNT", top3.ToString());

			double avgRank = AvgDoublesOverGameModes(allStats, "avgRank");
			if (double.IsNaN(avgRank))
			{
				SetupEntry("avgRank", "LV_STATS_AVG_RANK", "LV_STATS_UNDECIDED");
			}
			else
			{
				// One is added before display: a stored average of 1.25 shows as 2.25.
				SetupEntry("avgRank", "LV_STATS_AVG_RANK", (1 + avgRank).ToString("0.00"));
			}
		}
		else if (sectionKey == "track")
        {
			formatter = new TrackStatsFormatter();

			if (!trackKey.EndsWith(":"))
			{
				trackKey += ":";
			}
		}
        else
        {
			// The section key is matched against each mode's InternalName, and the matching meta
			// is itself the formatter.
			foreach(AGameModeMeta meta in Game.Instance.ModuleManager.FoundGameModeMetaInfo)
			{
			  if (meta.InternalName == sectionKey)
				{
			    formatter = meta;
				
                SetupEntry("mode",  "LV_STATS_GAME_MODE", meta.NameLV);
					break;
				}
			}
		}
		
		if (formatter == null)
		{
			DebugLog.Error("Could not get stats formatter for section " + sectionKey);
			return;
		}
		
		if (formatter.StatsNeedTrackSelection)
		{
			if (!trackKey.EndsWith(":"))
			{
				trackKey += ":";
			}
			// A track key has the form "tier:trackId:direction:". Splitting it shows each part
			// that is present; the trailing colon is left out of the split.
			string[] iTrackKeys = trackKey.Substring(0, trackKey.Length - 1).Split(new char[]{':'});
				
			if (iTrackKeys.Length > 0)
			{
				// Up to three header rows follow, one per part present: the tier, the track's name
				// key and LV_ plus the direction.
				SetupEntry("tier", "LV_STATS_TIER", iTrackKeys[0]);	
			}
			
			if (iTrackKeys.Length > 1)
			{
				IDataMap track = DataMapping.Instance.GetAssetDataMappingForID(int.Parse(iTrackKeys[1]));
				SetupEntry("tier", "LV_STATS_TRACK", track.GetLV());
			}
			
			if (iTrackKeys.Length > 2)
			{
				SetupEntry("tier", "LV_STATS_DIRECTION", "LV_" + iTrackKeys[2]);
			}
		}

		foreach (string s in formatter.StatsKeys)
		{
			// Each stats key is read with the track prefix, e.g. prefix 1:5:fwd: and key wins read
			// 1:5:fwd:wins.
			SetupEntry(stats, s, trackKey + s, formatter);
		}
		
		// Resets to the top and applies it at once, so only the first gridHeight rows are active.
		ScrollBar.scrollValue = 0;
		OnScroll(ScrollBar);
	}
	
	private string GetFavoriteGameMode(Hashtable allStats)
	{
		// Starts below any real count so the first mode with a count wins; on equal counts the
		// earlier mode in FoundGameModeMetaInfo is kept.
		int maxGameCount = -1;
		string favoriteModeName = "LV_UNDECIDED";
		int equalFavorites = 0;
		
		foreach (AGameModeMeta meta in Game.Instance.ModuleManager.FoundGameModeMetaInfo)
		{
			if (!allStats.ContainsKey(meta.InternalName))
			{
				continue;
			}
			
			IDictionary<string, object> modeStats = allStats[meta.InternalName] as IDictionary<string, object>;
			
			if (modeStats == null || !modeStats.ContainsKey("count") || !(modeStats["count"] is int))
			{
				continue;
			}
			
			int gameCount = (int) modeStats["count"];
			
			if (gameCount > maxGameCount)
			{
				maxGameCount = gameCount;
				favoriteModeName = meta.NameLV;
				equalFavorites = 0;
			}
			else if (gameCount == maxGameCount)
			{
				equalFavorites++;	
			}
		}
		
		return favoriteModeName;
	}

    private string GetFavoriteRacer(Hashtable allStats)
    {
        int maxRacerCount = -1;
        string favoriteRacerID = null;
        int equalFavorites = 0;

        if (!allStats.ContainsKey("racerCounts")) 
		{
            return null;
        }

        IDictionary<string, object> racerCounts = allStats["racerCounts"] as IDictionary<string, object>;

        foreach (KeyValuePair<string, object> entry in racerCounts)
        {
            if (entry.Value == null || !(entry.Value is int))
                continue;

            int count = (int)entry.Value;

            if (count > maxRacerCount)
            {
                maxRacerCount = count;
                favoriteRacerID = entry.Key;
                equalFavorites = 0;
            }
            else if (count == maxRacerCount)
            {
                equalFavorites++;
            }
        }

        // A tie for the highest count, or no int count at all, leaves the racer undecided.
        if (equalFavorites > 0 || favoriteRacerID == null)
        {
            return null; // nothing set is undecided
        }

        int RacerDataMapID; 

        // Racer keys are data-map ids written as text; a key that is not a number gives null.
        if (!int.TryParse(favoriteRacerID, out RacerDataMapID)) 
		{
            return null;
        }

        return GlobalStatsFormatter.FormatDatamap(RacerDataMapID);
    }
	
	private int SumIntsOverGameModes(Hashtable allStats, string field)
	{
		int sum = 0;
		
		// Only modes known to the module manager are summed, and values that are not int are
		// skipped.
		foreach (AGameModeMeta meta in Game.Instance.ModuleManager.FoundGameModeMetaInfo)
		{
			if (!allStats.ContainsKey(meta.InternalName))
			{
				continue;
			}
			
			IDictionary<string, object> modeStats = allStats[meta.InternalName] as IDictionary<string, object>;
			
			if (modeStats == null || !modeStats.ContainsKey(field) || !(modeStats[field] is int))
			{
				continue;
			}
			
			sum += (int) modeStats[field];
		}
		
		return sum;
	}
	
	private double AvgDoublesOverGameModes(Hashtable allStats, string field)
	{
		double sum = 0;
		int count = 0;
		
		foreach (AGameModeMeta meta in Game.Instance.ModuleManager.FoundGameModeMetaInfo)
		{
			if (!allStats.ContainsKey(meta.InternalName))
			{
				continue;
			}
			
			IDictionary<string, object> modeStats = allStats[meta.InternalName] as IDictionary<string, object>;
			
			if (modeStats == null || !modeStats.ContainsKey(field) || !(modeStats[field] is double))
			{
				continue;
			}
			
			sum += (double) modeStats[field];
			count++;
		}
		
		// With no mode holding a double for the field this is 0 / 0, giving NaN, which Setup shows
		// as undecided. Each mode counts once, however many games it holds.
		return sum / count;
	}
}
