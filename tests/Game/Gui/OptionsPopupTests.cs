/*
 * OpenOptions builds the main menu, the options window, an audio object with one child per volume
 * channel, and the game settings object. Each test then makes its own page window with every
 * widget field it uses, calls Show to enter the menu and open Options, changes one value and
 * presses Back. The test then checks the string written to PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Gui
{
    public class OptionsPopupTests : IDisposable
    {
        public void Dispose()
        {
            GuiWorld.Stop();
        }

        /// <summary>
        /// Set by OpenOptions and used by Show and the tests, so OpenOptions must run first.
        /// </summary>
        private GUIMainMenu menuWindow;
        private GUIOptionsMain options;

        // Main menu with its options popup, the audio mixer and the game settings object.
        private void OpenOptions()
        {
            GuiWorld.Start();
            GameObject audio = new GameObject("Audio");
            audio.AddComponent<Fabric.FabricManager>();
            // Each child is named "Audio" plus the channel; the saved volumes string holds entries
            // like "_Master|0.25".
            foreach (string channel in new[] { "_Master", "_Master_EffectsSlider", "_Master_EngineSlider", "_Master_TrackMusicSlider", "_Master_GarageMusicSlider", "_Master_UISlider" })
            {
                GuiWorld.Child<Fabric.Component>(audio.transform, "Audio" + channel);
            }
            new GameObject("GameSettings").AddComponent<QRCGameSettings>();

            menuWindow = GuiWorld.MainMenuWindow();
            options = GuiWorld.Window<GUIOptionsMain>(150008, "OptionsMain");
            options.BackButton = GuiWorld.Child<UIButton>(options, "Back");
            options.GraphicsButton = GuiWorld.Child<UIButton>(options, "Graphics");
            options.AudioButton = GuiWorld.Child<UIButton>(options, "Audio");
            options.KeyboardButton = GuiWorld.Child<UIButton>(options, "Keyboard");
            options.ControllerButton = GuiWorld.Child<UIButton>(options, "Controller");
        }

        /// <summary>
        /// The page windows are made before Show, so they already exist when MainMenu calls
        /// HookUpWindows.
        /// </summary>
        private void Show()
        {
            GameMainMenuState menu = GuiWorld.MainMenu();
            menu.React(new Hashtable());
            GuiWorld.Click(menuWindow.OptionsButton);
            Engine.Frame();
        }

        [Fact]
        public void SoundPageSavesTheVolumes()
        {
            OpenOptions();
            GUIOptionsSound sound = GuiWorld.Window<GUIOptionsSound>(150009, "OptionsSound");
            sound.BackButton = GuiWorld.Child<UIButton>(sound, "Back");
            sound.MasterSlider = GuiWorld.Child<UISlider>(sound, "Master");
            sound.EffectsSlider = GuiWorld.Child<UISlider>(sound, "Effects");
            sound.EngineSlider = GuiWorld.Child<UISlider>(sound, "Engine");
            sound.TrackMusicSlider = GuiWorld.Child<UISlider>(sound, "TrackMusic");
            sound.GarageMusicSlider = GuiWorld.Child<UISlider>(sound, "GarageMusic");
            sound.InterfaceSlider = GuiWorld.Child<UISlider>(sound, "Interface");
            Show();

            GuiWorld.Click(options.AudioButton);
            Assert.True(sound.gameObject.activeSelf);
            // The slider is set directly; Back on the sound page then saves 0.25 for the master
            // channel.
            sound.MasterSlider.sliderValue = 0.25f;
            GuiWorld.Click(sound.BackButton);

            Assert.True(options.gameObject.activeSelf);
            // Back returns to the options window and writes the volumes under
            // "AudioConfig_Volumes".
            Assert.Contains("_Master|0.25", PlayerPrefs.GetString("AudioConfig_Volumes"));
            GuiWorld.Click(options.BackButton);
            Assert.False(options.gameObject.activeSelf);
        }

        [Fact]
        public void GraphicsPageSavesTheChangedSetting()
        {
            OpenOptions();
            GUIOptionsGraphics graphics = GuiWorld.Window<GUIOptionsGraphics>(150012, "OptionsGraphics");
            graphics.BackButton = GuiWorld.Child<UIButton>(graphics, "Back");
            graphics.OverallQualityScroller = Scroller(graphics, "Quality");
            graphics.ResolutionScroller = Scroller(graphics, "Resolution");
            graphics.ShadowSettingScroller = Scroller(graphics, "Shadows");
            graphics.ShadowCascadesScroller = Scroller(graphics, "Cascades");
            graphics.UIAntiAliasingScroller = Scroller(graphics, "UIAA");
            graphics.AntiAliasingTypeScroller = Scroller(graphics, "AAType");
            graphics.VerticalSyncScroller = Scroller(graphics, "VSync");
            graphics.ShadowResolutionLabel = GuiWorld.Child<UILabel>(graphics, "ShadowRes");
            graphics.TextureResolutionLabel = GuiWorld.Child<UILabel>(graphics, "TextureRes");
            graphics.AnisotropicLabel = GuiWorld.Child<UILabel>(graphics, "Aniso");
            graphics.ShadowDistanceSlider = GuiWorld.Child<UISlider>(graphics, "ShadowDistance");
            graphics.AntiAliasingToggle = GuiWorld.Child<UICheckbox>(graphics, "AA");
            graphics.BloomToggle = GuiWorld.Child<UICheckbox>(graphics, "Bloom");
            graphics.FullscreenToggle = GuiWorld.Child<UICheckbox>(graphics, "Fullscreen");
            Show();

            GuiWorld.Click(options.GraphicsButton);
            Assert.True(graphics.gameObject.activeSelf);
            // The expected value is taken before the click, because the click flips the toggle and
            // the saved string must hold the flipped value.
            bool bloom = !graphics.BloomToggle.isChecked;
            GuiWorld.Click(graphics.BloomToggle);
            GuiWorld.Click(graphics.BackButton);

            Assert.True(options.gameObject.activeSelf);
            // Leaving the page with Back writes the settings under "GRAPHICS_CONFIG", with Bloom
            // as true or false.
            Assert.Contains("Bloom=" + bloom, PlayerPrefs.GetString("GRAPHICS_CONFIG"));
        }

        /// <summary>
        /// Each scroller needs a SelectionLabel child, since the graphics page shows the current
        /// choice there.
        /// </summary>
        private static UIOptionScroller Scroller(Component window, string name)
        {
            UIOptionScroller scroller = GuiWorld.Child<UIOptionScroller>(window, name);
            scroller.SelectionLabel = GuiWorld.Child<UILabel>(scroller, "Label");
            return scroller;
        }
    }
}
