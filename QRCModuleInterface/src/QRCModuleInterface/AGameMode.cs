#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.EventSystem;

#endregion

namespace QRCModuleInterface
{
  /// <summary>
  /// Abstrakte Klasse zum Erstellen eines eigenen Spielmodus.
  /// </summary>
  public abstract class AGameMode : IGameModeInfo
  {
    /// <summary>
    /// Zielwert für die Bronzemedaille
    /// </summary>
    protected float bronzeTarget = 0f;
    /// <summary>
    /// Zielwert für die Silbermedaille
    /// </summary>
    protected float silverTarget = 0f;
    /// <summary>
    /// Zielwert für die Goldmedaille
    /// </summary>
    protected float goldTarget = 0f;

    /// <summary>
    /// Verzögerung der Neusortierung der Platzierungen in Sekunden
    /// </summary>
    private float sortDelay = 0.5f;
    /// <summary>
    /// Letzter Sortierungszeitpunkt
    /// </summary>
    private float lastSort = -1;

    /// <summary>
    /// Sendet ein Ereignis, wenn sich die Platzierungen der Spieler im Rennen ändern.
    /// </summary>
    public event Action PlacementsChanged;

    /// <summary>
    /// Zeigt an, ob die Statistiken des aktuellen Spielmodus berücksichtigt werden sollen.
    /// </summary>
    private bool RecordStats = true;

    /// <summary>
    /// Zeigt an, ob sich der Modus im Arcade-Modus befindet
    /// </summary>
    private bool isArcade = false;
    /// <summary>
    /// Getter zum Zugriff auf den Arcade-Modus
    /// </summary>
    public bool IsArcade { get { return isArcade; } }

    /// <summary>
    /// ID der Trackinfo.
    /// </summary>
    protected int trackId = -1;
    /// <summary>
    /// Die geladene Trackinfo.
    /// </summary>
    protected ITrack track;
    /// <summary>
    /// Getter zum Zugriff auf die Trackinfo.
    /// </summary>
    public ITrack TrackInfo { get { return track; } }
    /// <summary>
    /// Getter zum Zugriff auf die Hilfsfunktionen des Frameworks.
    /// </summary>
    public IGameModeUtilities Utilities { get { return utilities; } }

    /// <summary>
    /// Eine Liste der Spieler.
    /// </summary>
    private IList<IPlayer> players;
    /// <summary>
    /// Die Liste der Spieler.
    /// </summary>
    public IList<IPlayer> Players { get { return players; } protected set { players = value; } }

    /// <summary>
    /// Zeigt an, ob der Benutzer den Spielmodus abgeschlossen hat.
    /// </summary>
    private bool hasFinished;
    /// <summary>
    /// Getter/Setter für das Flag, ob der Benutzer den Spielmodus abgeschlossen hat.
    /// </summary>
    public bool HasFinished { get { return hasFinished; } set { hasFinished = value; } }

    /// <summary>
    /// Comparer zum Sortieren der Spieler nach ihrer Platzierung.
    /// </summary>
    private IComparer<IPlayer> racerSorter;

    /// <summary>
    /// Set once in the constructor and read by GetModeTime, so mode time runs from construction,
    /// not from StartMatch, and includes any loading before the match begins.
    /// </summary>
    private DateTime startTime;

    /// <summary>
    /// Zeigt an, ob der Spielmodus gerade läuft.
    /// </summary>
    private bool isRunning = false;
    /// <summary>
    /// Getter/Setter für den Laufzustand des Spielmodus.
    /// </summary>
    public bool IsRunning { get { return isRunning; } protected set { isRunning = value; } }

    /// <summary>
    /// Hilfsfunktionen des Frameworks für den Spielmodus.
    /// </summary>
    protected IGameModeUtilities utilities;

