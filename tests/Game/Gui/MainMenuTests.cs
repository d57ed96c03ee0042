using System;
using UnityEngine.Hosting;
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

            GuiWorld.Start();
            window = GuiWorld.MainMenuWindow();
            menu = GuiWorld.MainMenu();
            GuiWorld.Click(window.LoadGameButton);
            Assert.IsType<GUILoadProfileState>(GuiWorld.SubState(menu));
        }

        [Fact]
        public void OptionsButtonOpensTheOptionsPopup()
        {
            GuiWorld.Start();
            GUIMainMenu window = GuiWorld.MainMenuWindow();
            GUIOptionsMain options = GuiWorld.Window<GUIOptionsMain>(150008, "OptionsMain");
            options.BackButton = GuiWorld.Child<UIButton>(options, "Back");
            options.GraphicsButton = GuiWorld.Child<UIButton>(options, "Graphics");
            options.AudioButton = GuiWorld.Child<UIButton>(options, "Audio");
            options.KeyboardButton = GuiWorld.Child<UIButton>(options, "Keyboard");
            options.ControllerButton = GuiWorld.Child<UIButton>(options, "Controller");
            GameMainMenuState menu = GuiWorld.MainMenu();
            // What the menu does once its scene is loaded: hand the option pages to the popup.
            menu.React(new System.Collections.Hashtable());
            Assert.False(options.gameObject.activeSelf);

            GuiWorld.Click(window.OptionsButton);
            Engine.Frame();
            Assert.True(options.gameObject.activeSelf);

            GuiWorld.Click(options.BackButton);
            Assert.False(options.gameObject.activeSelf);
        }
    }
}
