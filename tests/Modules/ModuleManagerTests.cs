using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.Tests.Game.Start;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Modules
{
    public class ModuleManagerTests
    {
        [Fact]
        public void GameLoadsTheCoreModuleAndTheDlcFromTheDataFolder()
        {
            // A copy of the data folder the build fills; the DLC ships one record (an NPC name) in its datamaps.
            string data = CopyOfDataFolder();
            string core = Path.Combine(data, "Modules", "QRCCoreMod"), dlc = Path.Combine(data, "Modules", "DLC0EA");
            WriteNameDatamap(Path.Combine(dlc, "Datamaps"), 400999, "LV_NPC_DLC");
            Engine.Reset();
            Engine.SetPaths(data, Path.Combine(data, "..", "User"));
            // The datamaps are read once per program; this test's program starts here.
            typeof(DataMapping).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            ModuleManager modules = StartScene.Run().ModuleManager;

            Assert.Equal(new[] { core, dlc }, modules.FoundModulesAndPaths.Values.OrderByDescending(p => p));
            Assert.Equal(new[] { "AgainstTheClock", "BombTarget", "Courier", "DamageControl", "DeathMatch", "DefeatTheEnemy",
                "DevilsTriplet", "Disabler", "Dropper", "EnergySucker", "HitTheTarget", "Leaker", "Multipickup", "PrecisionSlam",
                "Shielder", "SingleRace", "Smoker", "TimeTrial" }, modules.FoundGameModeMetaInfo.Select(m => m.InternalName).OrderBy(n => n));
            Assert.Equal(new[] { "KillsByManufacturerObserver", "WinsByManufacturerObserver", "WinsByTrackObserver" },
                modules.FoundAchievementObservers.Select(o => o.GetType().Name));
            Assert.Equal("LV_NPC_DLC", DataMapping.Instance.GetAssetDataMappingForID(400999).GetLV());
            Assert.Equal(new[] { core + "/LangFiles/", dlc + "/LangFiles/" }, modules.GetLangFilePaths().OrderByDescending(p => p));
        }

        private static string CopyOfDataFolder([CallerFilePath] string thisFile = "")
        {
            string from = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "out", "Data"));
            string to = Path.Combine(Path.GetTempPath(), "lv-modules-" + Guid.NewGuid().ToString("N"), "Data");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, dir)));
            return to;
        }

        // A Names datamap (TemplateID, LV) with its own string table, as a module's datamap folder holds it.
        private static void WriteNameDatamap(string dir, int id, string lv)
        {
            string[] strings = { "TemplateID", "LV", lv };
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "StringTable.bytes"))))
            {
                w.Write(1);
                w.Write(strings.Length);
                foreach (string s in strings) { w.Write((byte)s.Length); w.Write(Encoding.ASCII.GetBytes(s)); }
            }
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "Names.bdm.bytes"))))
            {
                w.Write(0);
                w.Write((ushort)2);
                w.Write((byte)'I'); w.Write(0);
                w.Write((byte)'S'); w.Write(1);
                w.Write(1);
                w.Write(id); w.Write(2);
            }
        }
    }
}