    /// <summary>
    /// Zeigt an, ob die Rennergebnisse auf der Ergebnisseseite angezeigt werden sollen
    /// </summary>
    private bool hideRanking = false;
    /// <summary>
    /// Getter für das Flag, ob die Rennergebnisse auf der Ergebnisseseite angezeigt werden sollen
    /// </summary>
    public bool HideRanking { get { return hideRanking; } protected set { hideRanking = value; } }
    /// <summary>
    /// Parameter die dem Spielmodus übergeben werden. In der Regel sind dies Parameter, die der
    /// Spielmodus-Metaeintrag mittels der CreateGameModeInstance-Methode vorbereitet hat.
    /// </summary>
    private IDictionary<string, object> parameters;
    /// <summary>
    /// Getter und privater Setter für die Parameter des Spielmodus.
    /// </summary>
    public IDictionary<string, object> Parameters { get { return parameters; } private set { parameters = value; } }

    /// <summary>
    /// Erstellt ein neues AGameMode-Objekt.
    /// </summary>
    /// <param name="gameModeManager">IGameModeUtilities-Objekt (Framework)</param>
    /// <param name="info">Parameter des Spielmodus, u.a. die Track-ID und die Liste der Spieler.
    /// Der Spieler des Benutzers steht an der ersten Stelle der Liste.</param>
    public AGameMode(IGameModeUtilities gameModeManager, IDictionary<string, object> info)
    {
      // The indexer casts below throw if "TrackID" or "Players" is missing or of another type;
      // only the medal targets, "RecordStats" and "IsArcade" are optional.
      Parameters = info;
      utilities = gameModeManager;
      // A cast from object only unboxes the exact type, so "TrackID" must be stored as an int and
      // the medal targets as floats; a boxed double or long throws InvalidCastException.
      trackId = (int)info["TrackID"];
      Players = (IList<IPlayer>)info["Players"];
      // A null player list is replaced with an empty one, so later loops over Players never see
      // null; GetUserPlayer then returns null, and the medal and stats paths that pass it on get a
      // null player.
      if (Players == null) Players = new List<IPlayer>();
      if (info.ContainsKey("Bronze")) bronzeTarget = (float)info["Bronze"];
      if (info.ContainsKey("Silver")) silverTarget = (float)info["Silver"];
      if (info.ContainsKey("Gold")) goldTarget = (float)info["Gold"];
      if (info.ContainsKey("RecordStats")) RecordStats = (bool)info["RecordStats"];
      if (info.ContainsKey("IsArcade")) isArcade = (bool)info["IsArcade"];
      startTime = DateTime.Now;
    }

    /// <summary>
    /// Wird pro Frame ausgeführt.
    /// </summary>
    public void Update()
    {
      // OnUpdate waits for OnTrackLoaded, which creates the sorter and the first sorted lists;
      // without the track check, OnUpdate would read sortedActivePlayers while it is still null.
      if (IsRunning && track != null)
        OnUpdate();
    }

    /// <summary>
    /// Cached results of the last forced sort. Both stay null until the first call with
    /// forceUpdate, so a non-forced call before OnTrackLoaded returns null.
    /// </summary>
    private List<IPlayer> sortedPlayers;
    private List<IPlayer> sortedActivePlayers;

