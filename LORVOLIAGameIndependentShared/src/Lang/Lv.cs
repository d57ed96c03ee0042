/*
 * Lv is a localised text entry made of an id, a name, a language, a group, a format string with
 * {0}, {1}… placeholders and a list of variable names. Static dictionaries index the loaded
 * entries per language by id and by name, and per group and then language. Init opens a file
 * archive, and ImportLang fills these indexes from its binary group records. Get hands out clones,
 * so callers can fill values through SetValue or SetValues without touching the stored entry.
 * ToString fills unset slots and substitutes them into the format. Deserialise rebuilds a filled
 * clone from a tagged byte sequence.
 */
using System;

namespace LORVOLIA.GameIndependent.Shared.Lang {
  using DebugLog;
  using Serialisation;
  using System.Collections.Generic;
  using System.IO;

  public class Lv {

    // start and end of a serialised lv:
    // cTyLv byte followed by 4 bytes representing the id
    // cTerminator byte

    public const byte cTerminator = (byte) 'T';
    public const byte cTyFloat = (byte) 'F';
    public const byte cTyLong = (byte) 'L';
    public const byte cTyInt = (byte) 'I';
    public const byte cTyShort = (byte) 'S';
    public const byte cTyLv = (byte) 'V';
    public const byte cTyString = (byte) 'X';
    public const byte cTyNull = (byte) '0';

    /// <summary>
    /// ThrowSetValueException makes an out-of-range SetValue throw instead of being ignored.
    /// ThrowIOException rethrows archive read failures during import. ImportAllKeysToUpper
    /// uppercases names, variable names and global keys, so lookups ignore case. IgnoreDuplicateID
    /// lets Add accept an id already present.
    /// </summary>
    public static bool ThrowSetValueException = false;
    public static bool ThrowIOException = true;
    public static bool ImportAllKeysToUpper = true;
    public static bool IgnoreDuplicateID = false;

    public int ID {
      get {
        return id;
      }
    }

    public string Name {
      get {
        return name;
      }
    }

    public string Lang {
      get {
        return lang;
      }
    }

    public string Group {
      get {
        return group;
      }
    }

    public string Format {
      get {
        return format;
      }
    }

    public bool VarArgs {
      get {
        return varargs;
      }
    }

    /// <summary>
    /// Returns a copy, so callers cannot rename the variables the format relies on.
    /// </summary>
    public List<string> Vars {
      get {
        return new List<string>(vars);
      }
    }

    public int VarCount {
      get {
        return vars.Length;
      }
    }

    /// <summary>
    /// Shared by every Lv: ToString uses these for any variable of the same name that has no value
    /// of its own.
    /// </summary>
    private static Dictionary<string, object> globals = new Dictionary<string, object>();

    private int id;
    private string name;
    private string lang;
    private string group;
    private string format;
    private bool varargs = false;
    /// <summary>
    /// vars and vals are parallel, with one value slot per variable name; in varargs mode vals may
    /// grow past vars.
    /// </summary>
    private string[] vars;
    private List<object> vals;

    // Constructors

    protected Lv() {
      // Always throws, so every instance comes from the private constructors.
      throw new Exception("never use the parameterless constructor of Lv");
    }

    /// <summary>
    /// Copies vars, so the caller's array is never uppercased in place. Varargs mode is chosen only
    /// if the first variable is exactly "VAR_*" as given, checked before uppercasing.
    /// </summary>
    private Lv(int id, string name, string lang, string group, string format, string[] vars) {
      this.id = id;
      this.name = ImportAllKeysToUpper ? name.ToUpper() : name;
      this.lang = lang;
      this.group = group;
      this.format = format;

      if (vars == null) {
        this.vars = new string[0];
      } else {
        this.vars = new string[vars.Length];
        if (this.vars.Length > 0) {
          Array.Copy(vars, this.vars, vars.Length);
          varargs = vars[0].Equals("VAR_*");

          if (ImportAllKeysToUpper)
            for (int i = 0; i < vars.Length; i++) {
              this.vars[i] = this.vars[i].ToUpper();
            }
        }
      }

      // Slots start as null so SetValue can index directly and ToString can tell which slots are
      // unset.
      vals = new List<object>(this.vars.Length);
      for (int i = 0; i < this.vars.Length; i++)
        vals.Add(null);
    }

