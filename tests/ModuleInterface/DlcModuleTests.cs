/*
 * Checks the build output in the repository's out folder: the DLC module's assembly is deployed,
 * and each folder the module names exists inside its module folder. The module adds no game modes
 * and no achievement observers.
 */
using System.IO;
using System.Runtime.CompilerServices;
using QRCModuleInterface;
using Xunit;

namespace LORVOLIA.Tests.ModuleInterface
{
    public class DlcModuleTests
    {
        [Fact]
        public void TheBuildDeploysTheDlcModuleWithTheFoldersItNames()
        {
            // Where ModuleManager looks: <data folder>/Modules/<module>/, the folders resolved inside it.
            string moduleDir = Path.Combine(RepoRoot(), "out", "Data", "Modules", "DLC0EA");
            IModule module = new DLC_0_EA.Module();

            Assert.True(File.Exists(Path.Combine(moduleDir, "DLC0EA.dll")));
            foreach (string folder in new[] { module.AdditionalDatamapFolder, module.AdditionalAssetBundleFolder, module.AdditionalSceneFolder, module.AdditionalLangFilesFolder })
                Assert.True(Directory.Exists(Path.Combine(moduleDir, folder)), folder);
            Assert.Null(module.AdditionalGameModes);
            Assert.Null(module.AchievementObservers);
        }

        /// <summary>
        /// The compiler fills thisFile with this source file's path, and two levels up from
        /// tests/ModuleInterface is the repository root.
        /// </summary>
        private static string RepoRoot([CallerFilePath] string thisFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
        }
    }
}