    /// <summary>
    /// Gibt die nach Platzierung sortierte Liste der Spieler zurück.
    /// </summary>
    /// <param name="forceUpdate">Zeigt an ob die Sortierung erzwungen werden soll, unabhängig
    /// mit wieviel Verzögerung eigentlich sortiert werden soll</param>
    /// <param name="onlyActivePlayers">Zeigt an, ob nur die momentan aktiven Spieler berücksichtigt
    /// werden sollen, also eine Teilmenge der Liste aus <see cref="players" /></param>
    /// <returns>Eine Liste</returns>
    public List<IPlayer> GetPlayerPlacements(bool forceUpdate, bool onlyActivePlayers)
    {
      // Without forceUpdate the cached lists are returned as they are, even if Players changed
      // since the last sort.
      if (forceUpdate)
      {
        // Sorting a copy leaves Players in its original order, so Players[0] stays the user player
        // for GetUserPlayer.
        List<IPlayer> sorter = Players.ToList();
        if (racerSorter != null)
        {
          // List.Sort is not stable, so players the sorter rates equal can swap places between
          // sorts and raise PlacementsChanged with no real change.
          sorter.Sort(racerSorter);
        }
        // Each cache gets its own copy, so a caller that edits a returned list does not change the
        // other cached list or the next comparison in OnUpdate.
        sortedPlayers = sorter.ToList();
        // The active list is filtered from the sorted list, so it keeps the placement order.
        sorter = FilterActivePlayers(sorter);
        sortedActivePlayers = sorter.ToList();
      }
      return onlyActivePlayers ? sortedActivePlayers : sortedPlayers;
    }
    /// <summary>
    /// Gibt die nach Platzierung sortierte Liste der aktiven Spieler zurück.
    /// </summary>
    /// <returns>Eine Liste</returns>
    public List<IPlayer> GetPlayerPlacements()
    {
      // Returns the cached active list without sorting; between OnUpdate sorts it can be up to
      // sortDelay seconds old.
      return GetPlayerPlacements(false, true);
    }
    /// <summary>
    /// Gibt den sortierten Racer-Array eines Matches zurück
    /// </summary>
    /// <returns>Eine Liste</returns>
    public IList<IRacerBase> GetSortedRacers()
    {
      List<IPlayer> sortedPlayers = GetPlayerPlacements();
      // Cast throws InvalidCastException if a Racer is not an IRacerBase.
      return sortedPlayers.Select(p => p.Racer).Cast<IRacerBase>().ToList();
    }

    /// <summary>
    /// Siehe RewardMedals.
    /// </summary>
    /// <remarks>
    /// Gibt die Medaille zurück, die der Hauptspieler im Spielmodus bekommen soll.
    /// Diese ist vom Rennmodus abhängig.
    /// </remarks>
    /// <returns>Die Medaille, die der Benutzer im Spielmodus erhalten soll.</returns>
    public RewardMedals GetRewardMedalForUserPlayer()
    {
      return GetRewardMedalForPlayer(GetUserPlayer());
    }

    /// <summary>
    /// Gibt die Medaille zurück, die der Spieler im Spielmodus bekommen soll.
    /// </summary>
    /// <param name="player">Der Spieler.</param>
    /// <returns>Die Medaille.</returns>
    protected abstract RewardMedals GetRewardMedalForPlayer(IPlayer player);

    /// <summary>
    /// Gibt das Ergebnis eines angegebenen Spielers im Spielmodus zurück.
    /// </summary>
    /// <remarks>
    /// Bei einem Rennen ist dies ein Wert, der angibt, auf welchem Platz
    /// der Benutzer das Rennen beendet hat.
    /// </remarks>
    /// <param name="player">Der Spieler.</param>
    /// <returns>
    /// Das Ergebnis.
    /// </returns>
    protected abstract float GetResultForPlayer(IPlayer player);

    /// <summary>
    /// Gibt die Ergebnisdaten eines angegebenen Spielers im Spielmodus zurück.
    /// </summary>
    /// <param name="player">Der Spieler.</param>
    /// <returns>
    /// Die Ergebnisdaten.
    /// </returns>
    protected abstract object[] GetResultDataForPlayer(IPlayer player);

    /// <summary>
    /// Gibt eine IComparer-Instanz zurück, die zum Sortieren der Racer verwendet wird
    /// </summary>
    protected abstract IComparer<IPlayer> GetPlayerSorter();

    /// <summary>
    /// Gibt ein Bool-Array zurück, das die Sortierlogik bei der Auswertung der Ergebnisse festlegt.
    /// </summary>
    /// <returns>Bool-Array mit der Sortierlogik</returns>
    protected abstract bool[] GetReverseResultSortingLogic();

