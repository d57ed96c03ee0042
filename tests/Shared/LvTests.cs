/*
 * Tests the static Lv localisation store through LvAccess, a subclass that reaches its protected
 * setup and import methods. WriteGroup builds binary .lvb group files in per-language folders.
 * Each test writes groups into a fresh data folder, opens Lv on one or more folders, imports a
 * language, makes it current and reads strings by name or numeric id. Dispose clears what was
 * imported, because Lv's static state would otherwise carry into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.Serialisation;
using LORVOLIA.UnityEditor.Lang;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class LvTests : IDisposable
    {
        // Reaches Lv's protected setup the way the game's LvSetup does.
        class LvAccess : Lv
        {
            /// <summary>
            /// Forget runs before Init, so languages imported by an earlier Open are cleared before
            /// the new folders are given.
            /// </summary>
            public static void Open(params string[] dirs) { Forget(); Init(dirs); }
            /// <summary>
            /// The two-argument Init is expected to import the language too:
            /// InitWithOneFolderImportsFromThatFolder reads a string without calling Import.
            /// </summary>
            public static void OpenSingle(string dir, string lang) { Forget(); Init(dir, lang); }
            public static void Import(string lang) { ImportLang(lang); }
            public static void ImportMeta() { ImportGroupForAllLangs("meta"); }
            public static void Clear(string lang) { ClearLang(lang); }

            public static void Forget()
            {
                foreach (string lang in AvailableLangs) ClearLang(lang);
                ClearLang(CurrentLang);
            }
        }

        // Writes <dir>/<lang>/<group>.lvb with LvBinaryGroup; an entry is (id, name, format, vars...).
        static void WriteGroup(string dir, string lang, string group, params object[][] entries)
        {
            LvBinaryGroup lvb = new LvBinaryGroup();
            foreach (object[] e in entries)
            {
                // A record is the id as four bytes from BitConverter, in machine byte order,
                // followed by the remaining items packed by GetBytesTiny. For { 1, "greet", "Hello
                // {0}", "who" } that is id 1, name "greet", format "Hello {0}" and variable "who".
                List<byte> record = new List<byte>(BitConverter.GetBytes((int)e[0]));
                string[] strings = new string[e.Length - 1];
                // Every item after the id must be a string; any other type makes Array.Copy throw
                // InvalidCastException.
                Array.Copy(e, 1, strings, 0, strings.Length);
                record.AddRange(ArrayConverter.GetBytesTiny(strings));
                lvb.AddRecord(record.ToArray());
            }
            Directory.CreateDirectory(Path.Combine(dir, lang));
            // For dir, "en" and "menu" this writes dir/en/menu.lvb, the layout Open and Import
            // read from.
            lvb.SaveAs(Path.Combine(dir, lang, group + ".lvb"));
        }

        // Lv is static: no language stays imported for the tests that follow.
        public void Dispose()
        {
            LvAccess.Forget();
        }

        [Fact]
        public void StringsAreImportedAndTheLanguageSwitches()
        {
            string dir = Path.Combine(TestData.NewDataDir(), "LangFiles");
            WriteGroup(dir, "en", "menu", new object[] { 1, "greet", "Hello {0}", "who" });
            WriteGroup(dir, "de", "menu", new object[] { 1, "greet", "Hallo {0}", "who" });

            LvAccess.Open(dir);
            LvAccess.Import("en");
            Lv.SetCurrentLang("en");
            // SetValues fills {0}, the slot of the variable "who", with "Ann".
            Assert.Equal("Hello Ann", Lv.Get("greet").SetValues("Ann").ToString());

            // as LvSetup.SwitchToLang: import the new language, switch, drop the old one
            LvAccess.Import("de");
            Lv.SetCurrentLang("de");
            LvAccess.Clear("en");
            // Numeric id 1 reaches the same entry as the name "greet".
            Assert.Equal("Hallo Ann", Lv.Get(1).SetValues("Ann").ToString());
            // With "en" cleared, the lookup is expected to fall back to the entry's name rather
            // than its text.
            Assert.Equal("greet", Lv.Get("greet", "en").ToString());
        }

        [Fact]
        public void ClearLangDropsTheLanguageFromTheGroups()
        {
            string dir = Path.Combine(TestData.NewDataDir(), "LangFiles");
            WriteGroup(dir, "en", "menu", new object[] { 1, "greet", "Hello" });

            LvAccess.Open(dir);
            LvAccess.Import("en");
            LvAccess.Clear("en");

            // The check passes whether the whole "menu" group is gone or only its "en" part.
            Assert.False(Lv.groups.ContainsKey("menu") && Lv.groups["menu"].ContainsKey("en"));
        }

        [Fact]
        public void ClearGlobalVarRemovesTheVariableSetUnderTheSameName()
        {
            string dir = Path.Combine(TestData.NewDataDir(), "LangFiles");
            WriteGroup(dir, "en", "menu", new object[] { 1, "greet", "Hello {0}", "who" });
            LvAccess.Open(dir);
            LvAccess.Import("en");
            Lv.SetCurrentLang("en");

            Lv.SetGlobalVar("who", "Ann");
            Assert.Equal("Hello Ann", Lv.Get("greet").ToString());
            Lv.ClearGlobalVar("who");
            // Once the global variable is cleared, its slot renders as the variable name in upper
            // case.
            Assert.Equal("Hello WHO", Lv.Get("greet").ToString());
        }

        [Fact]
        public void ALanguageIsImportedOnlyOnce()
        {
            string dir = Path.Combine(TestData.NewDataDir(), "LangFiles");
            WriteGroup(dir, "en", "menu", new object[] { 1, "greet", "Hello" });
            LvAccess.Open(dir);
            LvAccess.Import("en");
            Lv.SetCurrentLang("en");

            // The file is overwritten after the first import; the second Import is expected not to
            // reread it, so "Hello" remains.
            WriteGroup(dir, "en", "menu", new object[] { 1, "greet", "Howdy" });
            LvAccess.Import("en");

            Assert.Equal("Hello", Lv.Get("greet").ToString());
        }

        [Fact]
        public void MetaOfEveryFolderIsImportedForAllLanguages()
        {
            string data = TestData.NewDataDir();
            string game = Path.Combine(data, "LangFiles"), module = Path.Combine(data, "Modules", "LangFiles");
            foreach (string lang in new[] { "en", "de" })
            {
                WriteGroup(game, lang, "meta", new object[] { 1, "lang_name", "name " + lang });
                WriteGroup(module, lang, "meta", new object[] { 2, "mode_name", "mode " + lang });
            }

            LvAccess.Open(game, module);
            LvAccess.Import("en");
            // Only "en" is imported, but the meta group is expected for every language in both
            // folders, so the "de" lookups below succeed.
            LvAccess.ImportMeta();
            Lv.SetCurrentLang("en");

            Assert.Equal("mode de", Lv.Get("mode_name", "de").ToString());
            Assert.Equal("name de", Lv.Get("lang_name", "de").ToString());
        }

        // The game's folder comes first and lacks the module's group.
        [Fact]
        public void AGroupThatOnlyALaterFolderHoldsIsImportedFromIt()
        {
            string data = TestData.NewDataDir();
            string game = Path.Combine(data, "LangFiles"), module = Path.Combine(data, "Modules", "LangFiles");
            WriteGroup(game, "en", "menu", new object[] { 1, "greet", "Hello" });
            WriteGroup(module, "en", "modes", new object[] { 2, "mode_name", "Race" });

            LvAccess.Open(game, module);
            LvAccess.Import("en");
            Lv.SetCurrentLang("en");

            // "modes" exists only in the module folder, which is listed second, so the lookup
            // needs Import to search past the game folder.
            Assert.Equal("Race", Lv.Get("mode_name").ToString());
        }

        [Fact]
        public void InitWithOneFolderImportsFromThatFolder()
        {
            string dir = Path.Combine(TestData.NewDataDir(), "LangFiles");
            WriteGroup(dir, "en", "menu", new object[] { 1, "greet", "Hello" });

            LvAccess.OpenSingle(dir, "en");

            Assert.Equal("Hello", Lv.Get("greet").ToString());
        }

        [Fact]
        public void AGroupIsReadWithTheBytesOfItsFileAndNoMore()
        {
            string dir = Path.Combine(TestData.NewDataDir(), "LangFiles");
            WriteGroup(dir, "en", "menu", new object[] { 1, "greet", "Hello" });

            // The archive is built on dir, and GetGroup receives dir again; the result must equal
            // the file's bytes exactly, with nothing added or cut.
            FileLvBinaryArchive archive = new FileLvBinaryArchive(dir);

            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "en", "menu.lvb")), archive.GetGroup(dir, "en", "menu"));
        }
    }
}