    /// <summary>
    /// A record holds a 4-byte id followed by a string list: the name, the format, then the
    /// variables. For example, a list of four strings gives two variables, and fewer than two
    /// strings is rejected.
    /// </summary>
    private Lv(byte[] bytes, int start, string lang, string group) {
      int i = start;
      this.lang = lang;
      this.group = group;

      id = BitConverter.ToInt32(bytes, start);
      i += 4;
      string[] strs = ArrayConverter.StringFromBytesTiny(bytes, i);
      if (strs.Length < 2) throw new Exception("Binary lv record is invalid");
      name = ImportAllKeysToUpper ? strs[0].ToUpper() : strs[0];
      format = strs[1];
      

      if (strs.Length == 2) {
        vars = new string[0];
      } else {
        vars = new string[strs.Length - 2];
        Array.Copy(strs, 2, vars, 0, vars.Length);        
        varargs = vars[0].Equals("VAR_*");

        if (ImportAllKeysToUpper)
          for (int j = 0; j < vars.Length; j++) {
            vars[j] = vars[j].ToUpper();
          }
      }

      vals = new List<object>(vars.Length);
      for (int j = 0; j < vars.Length; j++)
        vals.Add(null);
    }

    /// <summary>
    /// Goes through the main constructor, which copies vars again. withVals copies the value list,
    /// so both clones refer to the same value objects, but later SetValue calls stay separate.
    /// </summary>
    public Lv Clone(bool withVals) {

      Lv lv = new Lv(id, name, lang, group, format, vars);
      if (withVals) {
        lv.vals = new List<object>(vals);
      }
      return lv;

    }

    public Lv Clone() {return Clone(false);}


    // Building a value string

    public Lv SetValue(int index, object val) {
      if (varargs) {
        for (int i = vals.Count; i <= index; i++) vals.Add(null);
        vals[index] = val;
        return this;
      }

      if (index < 0 || index >= vars.Length) {
        if (ThrowSetValueException) throw new ArgumentException("index is out of range");
        return this;
      }

      vals[index] = val;
      return this;
    }

    /// <summary>
    /// Varargs replaces the whole list. Otherwise only the first min(args, vars) slots are written:
    /// with 3 variables and 5 args the last two args are dropped, and with 1 arg the other slots
    /// keep their earlier values.
    /// </summary>
    public Lv SetValues(params object[] args) {

      if (varargs) {
        vals.Clear();
        vals.AddRange(args);
        return this;

      } else {

        int c = Math.Min(args.Length, vars.Length);

        if (c <= 0) return this;

        for (int i=0; i<c; i++)
          vals[i] = args[i];

        return this;
      }
    }

    private string VarArgString() {
     
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      // Null values are skipped, and the rest are joined with no separator; the format is not
      // used.
      for (int i = 0; i < vals.Count; i++) if (vals[i] != null) sb.Append(vals[i].ToString());
      return sb.ToString();
    }


    /// <summary>
    /// Fills each unset slot in order of precedence: a global with the variable's name, then, for
    /// names starting with LV_, that entry fetched by name in the current language, and finally the
    /// variable name itself. The filled values are written back into vals, so later changes to
    /// globals do not affect this instance. For example, format "Hi {0}" with variable PLAYER and
    /// global PLAYER="Ann" gives "Hi Ann".
    /// </summary>
    public override string ToString() {

      if (varargs) return VarArgString();

      int c = Math.Min(vals.Count, vars.Length);
      for (int i=0; i<c; i++) {
        if (globals.ContainsKey(vars[i]) && vals[i] == null) vals[i] = globals[vars[i]];
        else
        if (vars[i].StartsWith("LV_") && vals[i] == null) vals[i] = Get(vars[i], null);
      }

      for (int i = 0; i < vals.Count; i++) if (vals[i] == null) vals[i] = vars[i];
      
      string fstr = format;
      // Placeholders are matched by position, and any with no matching slot stay in the text
      // unchanged.
      for (int i = 0; i < vals.Count; i++) fstr = fstr.Replace("{" + i + "}", vals[i].ToString());
      // Removes the two-character sequence backslash-r, not a carriage return.
      fstr = fstr.Replace("\\r", "");
      return fstr;

    }