    /// <summary>
    /// Diese Methode filtert die momentan aktiven Spieler des Spielmodus heraus. Spielern, die
    /// nicht aktiv sind, sollen beim Ranking ignoriert oder speziell angezeigt werden.
    /// </summary>
    /// <param name="source">Eine Liste von Spielern.</param>
    /// <returns>Die gefilterte Liste von Spielern</returns>
    protected virtual List<IPlayer> FilterActivePlayers(List<IPlayer> source)
    {
      return source;
    }

    /// <summary>
    /// Startet den Spielmodus.
    /// </summary>
    /// <returns>True, falls das Starten zulässig war</returns>
    public virtual bool StartMatch()
    {
      // A second start is refused, so a running match is not reset and HasFinished is not cleared.
      if (IsRunning)
      {
        return false;
      }

      IsRunning = true;
      HasFinished = false;

      // protect racers (esp. respawns) from deletion
      foreach (IPlayer player in Players)
        UnityEngine.Object.DontDestroyOnLoad(player.Racer.UnityObject);

      return true;
    }

    /// <summary>
    /// Beendet den Spielmodus.
    /// </summary>
    /// <returns>True, wenn der Spielmodus running war</returns>
    public virtual bool EndMatch()
    {
      // Only the first call after a start sends END_MATCH, so the results are built and sent once
      // per match.
      if (IsRunning == false)
        return false;

      // Cleared before the results are built, so Update stops calling OnUpdate while the results
      // are being built.
      IsRunning = false;

      // A user who did not finish gets no medal here, while GetMatchResultAnalysis below still
      // asks the subclass for the user's medal.
      RewardMedals rewardMedal = HasFinished ? GetRewardMedalForPlayer(GetUserPlayer()) : RewardMedals.NONE;
      Hashtable args = new Hashtable();
      args.Add("RewardMedal", rewardMedal);
      // CreateResult forces a new sort, so the result order reflects positions at the moment the
      // match ends, not the last delayed sort.
      args.Add("Results", CreateResult());
      args.Add("ResultsAnalysis", GetMatchResultAnalysis());
      args.Add("HasFinished", HasFinished);
      utilities.GetGameEventDispatcher().TriggerEvent(this, GameEventDispatcher.EventType.END_MATCH, new ActionEventArgs(args));

      return true;
    }

    /// <summary>
    /// Aktualisiert Stats und Achievements.
    /// </summary>
    public void UpdateStatsAndAchievements()
    {
      // Set from the optional "RecordStats" parameter in the constructor; when false, neither
      // UpdateStats nor Commit runs.
      if (RecordStats)
      {
        StatsUpdater updater = new StatsUpdater(utilities);
        this.UpdateStats(updater);
        // Changes are collected in the updater and committed together after UpdateStats returns.
        updater.Commit();
      }
    }

    /// <summary>
    /// Gets the mode time.
    /// </summary>
    /// <returns>The time of the running game mode.</returns>
    public double GetModeTime()
    {
      // DateTime.Now is local wall-clock time, so a clock or daylight-saving change during the
      // match shifts this value.
      return DateTime.Now.Subtract(startTime).TotalSeconds;
    }

    /// <summary>
    /// Aktualisiert den Track des Spielmodus und sortiert die Spieler.
    /// </summary>
    /// <param name="track">Der neue Track.</param>
    public virtual void OnTrackLoaded(ITrack track)
    {
      this.trackId = track.ID;
      this.track = track;
      // The sorter is asked for on each track load, so a subclass can return one that depends on
      // the loaded track.
      racerSorter = GetPlayerSorter();
      // Forced sort of all players, so both cached lists exist before the first OnUpdate reads
      // sortedActivePlayers.
      GetPlayerPlacements(true, false);
    }

