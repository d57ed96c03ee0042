#region using

using QRCModuleInterface;
using System;
using System.Collections.Generic;

#endregion

namespace QRCModuleInterface
{
  /// <summary>
  /// Metaeintrag eines Spielmodus. Beschreibt die Parameter des Spielmodus, prüft sie auf Gültigkeit
  /// und erstellt Instanzen des Spielmodus.
  /// </summary>
  public abstract class AGameModeMeta : IStatsFormatter
  {
    #region using
    /// <summary>
    /// Information über die Parameter des Spielmodus, aufbereitet durch die Methode GetParameterInfo
    /// </summary>

    protected IDictionary<string, GameModeParameter> parameterInfo;

    #endregion

    /// <summary>
    /// Kurzname des Spielmodus (lokalisierungsabhängig)
    /// </summary>
    public abstract string NameLV { get; }
    /// <summary>
    /// Langtext des Spielmodus (lokalisierungsabhängig)
    /// </summary>
    public abstract string DescriptionLV { get; }
    /// <summary>
    /// ID des Icon-Assets des Spielmodus
    /// </summary>
    public abstract int IconAssetId { get; }
    /// <summary>
    /// Name des Spielmodus ohne Lokalisierung bzw für API 
    /// </summary>
    public abstract string InternalName { get; }

    /// <summary>
    /// Gibt an, ob dieser Spielmodus im Arcade-Modus verfügbar ist
    /// </summary>
    public abstract bool IsAvailableInArcade { get; }

    /// <summary>
    /// Erstellt eine Instanz eines Spielmodus über den Metaeintrag
    /// </summary>
    /// <param name="utilities">Controller Instanz</param>
    /// <param name="info">Parameter</param>
    /// <returns>Instanz eines Spielmodus</returns>
    public abstract AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info);

    /// <summary>
    /// Ruft die Information über die Parameter des Spielmodus ab.
    /// </summary>
    public IDictionary<string, GameModeParameter> ParameterInfo
    {
      // Filled once in the constructor; changes in a subclass after construction do not appear
      // here unless it writes to parameterInfo itself.
      get { return parameterInfo; }
    }

    /// <summary>
    /// Schlüssel für Stats, die im Admin Panel angezeigt werden, ohne User-Spezifizierung
    /// </summary>
    public abstract string[] StatsKeys { get; }

    /// <summary>
    /// Gibt Wahr zurück, wenn für Stats eine Track ID angegeben werden muss
    /// </summary>
    public virtual bool StatsNeedTrackSelection { get { return false; } }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public AGameModeMeta()
    {
      // A virtual call from the base constructor: an overriding GetParameterInfo runs before the
      // subclass constructor body and must not rely on fields that body sets.
      parameterInfo = GetParameterInfo();
    }

    /// <summary>
    /// Gibt die Information über die Parameter des Spielmodus wieder. Die Information
    /// wird benötigt, wenn die Parameter ausserhalb vom Spielmodus ausgewertet werden
    /// sollen.
    /// Jeder Spielmodus soll diese Methode überschreiben und seine spezifischen Parameter
    /// selbst zum base-Rückgabewert hinzufügen.
    /// </summary>
    /// <returns>Dictionary mit den Parameternamen und den Beschreibungen der Parameter.
    /// </returns>
    #region Information
    protected virtual IDictionary<string, GameModeParameter> GetParameterInfo()
    {
      // Overrides add to this base set; "Players", "Bronze", "Silver", "Gold" and "TrackID" must
      // remain, as SetTargetFormatter and the game mode constructor look them up by key.
      Dictionary<string, GameModeParameter> dict = new Dictionary<string, GameModeParameter>();

      // The player list is fixed, so it is supplied by the framework rather than chosen as a
      // parameter.
      GameModeParameter player = new GameModeParameter("Players", typeof(IList<IPlayer>), null, null);
      player.SetFixed(null);
      dict["Players"] = player;

      // Medal targets have no formatter here; SetTargetFormatter sets one later.
      GameModeParameter bronze = new GameModeParameter("Bronze", null);
      dict["Bronze"] = bronze;

      GameModeParameter silver = new GameModeParameter("Silver", null);
      dict["Silver"] = silver;

      GameModeParameter gold = new GameModeParameter("Gold", null);
      dict["Gold"] = gold;

      GameModeParameter track = new GameModeParameter("TrackID", DefaultParameterFormatting.FormatParamDatamap);
      dict["TrackID"] = track;

      return dict;
    }

    /// <summary>
    /// Konfiguration der Zielwerte
    /// </summary>
    /// <param name="parameters">Parameterdefinitionen des Spielmodus</param>
    /// <param name="formatter">Formatierer für alle Zielwerte</param>
    protected void SetTargetFormatter(IDictionary<string, GameModeParameter> parameters, FormatValueLvDelegate formatter)
    {
      // Passes the same formatter for all three medal targets.
      SetTargetFormatter(parameters, formatter, formatter, formatter);
    }

