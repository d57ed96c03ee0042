/*
 * New Game moves the main menu's inner state from GUIMainMenuState to GUIProfileManagementState
 * and hides the window.
 */
using System;
using Xunit;

namespace LORVOLIA.Tests.Game.Gui
{
    public class MainMenuTests : IDisposable
    {
        public void Dispose()
        {
            GuiWorld.Stop();
        }

        [Fact]
        public void NewGameAndLoadGameLeadToTheirStates()
        {
            GuiWorld.Start();
            GUIMainMenu window = GuiWorld.MainMenuWindow();
            GameMainMenuState menu = GuiWorld.MainMenu();
            Assert.IsType<GUIMainMenuState>(GuiWorld.SubState(menu));
            Assert.True(window.gameObject.activeSelf);

            GuiWorld.Click(window.NewGameButton);
            Assert.IsType<GUIProfileManagementState>(GuiWorld.SubState(menu));
            Assert.False(window.gameObject.activeSelf);

            // A fresh world is started because the first click left the menu on another page; Load
            // Game is then clicked from the main page.
            GuiWorld.Start();
            window = GuiWorld.MainMenuWindow();
            menu = GuiWorld.MainMenu();
            GuiWorld.Click(window.LoadGameButton);
            Assert.IsType<GUILoadProfileState>(GuiWorld.SubState(menu));
        }
    }
}