    /// <summary>
    /// Wird jeden Frame ausgeführt.
    /// </summary>
    protected virtual void OnUpdate()
    {
      float time = UnityEngine.Time.time;
      // Throttles sorting to once every sortDelay seconds; with lastSort starting at -1 the first
      // frame sorts at once. Example: a sort at 10.0 s means the next one runs on the first frame
      // after 10.5 s.
      if (time - lastSort > sortDelay && racerSorter != null)
      {
        lastSort = time;
        // Copied before the sort because GetPlayerPlacements replaces sortedActivePlayers with a
        // new list.
        IPlayer[] oldOrder = sortedActivePlayers.ToArray();
        GetPlayerPlacements(true, false);
        bool placementChange = false;
        // A change in the number of active players counts as a placement change even if the order
        // of the rest stays the same.
        if (oldOrder.Length != sortedActivePlayers.Count)
        {
          placementChange = true;
        }
        else
        {
          // Reference comparison by index; the loop stops at the first difference.
          for (int i = 0; i < oldOrder.Length && !placementChange; ++i)
            placementChange |= (oldOrder[i] != sortedActivePlayers[i]);
        }

        // Subscribers are notified only when the active order changed, not on every sort.
        if (placementChange && this.PlacementsChanged != null)
          this.PlacementsChanged();
      }
    }

    /// <summary>
    /// Wird beim Verlassen des Tracks aufgerufen.
    /// </summary>
    public virtual void OnLeavingTrack()
    {
      // Deactivates every player in Players, not only the active ones.
      foreach (IPlayer player in Players)
      {
        DeactivateRacer(player);
      }
    }

    /// <summary>
    /// Gets the user player.
    /// </summary>
    /// <returns>The user player.</returns>
    public IPlayer GetUserPlayer()
    {
      // The user player is always the first entry of Players, as given in the constructor
      // parameters.
      return (Players != null && Players.Count > 0) ? Players[0] : null;
    }

    /// <summary>
    /// Erstellt ein Ergebnisobjekt mit den Ergebnissen aller Spieler im Spielmodus.
    /// Kann auch von Subklassen nach der Methode GetPlayerPlacements aufgerufen werden, wodurch
    /// eine gewisse Sortierung erreicht wird.
    /// </summary>
    /// <returns>Das neue Ergebnisobjekt.</returns>
    protected virtual MatchResult CreateResult()
    {
      return CreateResultForAll(false);
    }

    /// <summary>
    /// Erstellt ein Ergebnisobjekt mit den Ergebnissen aller Spieler im Spielmodus.
    /// Kann auch von Subklassen nach der Methode GetPlayerPlacements aufgerufen werden, wodurch
    /// eine gewisse Sortierung erreicht wird.
    /// </summary>
    /// <param name="onlyForActive">Gibt an, ob das Ergebnis nur für aktive Spieler erstellt
    /// werden soll</param>
    /// <returns>Das neue Ergebnisobjekt.</returns>
    protected MatchResult CreateResultForAll(bool onlyForActive)
    {
      MatchResult res = new MatchResult();
      // Forces a new sort, so the result uses the current order, not the delayed cache.
      IList<IPlayer> sorted = GetPlayerPlacements(true, onlyForActive);
      for (int i = 0; i < sorted.Count; ++i)
      {
        IPlayer p = sorted[i];
        MatchResultEntry mres = new MatchResultEntry(p, GetRewardMedalForPlayer(p), GetResultDataForPlayer(p));
        // MatchResult keys are placements starting at 1, so index 0 becomes place 1.
        res[1 + i] = mres;
      }
      return res;
    }

    /// <summary>
    /// Erstellt ein Ergebnisobjekt nur mit dem Namen, der Belohnung und dem Ergebnis des Spielers,
    /// den sich der Benutzer ausgesucht hat.
    /// </summary>
    /// <returns>Das neue Ergebnisobjekt für den Spiele </returns>
    protected MatchResult CreateResultForUser()
    {
      MatchResult mr = new MatchResult();
      IPlayer user = GetUserPlayer();
      if (user != null)
      {
        MatchResultEntry mre = new MatchResultEntry(user, GetRewardMedalForPlayer(user), GetResultDataForPlayer(user));
        // The user is stored under place 1 whatever their real placement.
        mr[1] = mre;
      }
      return mr;
    }