    /// <summary>
    /// index must point at the V tag. It is left just past the terminator, so the caller can keep
    /// reading. The entry is looked up by id in the current language, so an unknown id yields a
    /// placeholder. A tag the switch does not list is consumed with no payload and does not advance
    /// the slot counter.
    /// </summary>
    public static Lv Deserialise(byte[] b, ref int index) {
      if (b[index] != cTyLv) throw new Exception("Bytes aren't a serialised lv");
      index++;

      int lvid = BitConverter.ToInt32(b, index);
      index += 4;
      Lv lv = Get(lvid);

      int vals = 0;
      while (b[index] != cTerminator) {
        switch (b[index++]) {
          case cTyNull: {
              vals++;
              break;
            }

          case cTyFloat: {
              lv.SetValue(vals++, BitConverter.ToSingle(b, index));
              index += 4;
              break;
            }

          case cTyInt: {
              lv.SetValue(vals++, BitConverter.ToInt32(b, index));
              index += 4;
              break;
            }

          case cTyLong: {
              lv.SetValue(vals++, BitConverter.ToInt64(b, index));
              index += 8;
              break;
            }

          case cTyShort: {
              lv.SetValue(vals++, BitConverter.ToInt16(b, index));
              index += 2;
              break;
            }

          case cTyLv: {
              // Steps back onto the V tag, because the nested call checks for it.
              index--;
              lv.SetValue(vals++, Lv.Deserialise(b, ref index));
              break;
            }

          case cTyString: {
              // The 2-byte length precedes the text, so the skip covers both: a length of 5
              // advances 7 bytes.
              int l = BitConverter.ToUInt16(b, index);
              lv.SetValue(vals++, ByteConverter.AsShortString(b, index));
              index += l + 2;
              break;
            }
        }
      }
      index++;
      return lv;
    }

    /// <summary>
    /// Same format as the array overload, except the stream advances its own position on each read.
    /// </summary>
    public static Lv Deserialise(ByteStream buffer) {
      if (buffer.PeekByte() != cTyLv) throw new Exception("Bytes aren't a serialised lv");
      buffer.ReadByte();

      int lvid = buffer.ReadInt32();
      Lv lv = Get(lvid);

      int vals = 0;
      while (buffer.PeekByte() != cTerminator) {
        byte b = buffer.ReadByte();
        switch (b) {
          case cTyNull: {
              vals++;
              break;
            }

          case cTyFloat: {
              lv.SetValue(vals++, buffer.ReadSingle());
              break;
            }

          case cTyInt: {
              lv.SetValue(vals++, buffer.ReadInt32());
              break;
            }

          case cTyLong: {
              lv.SetValue(vals++, buffer.ReadInt64());
              break;
            }

          case cTyShort: {
              lv.SetValue(vals++, buffer.ReadInt16());
              break;
            }

          case cTyLv: {
              // Rewinds onto the V tag, so the nested call can check it.
              buffer.Position -= 1;
              lv.SetValue(vals++, Lv.Deserialise(buffer));
              break;
            }

          case cTyString: {
              lv.SetValue(vals++, buffer.ReadShortString());
              break;
            }
        }
      }

      // Consumes the terminator, leaving the stream at the next item.
      buffer.ReadByte();
      return lv;
    }

    /// <summary>
    /// The name doubles as the format, so ToString prints it, for example "Lv(id=42)". Placeholders
    /// are never added to the indexes.
    /// </summary>
    private static Lv Unknown(int id, string name, string lang) {
      return new Lv(id, name, lang, "???", name, null);
    }

    /// <summary>
    /// lang defaults to the current language. The result is a clone, so filling its values never
    /// changes the registry.
    /// </summary>
    public static Lv Get(int id, string lang = null) {
      if (lang == null) lang = currentLang;
      if (!allById.ContainsKey(lang)) {
        return Unknown(id, "Lv(id=" + id + ")", lang);
      }
      if (!allById[lang].ContainsKey(id)) {
        return Unknown(id, "Lv(id=" + id + ")", lang);
      } else {
        return allById[lang][id].Clone();
      }
    }

