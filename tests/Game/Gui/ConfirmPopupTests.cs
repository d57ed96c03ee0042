/*
 * Runs once per answer: Exit opens the confirm popup with its No button shown, either answer
 * closes the popup, and only Yes sets the engine's QuitRequested.
 */
using System;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Gui
{
    public class ConfirmPopupTests : IDisposable
    {
        public void Dispose()
        {
            GuiWorld.Stop();
        }

        // Exit on the main menu asks through the confirm popup; the answer goes back to the menu.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ExitIsConfirmedOrCancelled(bool yes)
        {
            GuiWorld.Start();
            GUIMainMenu window = GuiWorld.MainMenuWindow();
            GUIConfirmPopup popup = GuiWorld.ConfirmWindow();
            GuiWorld.MainMenu();

            GuiWorld.Click(window.ExitGameButton);
            Engine.Frame();
            Assert.True(popup.gameObject.activeSelf);
            Assert.True(popup.NoButton.gameObject.activeSelf);

            GuiWorld.Click(yes ? popup.YesButton : popup.NoButton);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(yes, Engine.QuitRequested);
        }
    }
}
