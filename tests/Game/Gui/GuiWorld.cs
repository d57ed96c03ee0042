using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;
using UnityEngine.Hosting;

namespace LORVOLIA.Tests.Game.Gui
{
    // What the start scene and the menu scene would hold for the GUI: the game started by its own
    // Start (client object, profiles, popup manager), windows found by their data map names.
    static class GuiWorld
    {
        public static void Start()
        {
            Stop();
            Engine.Reset();
            string root = Path.Combine(Path.GetTempPath(), "lv-gui-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Data"));
            Engine.SetPaths(Path.Combine(root, "Data"), Path.Combine(root, "User"));

            GameObject client = new GameObject("LorvoliaGame");
            client.AddComponent<QRLevelLoader>();
            client.AddComponent<GUIManager>();
            client.AddComponent<FeedbackSystem>();
            client.AddComponent<QRCustomInputs>();
            client.AddComponent<AssetManager>();
            new GameObject("Game").AddComponent<global::Game>();
            // Made before the game's own states, as the game makes it before the garage's grid arrives.
            menu = new GameMainMenuState();
            Engine.Frame();
        }

        static GameMainMenuState menu;

        static List<IDataMap> added = new List<IDataMap>();

        // A data map as the shipped data would hold it; taken out again by Stop, since the data
        // mapping outlives the engine's reset.
        public static void AddMap(IDataMap map)
        {
            DataMapping.Instance.AddAssetDataMapping(map);
            added.Add(map);
        }

        public static void Stop()
        {
            foreach (IDataMap map in added)
            {
                int id = map.GetTemplateID();
                DataMapping.Instance.GetDataMappings().Remove(id);
                foreach (List<int> ids in DataMapping.Instance.GetQuickLookupList().Values) ids.Remove(id);
            }
            added.Clear();
        }

        // A window object as the scene holds it, named as its GUI_Windows data map entry.
        public static T Window<T>(int id, string name) where T : AbstractGUIWindow
        {
            SortedList<string, BinaryDataMap.Value> values = new SortedList<string, BinaryDataMap.Value>();
            values["BundleName"] = new BinaryDataMap.Value("");
            values["ObjectName"] = new BinaryDataMap.Value(name);
            values["TemplateID"] = new BinaryDataMap.Value(id);
            AddMap(new GUI_Windows_DataMap(new BinaryDataMap(values)));
            return new GameObject(name).AddComponent<T>();
        }

        public static T Child<T>(Component parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go.AddComponent<T>();
        }

        public static void Click(Component widget)
        {
            UICamera.Notify(widget.gameObject, "OnClick", null);
        }

        public static GUIConfirmPopup ConfirmWindow()
        {
            GUIConfirmPopup popup = Window<GUIConfirmPopup>(GUIConfirmPopupState.ConfirmPopupWindowID, "ConfirmPopup");
            popup.TitleLabel = Child<UILabel>(popup, "Title");
            popup.MessageLabel = Child<UILabel>(popup, "Message");
            popup.YesLabel = Child<UILabel>(popup, "YesLabel");
            popup.YesButton = Child<UIButton>(popup, "Yes");
            popup.NoButton = Child<UIButton>(popup, "No");
            return popup;
        }

        public static GUIMainMenu MainMenuWindow()
        {
            GUIMainMenu menu = Window<GUIMainMenu>(150000, "MainMenu");
            menu.ContinueButton = Child<UIButton>(menu, "Continue");
            menu.NewGameButton = Child<UIButton>(menu, "NewGame");
            menu.LoadGameButton = Child<UIButton>(menu, "LoadGame");
            menu.OptionsButton = Child<UIButton>(menu, "Options");
            menu.ExitGameButton = Child<UIButton>(menu, "Exit");
            return menu;
        }

        // The game's main menu state in a machine of its own, entered without loading its scene.
        public static GameMainMenuState MainMenu()
        {
            GameMainMenuState state = menu;
            state.HookUpWindows();
            FiniteStateMachineSystem machine = new FiniteStateMachineSystem();
            machine.AddState(state);
            machine.IsActive = true;
            return state;
        }

        public static AbstractFiniteStateMachineState SubState(GameMainMenuState state)
        {
            FieldInfo field = typeof(GameMainMenuState).GetField("internalStateMachine", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((FiniteStateMachineSystem)field.GetValue(state)).CurrentState;
        }
    }
}
