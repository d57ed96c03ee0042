using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Garage
{
    public class OptionsTests : GarageTest
    {
        static void Click(Component widget)
        {
            widget.gameObject.SendMessage("OnClick");
            Engine.Frame();
        }

        // A key pressed and let go while the page waits for it.
        static void Press(KeyCode key)
        {
            InputState.SetKey(key, true);
            Engine.Frame();
            InputState.SetKey(key, false);
            Engine.Frame();
        }

        [Fact]
        public void BindingsAndGraphicsChosenInTheGaragesOptionsAreAppliedAndSaved()
        {
            global::Game game = GarageScene.Enter(new Dictionary<string, string[]>());
            GarageScene.Get<GUINavigationMenu>().OptionsButton.SendMessage("OnClick");
            Engine.Frame();
            GUIOptionsMain options = GarageScene.Get<GUIOptionsMain>();
            Assert.True(options.gameObject.activeSelf);

            Click(options.KeyboardButton);
            GUIOptionsKeyboard keyboard = GarageScene.Get<GUIOptionsKeyboard>();
            Click(keyboard.transform.Find("Entry_Grid/1_Control_Group/Key_B_Btn"));
            Press(KeyCode.K);
            Click(keyboard.BackButton);
            QRButton first = game.CustomInput[QRCustomInputs.InputKeys.Accelerate];
            Assert.Equal(KeyCode.K, first.Alt);
            Assert.Equal("LV_Key_K", keyboard.transform.Find("Entry_Grid/1_Control_Group/Key_B_Btn/VAR_Key").GetComponent<UILabel>().text);

            Click(options.ControllerButton);
            GUIOptionsController pad = GarageScene.Get<GUIOptionsController>();
            Click(pad.transform.Find("Entry_Grid/1_Control_Group/Key_A_Btn"));
            Press(KeyCode.Joystick1Button3);
            Click(pad.BackButton);
            Assert.Equal(KeyCode.Joystick1Button3, first.CtrlKey);
            // The inputs read the new bindings: the pad button now drives control 0.
            InputState.SetKey(KeyCode.Joystick1Button3, true);
            Engine.Frame();
            Assert.Equal(1f, first.CurValue);
            InputState.SetKey(KeyCode.Joystick1Button3, false);

            // Graphics: the shadow cascades chosen on the page reach the quality settings.
            Click(options.GraphicsButton);
            UIOptionScroller cascades = GarageScene.Get<GUIOptionsGraphics>().ShadowCascadesScroller;
            for (int i = 0; i < 3 && cascades.SelectionLabel.text != "LV_TwoCascades"; i++)
                cascades.gameObject.SendMessage("OnKey", KeyCode.RightArrow);
            Assert.Equal(2, QualitySettings.shadowCascades);
            cascades.gameObject.SendMessage("OnKey", KeyCode.RightArrow);
            Assert.Equal("LV_FourCascades", cascades.SelectionLabel.text);
            Assert.Equal(4, QualitySettings.shadowCascades);

            // Saved in the player prefs: control 0 as main, alternative key and pad button.
            string saved = PlayerPrefs.GetString(LORVOLIA.GameIndependent.Client.Input.LORVOLIACustomInputs.NAME_PREFS_KEYCODES);
            Assert.StartsWith("0=" + (int)first.Main + "," + (int)KeyCode.K + "," + (int)KeyCode.Joystick1Button3 + ";", saved);
        }

        // Graphics settings saved in one run are loaded at the next start, with the main camera showing the whole picture.
        [Fact]
        public void SavedGraphicsLoadedAtTheNextStartLeaveTheMainCameraItsWholeViewport()
        {
            GarageScene.Enter(new Dictionary<string, string[]>());
            GameObject view = new GameObject("Main Camera");
            view.tag = "MainCamera";
            view.AddComponent<Camera>();
            SaveAndStartSettingsAgain();
            Assert.Equal(1f, view.GetComponent<Camera>().rect.width);
        }

        // The graphics settings saved, then made anew as the next start makes them.
        static void SaveAndStartSettingsAgain()
        {
            QRCGameSettings.Instance.SaveGFXSettings();
            Object.Destroy(QRCGameSettings.Instance.gameObject);
            Engine.Frame();
            new GameObject("GameSettings").AddComponent<QRCGameSettings>();
            Engine.Frame();
        }

        // A customised texture resolution and texture filtering saved in one run reach the engine at the next start.
        [Fact]
        public void SavedTextureResolutionAndFilteringReachTheEngineAtTheNextStart()
        {
            GarageScene.Enter(new Dictionary<string, string[]>());
            QRCGameSettings.Instance.IsCustomised = true;
            QRCGameSettings.Instance.TextureRes = QRCGameSettings.TextureResolution.LV_Medium;
            QRCGameSettings.Instance.Anisotropic = AnisotropicFiltering.ForceEnable;
            // The engine starts again with its own values.
            QualitySettings.masterTextureLimit = 0;
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
            SaveAndStartSettingsAgain();
            Assert.Equal(1, QualitySettings.masterTextureLimit);
            Assert.Equal(AnisotropicFiltering.ForceEnable, QualitySettings.anisotropicFiltering);
        }
    }
}