    /// <summary>
    /// A null name is looked up as the empty string. The key is uppercased, but a placeholder keeps
    /// the caller's spelling as its text.
    /// </summary>
    public static Lv Get(string name, string lang = null) {
      if (name == null) name = "";
      string key = name;
      if (ImportAllKeysToUpper) key = key.ToUpper();
      if (lang == null) lang = currentLang;
      if (!allByName.ContainsKey(lang)) {
        return Unknown(-1, name, lang);
      }
      if (!allByName[lang].ContainsKey(key)) {
        return Unknown(-1, name, lang);
      } else {
        return allByName[lang][key].Clone();
      }
    }

    /// <summary>
    /// Keys are uppercased like variable names, so ToString can match them.
    /// </summary>
    public static void SetGlobalVar(string name, object val) {
      if (ImportAllKeysToUpper) name = name.ToUpper();
      if (globals.ContainsKey(name)) {
        globals[name] = val;
      } else {
        globals.Add(name, val);
      }
    }

    public static void ClearGlobalVar(string name) {
      if (ImportAllKeysToUpper) name = name.ToUpper();
      if (globals.ContainsKey(name)) globals.Remove(name);
    }

    /// <summary>
    /// Picks uniformly among the group's entries in the current language. A missing group or
    /// language returns a placeholder with id 0 and the text "random lv".
    /// </summary>
    public static Lv GetRandom(string group) {
      if (!groups.ContainsKey(group) || !groups[group].ContainsKey(currentLang)) return new Lv(0, "LV(random)", currentLang, group, "random lv", null);

      int ri = random.Next(groups[group][currentLang].Count);
      return new List<Lv>(groups[group][currentLang].Values)[ri].Clone();
    }

    // All static Variables and methods

    private static string currentLang = "";

    public static string CurrentLang {
      get {
        return currentLang;
      }
    }

    private static Random random = new Random();

    /// <summary>
    /// Set by Init; every import method reads from it.
    /// </summary>
    private static LvBinaryArchive archive = null;

    public static string ArchiveDirectory = "./Assets/LangFiles";

    private static List<string> availableLangs = new List<string>();

    private static List<string> importedLangs = new List<string>();

    public static List<string> AvailableLangs {
      get {
        return new List<string>(availableLangs);
      }
    }

    public static void SetCurrentLang(string lang) {
      currentLang = lang;
    }

    // Initialising an empty dictionary for every group observed
    // Inside this dictionary theres a dictionary for every lang observed (in that group)
    // Inside this dictionary theres a dictionary lookup for all the lvs (that are group (first key), and have that lang (second key))
    public static Dictionary<string, Dictionary<string, Dictionary<int, Lv>>> groups = new Dictionary<string, Dictionary<string, Dictionary<int, Lv>>>();

    /// <summary>
    /// Creates the nested dictionaries on demand. Unless replace is set, it rejects a duplicate id
    /// (unless IgnoreDuplicateID is set) or a duplicate name within the language. Then it writes
    /// all three indexes, so a later entry overwrites one with the same key.
    /// </summary>
    private static void Add(Lv lv, bool replace=false) {

      if (!allById.ContainsKey(lv.lang)) allById.Add(lv.lang, new Dictionary<int, Lv>());
      if (!allByName.ContainsKey(lv.lang)) allByName.Add(lv.lang, new Dictionary<string, Lv>());
      if (!groups.ContainsKey(lv.group)) groups.Add(lv.group, new Dictionary<string, Dictionary<int, Lv>>());
      if (!groups[lv.group].ContainsKey(lv.lang)) groups[lv.group].Add(lv.lang, new Dictionary<int, Lv>());

      if (!replace) {
        if (!IgnoreDuplicateID && allById[lv.lang].ContainsKey(lv.ID)) throw new Exception("Duplicate id (" + lv.ID + ") for language " + lv.lang + " found.");
        if (allByName[lv.lang].ContainsKey(lv.Name)) throw new Exception("Duplicate name (" + lv.Name + ") for language " + lv.lang + " found.");
      }

      allById[lv.lang][lv.id] = lv;
      allByName[lv.lang][lv.name] = lv;
      groups[lv.group][lv.lang][lv.id] = lv;
    }

