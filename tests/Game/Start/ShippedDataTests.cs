using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Start
{
    public class ShippedDataTests
    {
        // The start's path: the start program's scene on the data folder the build fills (datamaps, modules, language
        // files, menu scene bundle) reaches the main menu, whose level load completes.
        [Fact]
        public void WithTheShippedDataTheGameLoadsModulesAndLanguageAndReachesTheMainMenu()
        {
            Engine.Reset();
            Engine.SetPaths(ShippedData(), Path.Combine(Path.GetTempPath(), "lv-user-" + Guid.NewGuid().ToString("N")));
            // The datamaps are read once per program; this test's program starts here.
            typeof(DataMapping).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            LORVOLIACommandLine.Args = new string[0];
            global::Game game = Program.BuildStartScene();
            Engine.Run(50);

            Assert.IsType<GameMainMenuState>(game.GameFSM.CurrentState);
            Assert.Equal("GUI_Main_Menu_Stage", ((QRLevelLoader)game.Levelloader).LastLoadedLevel);
            Assert.Equal(new[] { "CoreModule", "Module" }, game.ModuleManager.FoundModulesAndPaths.Keys.Select(m => m.GetType().Name).OrderBy(n => n));
            // ModuleManager found both deployed modules, the core module's modes and observers, both language folders.
            ModuleManager modules = game.ModuleManager;
            string core = Path.Combine(ShippedData(), "Modules", "QRCCoreMod"), dlc = Path.Combine(ShippedData(), "Modules", "DLC0EA");
            Assert.Equal(new[] { core, dlc }, modules.FoundModulesAndPaths.Values.OrderByDescending(p => p));
            Assert.Equal(new[] { "AgainstTheClock", "BombTarget", "Courier", "DamageControl", "DeathMatch", "DefeatTheEnemy",
                "DevilsTriplet", "Disabler", "Dropper", "EnergySucker", "HitTheTarget", "Leaker", "Multipickup", "PrecisionSlam",
                "Shielder", "SingleRace", "Smoker", "TimeTrial" }, modules.FoundGameModeMetaInfo.Select(m => m.InternalName).OrderBy(n => n));
            Assert.Equal(new[] { "KillsByManufacturerObserver", "WinsByManufacturerObserver", "WinsByTrackObserver" },
                modules.FoundAchievementObservers.Select(o => o.GetType().Name));
            Assert.Equal(new[] { core + "/LangFiles/", dlc + "/LangFiles/" }, modules.GetLangFilePaths().OrderByDescending(p => p));
            Assert.Equal("en", Lv.CurrentLang);
            Assert.Equal("Loading ...", Lv.GetRandom("load_hint").ToString());
        }

        // A DLL in the player's module folder that is no assembly is skipped; the shipped modules still load.
        [Fact]
        public void ADllThatIsNoAssemblyInAModuleFolderLeavesTheShippedModulesLoaded()
        {
            Engine.Reset();
            string user = Path.Combine(Path.GetTempPath(), "lv-user-" + Guid.NewGuid().ToString("N"));
            Engine.SetPaths(ShippedData(), user);
            typeof(DataMapping).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Directory.CreateDirectory(Path.Combine(user, "Modules", "Broken"));
            File.WriteAllText(Path.Combine(user, "Modules", "Broken", "Broken.dll"), "not an assembly");

            LORVOLIACommandLine.Args = new string[0];
            global::Game game = Program.BuildStartScene();
            Engine.Frame();

            Assert.Equal(new[] { "CoreModule", "Module" }, game.ModuleManager.FoundModulesAndPaths.Keys.Select(m => m.GetType().Name).OrderBy(n => n));
        }

        private static string ShippedData([CallerFilePath] string thisFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "..", "out", "Data"));
        }
    }
}
