/*
 * Deploys the DLC module's assembly with one IntegerParameters map into a fresh data folder and
 * runs the start scene. It then checks that the name in the map's ObjectName column appears among
 * the game mode parameter defaults.
 */
using System.Collections.Generic;
using System.IO;
using QRCModuleInterface;
using Xunit;

namespace LORVOLIA.Tests.Game.Start
{
    public class ModuleTests
    {
        static KeyValuePair<string, object> P(string key, object value) { return new KeyValuePair<string, object>(key, value); }

        [Fact]
        public void TheParameterMapsOfAModuleReachTheGameModeParameterDefaults()
        {
            StartScene.NewFolders();
            // The DLC module, deployed with a parameter map in its datamap folder.
            string module = Path.Combine(StartScene.DataPath, "Modules", "DLC0EA");
            Directory.CreateDirectory(module);
            File.Copy(typeof(DLC_0_EA.Module).Assembly.Location, Path.Combine(module, "DLC0EA.dll"));
            // Every value is an int, bool or string, the only types DatamapFile writes; ObjectName
            // carries the name the assertion looks for.
            DatamapFile.Write(Path.Combine(module, "Datamaps"), "IntegerParameters",
                P("Default", 3), P("DescriptionLV", "LV_DLC_ROUNDS_DESC"), P("Hidden", false), P("HideValue", 0),
                P("InArcade", true), P("LV", "LV_DLC_ROUNDS"), P("Maximum", 9), P("Minimum", 1),
                P("ObjectName", "DlcRounds"), P("Optional", false), P("TemplateID", 1202299));

            StartScene.Run();

            Assert.Contains(GameModeParameter.Defaults, map => map.GetObjectName() == "DlcRounds");
        }
    }
}