    protected static void Add(int id, string name, string lang, string group, string format, string[] vars) {
      Add(new Lv(id, name, lang, group, format, vars));
    }

    /// <summary>
    /// Drops a language dictionary once it is empty. ClearGroup passes dontTouchGroups because it
    /// is enumerating groups and removes those entries itself; changing them mid-loop would throw.
    /// </summary>
    private static void Remove(Lv lv, bool dontTouchGroups = false) {
      if (allById.ContainsKey(lv.lang) && allById[lv.lang].ContainsKey(lv.id)) {
        allById[lv.lang].Remove(lv.id);
        if (allById[lv.Lang].Count <= 0) allById.Remove(lv.Lang);
      }
      if (allByName.ContainsKey(lv.lang) && allByName[lv.lang].ContainsKey(lv.name)) {
        allByName[lv.lang].Remove(lv.name);
        if (allByName[lv.Lang].Count <= 0) allByName.Remove(lv.Lang);
      }

      if (dontTouchGroups) return;

      if (groups.ContainsKey(lv.group) && groups[lv.group].ContainsKey(lv.lang) && groups[lv.group][lv.lang].ContainsKey(lv.id)) {
        groups[lv.group][lv.lang].Remove(lv.id);
        if (groups[lv.group][lv.lang].Count <= 0) {
          groups[lv.group].Remove(lv.lang);
          if (groups[lv.group].Count <= 0) groups.Remove(lv.group);
        }
      }
    }

    protected static void Remove (Lv lv) {
      Remove(lv, false);
    }

    protected static void ImportFromRecord(byte[] bytes, int start, string lang, string group, bool replace=false)
    {
      Lv lv = new Lv(bytes, start, lang, group);
      Add(lv, replace);
    }

    /// <summary>
    /// Also forgets that the language was imported, so a later ImportLang loads it again. Group
    /// dictionaries emptied by this stay in groups.
    /// </summary>
    protected static void ClearLang(string lang) {
      if (allById.ContainsKey(lang)) allById.Remove(lang);
      if (allByName.ContainsKey(lang)) allByName.Remove(lang);
      foreach (Dictionary<string, Dictionary<int, Lv>> byLang in groups.Values) byLang.Remove(lang);
      if (importedLangs.Contains(lang)) importedLangs.Remove(lang);
    }

    /// <summary>
    /// Removes each entry from the id and name indexes first, then drops the whole group.
    /// </summary>
    protected static void ClearGroup(string group) {
      if (!groups.ContainsKey(group)) return;
      foreach (KeyValuePair<string, Dictionary<int, Lv>> kv in groups[group]) {
        foreach (Lv lv in kv.Value.Values) Remove(lv, true);
      }
      groups[group].Clear();
      groups.Remove(group);
    }

    /// <summary>
    /// A null lang clears the group in every language.
    /// </summary>
    protected static void ClearGroup(string group, string lang) {

      if (lang == null) {
        ClearGroup(group);
        return;
      }

      if (!(groups.ContainsKey(group) && groups[group].ContainsKey(lang))) return;

      foreach (Lv lv in groups[group][lang].Values) {
       Remove(lv, true);
      }

      groups[group][lang].Clear();
      groups[group].Remove(lang);
      if (groups[group].Count <= 0) groups.Remove(group);
    }

    /// <summary>
    /// Layout: an int32 count, then per record an int32 size followed by that many bytes. With
    /// count 2 and sizes 10 and 12 from offset 0, the first record starts at 8 and the second size
    /// is read at 18. A size of zero or less skips only its 4-byte field.
    /// </summary>
    protected static void ImportGroup(string lang, string group, byte[] data, int start, bool replace=false) {
      int nrOfLvs = BitConverter.ToInt32(data, start);
      start += 4;

      for (int j = 0; j < nrOfLvs; j++) {
        int size = BitConverter.ToInt32(data, start);
        start += 4;
        if (size <= 0) continue;

        ImportFromRecord(data, start, lang, group, replace);

        start += size;
      }
    }

