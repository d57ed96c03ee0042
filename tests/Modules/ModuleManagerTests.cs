using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Modules
{
    public class ModuleManagerTests
    {
        // Game, started on the data folder the build fills, loads the two deployed modules through ModuleManager.
        // (That a module's datamaps are appended: Game/Start/ModuleTests.)
        [Fact]
        public void GameLoadsTheCoreModuleAndTheDlcFromTheDataFolder()
        {
            string data = DataFolder();
            string core = Path.Combine(data, "Modules", "QRCCoreMod"), dlc = Path.Combine(data, "Modules", "DLC0EA");
            Engine.Reset();
            Engine.SetPaths(data, Path.Combine(Path.GetTempPath(), "lv-user-" + Guid.NewGuid().ToString("N")));
            // The datamaps are read once per program; this test's program starts here.
            typeof(DataMapping).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            LORVOLIACommandLine.Args = new string[0];
            global::Game game = Program.BuildStartScene();
            Engine.Frame();
            ModuleManager modules = game.ModuleManager;

            Assert.Equal(new[] { core, dlc }, modules.FoundModulesAndPaths.Values.OrderByDescending(p => p));
            Assert.Equal(new[] { "AgainstTheClock", "BombTarget", "Courier", "DamageControl", "DeathMatch", "DefeatTheEnemy",
                "DevilsTriplet", "Disabler", "Dropper", "EnergySucker", "HitTheTarget", "Leaker", "Multipickup", "PrecisionSlam",
                "Shielder", "SingleRace", "Smoker", "TimeTrial" }, modules.FoundGameModeMetaInfo.Select(m => m.InternalName).OrderBy(n => n));
            Assert.Equal(new[] { "KillsByManufacturerObserver", "WinsByManufacturerObserver", "WinsByTrackObserver" },
                modules.FoundAchievementObservers.Select(o => o.GetType().Name));
            Assert.Equal(new[] { core + "/LangFiles/", dlc + "/LangFiles/" }, modules.GetLangFilePaths().OrderByDescending(p => p));
        }

        private static string DataFolder([CallerFilePath] string thisFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "out", "Data"));
        }
    }
}
