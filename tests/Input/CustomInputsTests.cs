/*
 * Tests the abstract input base class through a small subclass that puts one stub button in slot
 * 1. The frame after the component is added is when buttons exist. saveConfig stores each button's
 * Save text, and a second instance restores it through Load. The stub counts LateUpdate calls so
 * the forwarding from the base class can be checked.
 */
using LORVOLIA.GameIndependent.Client.Input;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Input
{
    public class CustomInputsTests
    {
        // The smallest button: one key, saved as its number.
        class KeyButton : IButton
        {
            /// <summary>
            /// Save and Load round-trip this key, which is what the persistence test compares.
            /// </summary>
            public KeyCode Key;
            /// <summary>
            /// Counts calls so the test can prove exactly one LateUpdate per frame.
            /// </summary>
            public int LateUpdates;

            public KeyButton(KeyCode key) { Key = key; }

            public void Update() { }
            public void FixedUpdate() { }
            public void LateUpdate() { LateUpdates++; }
            public float Value { get { return 0f; } }
            public bool IsActive { get { return false; } }
            public bool IsDown { get { return false; } }
            public bool IsUp { get { return false; } }
            /// <summary>
            /// The text is parsed as an integer, so anything but a number throws.
            /// </summary>
            public void Load(string data) { Key = (KeyCode)int.Parse(data); }
            public string Save() { return ((int)Key).ToString(); }
            public void RestoreKeyboardDefault() { Key = KeyCode.A; }
            public void RestoreControllerDefault() { }
        }

        // LORVOLIACustomInputs is abstract; the game's subclass (QRCustomInputs) lives in LORVOLIA.
        class TestInputs : LORVOLIACustomInputs
        {
            public override void loadKeysForGameMode(int gameMode) { }
            /// <summary>
            /// Index 1 is the slot the tests read back through the indexer.
            /// </summary>
            protected override void setupButtons() { mButtons[1] = new KeyButton(KeyCode.A); }
        }

        [Fact]
        public void KeyBindingsAreSavedToAndLoadedFromPlayerPrefs()
        {
            // A fresh data directory means the second instance sees only what the first one saved.
            TestData.NewDataDir();
            TestInputs first = new GameObject("Inputs").AddComponent<TestInputs>();
            Engine.Frame();
            ((KeyButton)first[1]).Key = KeyCode.Space;
            first.saveConfig();

            // The second instance is never given Space; it can only get it from the saved config.
            TestInputs second = new GameObject("Inputs2").AddComponent<TestInputs>();
            Engine.Frame();

            Assert.Equal(KeyCode.Space, ((KeyButton)second[1]).Key);
        }

        [Fact]
        public void ButtonsGetTheirLateUpdate()
        {
            TestData.NewDataDir();
            TestInputs inputs = new GameObject("Inputs").AddComponent<TestInputs>();
            Engine.Frame();
            Engine.Frame();

            // Two frames giving 2 calls shows the button is set up before the first LateUpdate and
            // is called once per frame.
            Assert.Equal(2, ((KeyButton)inputs[1]).LateUpdates);
        }
    }
}