    /// <summary>
    /// Imports one group for every language the archive lists, with replace on so it overwrites
    /// entries already loaded. The local groups list hides the static field.
    /// </summary>
    protected static void ImportGroupForAllLangs(string group) {
      foreach (string lang in AvailableLangs) {
        DebugLog.Info("Import MetaInf for " + lang);
        List<string> groups = new List<string>(archive.GetGroups(lang));
        if (!groups.Contains(group)) continue;

          foreach (string path in archive.GetPaths()) {
            try {
              byte[] data = archive.GetGroup(path, lang, group);              
              // A folder that lacks the group has nothing to import for it.
              if (data == null) continue;
              // Reads the group data from the offset the archive reports for this language and
              // group.
              ImportGroup(lang, group, data, archive.GetGroupReadPos(lang, group), replace: true);
              
            } catch (IOException e) {
              if (ThrowIOException) throw e;
            }
          }
        }
    }

    /// <summary>
    /// Loads every group of the language from every archive path, with replace on so later paths
    /// override earlier ones with the same id or name. The language is marked imported only after
    /// all paths are read, so a rethrown IOException leaves it unmarked.
    /// </summary>
    protected static void ImportLang(string lang) {
      DebugLog.Info("Import lang " + lang);
      if (!availableLangs.Contains(lang)) throw new InvalidOperationException("Lang " + lang + " doesn't get provided by the archive");
      if (importedLangs.Contains(lang)) return;

        List<string> groups = new List<string>(archive.GetGroups(lang));

        foreach (string path in archive.GetPaths()) {
          DebugLog.Verbose("Import groups for path: " + path);
          foreach (string group in groups) {
            DebugLog.Verbose("Import lang group " + group);
            try {
              byte[] data = archive.GetGroup(path, lang, group);
              if (data == null) continue;
              int index = archive.GetGroupReadPos(lang, group);
              ImportGroup(lang, group, data, index, true);
            } catch (IOException e) {
              if (ThrowIOException) throw e;
            }
          }
        }
        importedLangs.Add(lang);
    }

    /// <summary>
    /// Imports the new language before switching, so lookups never see an empty current language.
    /// The previous language is cleared only if forgetCurrent is set and it differs; initially it
    /// is "", which has nothing to clear.
    /// </summary>
    protected static void Init(string archivedir, string lang, bool forgetCurrent = true) {           
      archive = new FileLvBinaryArchive(archivedir, false);
      availableLangs = new List<string>(archive.GetLangs());
      if (!availableLangs.Contains(lang)) throw new InvalidOperationException("Lang " + lang + "doesn't get priveded by the archive");
      ImportLang(lang);

      string old = currentLang;
      SetCurrentLang(lang);
      if (forgetCurrent && !currentLang.Equals(old)) ClearLang(old);
    }

    /// <summary>
    /// Only opens the archive and lists its languages; nothing is imported and the current language
    /// is unchanged.
    /// </summary>
    protected static void Init(string archivedir) {
      archive = new FileLvBinaryArchive(archivedir, false);
      availableLangs = new List<string>(archive.GetLangs());
    }

    /// <summary>
    /// Same as the single-directory overload, but reads from several archive directories.
    /// </summary>
    protected static void Init(string[] archivedirs) {  
      archive = new FileLvBinaryArchive(archivedirs, false);
      availableLangs = new List<string>(archive.GetLangs());
    }


    public static bool IsLangAvailable(string lang) {
      return  availableLangs.Contains(lang);
    }

    // Lookups of all lvs per lang, by id and by name

    private static Dictionary<string, Dictionary<int, Lv>> allById = new Dictionary<string, Dictionary<int, Lv>>();
    /// <summary>
    /// Add writes an entry to both lookups, and Remove and ClearLang take it out of both.
    /// </summary>
    private static Dictionary<string, Dictionary<string, Lv>> allByName = new Dictionary<string, Dictionary<string, Lv>>();

  }

}
