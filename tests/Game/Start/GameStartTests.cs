using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Start
{
    public class GameStartTests
    {
        [Fact]
        public void GameEntersTheMainMenuAndAsksTheLevelLoaderForTheMenuScene()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();

            Assert.IsType<GameMainMenuState>(game.GameFSM.CurrentState);
            Assert.Equal("GUI_Main_Menu_Stage", game.Levelloader.SceneLoading);
        }
    }
}