    /// <summary>
    /// Erstellt ein Analyseobjekt mit der Medaille und dem Ergebnis des Benutzers sowie den Zielwerten.
    /// </summary>
    /// <returns>Das neue Analyseobjekt.</returns>
    public virtual MatchResultAnalysis GetMatchResultAnalysis()
    {
      // The subclass must handle a null player here, since GetUserPlayer returns null when Players
      // is empty.
      MatchResultAnalysis mra = new MatchResultAnalysis(GetRewardMedalForPlayer(GetUserPlayer()),
        GetResultForPlayer(GetUserPlayer()), GetReverseResultSortingLogic(), bronzeTarget, silverTarget, goldTarget);
      return mra;
    }

    /// <summary>
    /// Wird aufgerufen, wenn der Spielmodus diesen Spieler aktivieren soll
    /// </summary>
    /// <param name="player">Der zu aktivierende Spieler</param>
    protected virtual void ActivateRacer(IPlayer player)
    {
      // Activates the GameObject and all its children before Activate runs, so the racer's
      // components are active during that call.
      player.Racer.UnityObject.SetActiveRecursively(true);
      player.Racer.Activate(this);
    }

    /// <summary>
    /// Wird aufgerufen, wenn dieser Spieler deaktiviert werden soll
    /// </summary>
    /// <param name="player">Der zu deaktivierender Spieler</param>
    protected virtual void DeactivateRacer(IPlayer player)
    {
      // Control is locked before the racer is deactivated.
      player.LockControl();
      player.Racer.Deactivate();
    }

    /// <summary>
    /// Gibt zusätzliche Pickup-Pools des Spielmodus zurück
    /// </summary>
    /// <returns>Dictionary der zusätzlichen Pickup-Pools</returns>
    public virtual Dictionary<int, int> GetAdditionalPickupPools()
    {
      return new Dictionary<int, int>();
    }

    /// <summary>
    /// Wir von der Scene aufgerufen, nachdem die gui aufgebaut wurde, damit game-mode-spezifische
    /// Guidinger ergänzt werden können
    /// </summary>
    /// <param name="templateId">ID des aktuellen Templates</param>
    /// <param name="go">CanvasGo des Templates</param>
    /// <param name="guiHelper">GuiHelper-Instanz</param>
    public virtual void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
    {
    }


    /// <summary>
    /// Hilfsmethode um eine MonoBehaviour zu entfernen
    /// </summary>
    /// <typeparam name="T">MonoBehaviour Typ, der behandelt werden soll</typeparam>
    /// <param name="racer">Racer, dessen Komponente entfernt werden soll</param>
    /// <returns>True wenn das Entfernen erfolgreich war, false falls keine Komponente 
    /// entfernt wurde</returns>
    protected bool RemoveComponentSafe<T>(IRacerBase racer) where T : MonoBehaviour
    {
      if (racer != null && racer.UnityObject != null)
      {
        T comp = racer.UnityObject.GetComponent<T>();
        if (comp != null)
        {
          // Destroy takes effect at the end of the frame, so the component can still be found with
          // GetComponent in this frame.
          UnityEngine.Object.Destroy(comp);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Berechnet die Statistiken für den Spiele Mode
    /// </summary>
    /// <param name="updater">StatsUpdater-Instanz</param>
    protected virtual void UpdateStats(StatsUpdater updater)
    {
      updater.UpdateStatsValue("global", "totalRaces", 1, StatsUpdater.StatsUpdateMode.Add);
      updater.UpdateStatsValue("global", "totalRaceTime", GetModeTime(), StatsUpdater.StatsUpdateMode.Add);

      CountingRacerDeathRespawnBehaviour cdr =
          GetUserPlayer().Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
      if (cdr != null)
      {
        // Kills and deaths are added only when the user racer carries the counting respawn
        // behaviour.
        updater.UpdateStatsValue("global", "kills", cdr.Kills, StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("global", "deaths", cdr.Deaths, StatsUpdater.StatsUpdateMode.Add);
      }
    }
  }
}