    /// <summary>
    /// Konfiguration der Zielwerte
    /// </summary>
    /// <param name="parameters">Parameterdefinitionen des Spielmodus</param>
    /// <param name="bronzeFormatter">Formatierer für den Bronze-Zielwert</param>
    /// <param name="silverFormatter">Formatierer für den Silber-Zielwert</param>
    /// <param name="goldFormatter">Formatierer für den Gold-Zielwert</param>
    protected void SetTargetFormatter(IDictionary<string, GameModeParameter> parameters,
      FormatValueLvDelegate bronzeFormatter, FormatValueLvDelegate silverFormatter, FormatValueLvDelegate goldFormatter)
    {
      // Throws KeyNotFoundException if an override removed a medal entry.
      GameModeParameter bronze = parameters["Bronze"];
      bronze.GetFormatLV = bronzeFormatter;
      // GameModeParameter is written back after each change, which matters if it is a value type:
      // the change on the local copy would otherwise be lost.
      parameters["Bronze"] = bronze;

      GameModeParameter silver = parameters["Silver"];
      silver.GetFormatLV = silverFormatter;
      parameters["Silver"] = silver;

      GameModeParameter gold = parameters["Gold"];
      gold.GetFormatLV = goldFormatter;
      parameters["Gold"] = gold;
    }
    #endregion

    /// <summary>
    /// Prüft, ob alle Parameter in info gültig, das heißt für diesen Spielmodus zulässig sind.
    /// </summary>
    /// <param name="info">Infoparameter</param>
    /// <returns>Wahr, falls alle Eckdaten der Info-Daten stimmen</returns>
    public virtual bool AreParametersValid(IDictionary<string, object> info)
    {
      // The base accepts every parameter set; modes with stricter rules override this.
      return true;
    }

    /// <summary>
    /// Methode zur Bestimmung, welche Medaille als nächstes erreicht werden kann
    /// </summary>
    /// <param name="bronzeLv">die als nächstes zu erreichende Bronzemedaille</param>
    /// <param name="silverLv">die als nächstes zu erreichende Silber Medaille</param>
    /// <param name="goldLv">die als nächstes zu erreichende Gold Medaille</param>
    public virtual void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
      // The base reports for every medal that it cannot be improved; modes with real targets
      // override this.
      bronzeLv = "LV_CANT_GET_BETTER_MEDAL";
      silverLv = "LV_CANT_GET_BETTER_MEDAL";
      goldLv = "LV_CANT_GET_BETTER_MEDAL";
    }

    /// <summary>
    /// Erstellt ein lokalisierbares Objekt oder Zeichenkette für spielmodusspezifische Ergebnisse
    /// </summary>
    /// <param name="data">Objektarray mit Ergebniswerten</param>
    /// <param name="dataStrings">Ausgabe: Als Zeichenketten formatierte Werte (als Backup, wenn eine LV-Ressource
    ///  nicht gefunden wird</param>
    /// <returns>Array mit Objekt das zu LV-Ressource serialisiert wird</returns>
    public virtual string[] GetResultDataLVs(object[] data, out string[] dataStrings)
    {
      return DefaultResultFormatting.FormatRawDataResult(data, out dataStrings);
    }

    /// <summary>
    /// Eine Methode, die überprüft, ob die Schiffe eine bestimmte Stufe haben.
    /// </summary>
    /// <param name="info">Infoparameter</param>
    /// <returns>Wahr, falls alle Schiffe die eingegebene Stufe haben</returns>
    private bool CheckTiers(IDictionary<string, object> info)
    {
      IList<IPlayer> players = (IList<IPlayer>)info["Players"];
      // Throws if "Players" or "Tier" is missing; "Tier" must be a boxed int.
      int tier = (int)info["Tier"];
      bool allSameTier = true;
      // Keeps checking after the first mismatch; the result only says whether every ship matches
      // the tier.
      foreach (IPlayer p in players)
      {
        if (p.Racer.ShipInfo.Tier != tier)
        {
          allSameTier = false;
        }
      }
      return allSameTier;
    }

    /// <summary>
    /// Hilfsmethode, um eine Gruppe von Parametern auf vom Spieler änderbar zu setzen
    /// </summary>
    /// <param name="parameters">Parameterdefinitionen des Spielmodus</param>
    /// <param name="visible">Ziel: Wahr, falls der Parameter vom Benutzer gesetzt werden kann</param>
    /// <param name="names">Parameter-Namen in den Parameters</param>
    protected static void SetParamsUserVisible(IDictionary<string, GameModeParameter> parameters, bool visible,
      params string[] names)
    {
      foreach (string name in names)
      {
        // Names not in the dictionary are skipped without error.
        if (parameters.ContainsKey(name))
        {
          GameModeParameter param = parameters[name];
          param.IsUserDefinable = visible;
          // Written back like in SetTargetFormatter, so the change stays even if GameModeParameter
          // is a value type.
          parameters[name] = param;
        }
      }
    }

    /// <summary>
    /// Interface-Methode für Stats-Formatter
    /// </summary>
    /// <param name="Name">Name des Schlüssels</param>
    /// <param name="Value">Zu formatierender Wert</param>
    /// <param name="LabelText">Linker Teil des Statsanzeigeninhalt (Bezeichner)</param>
    /// <param name="ValueText">Rechter Teil des Statsanzeigeninhalts (Wert)</param>
    /// <returns>Wenn das Interface hier in dieser Implementierung true zurückgibt, werden die Werte für die Statsanzeige
    ///          genommen, ansonsten ein Default-Wert</returns>
	  public virtual bool FormatStats(string Name, object Value, out string LabelText, out string ValueText)
	  {
	    // Hier nur ein Fallback: Falls ein Wert null ist
      if (Value == null) Value = "(null)";
      // Returns false, so the caller uses its default display instead of these texts; subclasses
      // return true for keys they format.
      LabelText = "LV_UNKNOWN";
      ValueText = Value.ToString();
      return false;
    }
  }
}
