/*
 * Builds the game in its menu scene for the garage tests. Enter clears the shared data and gets a
 * game from RacingWorld.NewGame. It writes the base rows merged with the test's own, patches the
 * racing ship's record, copies the core module and registers a cell prefab. While Game runs frames
 * towards GUI_Main_Menu_Stage, a LevelLoading hook builds that scene's objects through
 * BuildMenuStage, and its helpers record each window in Windows for Get. Fill gives empty public
 * fields child objects, and Hover and Pick drive the cell grid; GarageTest's Dispose calls
 * ForgetData after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.Tests.Game.Racing;

namespace LORVOLIA.Tests.Game.Garage
{
    // A garage test leaves neither its data records nor tracks in Track's tables to the next test.
    public abstract class GarageTest : IDisposable
    {
        /// <summary>
        /// Runs after every test of a derived class, so the next test's Enter starts without this
        /// test's mapping or track tables.
        /// </summary>
        public void Dispose()
        {
            GarageScene.ForgetData();
        }
    }

    // The garage as the program reaches it: data rows, the core module, the menu scene's objects (NGUI base,
    // cell manager, the windows by their GUI_Windows names), Game started, the menu scene loaded and a new
    // profile created, so that Game's state machine stands in GameGarageState with GUINavMenuState active.
    public static class GarageScene
    {
        /// <summary>
        /// Written into the racing ship's Manufacturer field by Enter.
        /// </summary>
        public const int Maker = 5000;
        /// <summary>
        /// Each table name maps to rows written as "Key=Value" pairs joined by "|". Every
        /// GridConfig row points at the CellConfig row 1000100 through BaseConfigID, and the
        /// CellPrefab IDs 1000000 and 1000003 are the ones Enter maps to its cell object.
        /// </summary>
        public static readonly Dictionary<string, string[]> BaseRows = new Dictionary<string, string[]>
        {
            { "GUI_Windows", new[] {
                "TemplateID=150017|ObjectName=GUI_NavigationMenu", "TemplateID=150075|ObjectName=GUI_CellMenu",
                "TemplateID=150076|ObjectName=GUI_BreadCrumb", "TemplateID=150019|ObjectName=GUI_UnlockPopup",
                "TemplateID=150079|ObjectName=GUI_Statistics", "TemplateID=150081|ObjectName=GUI_Achievements",
                "TemplateID=150078|ObjectName=GUI_ArcadeModifierWindow", "TemplateID=150008|ObjectName=GUI_OptionsMain",
                "TemplateID=150009|ObjectName=GUI_OptionsSound", "TemplateID=150012|ObjectName=GUI_OptionsGraphics",
                "TemplateID=150013|ObjectName=GUI_OptionsKeyboard", "TemplateID=150014|ObjectName=GUI_OptionsController" } },
            { "CellConfig", new[] { "TemplateID=1000100|Color1=255,255,255,255|Color2=255,255,255,255|Color3=255,255,255,255|Color4=255,255,255,255" } },
            { "CellPrefab", new[] { "TemplateID=1000000|ObjectName=Cell", "TemplateID=1000003|ObjectName=ColourCell" } },
            { "GridConfig", Grids(1002000, 1002001, 1002002, 1002003, 1002006, 1002008, 1002020, 1002029) },
        };

        // Grid configs the garage screens ask for, each with sixteen cells in four columns.
        public static string[] Grids(params int[] ids)
        {
            // Each group of four cells shares the first coordinate i/4*12, and the second is
            // i%4*12, moved by 6 on odd groups. Cell 5 gives "[12,18]" and cell 0 gives "[0,0]";
            // the sixteen pairs are joined by ";".
            string cells = string.Join(";", Enumerable.Range(0, 16).Select(i => "[" + (i / 4 * 12) + "," + (i % 4 * 12 + i / 4 % 2 * 6) + "]"));
            // Each ID gives one row, so Grids(1002000, 1002001) returns two rows with the same
            // Positions.
            return ids.Select(id => "TemplateID=" + id + "|BaseConfigID=1000100|Positions=" + cells).ToArray();
        }

        /// <summary>
        /// The test's rows go after the base rows of a table both hold, and a table only the test
        /// names is added whole. Passing one CellPrefab row gives that table three rows. BaseRows
        /// itself stays unchanged, because the dictionary is copied and Concat builds a new array.
        /// </summary>
        public static Dictionary<string, string[]> Rows(Dictionary<string, string[]> rows)
        {
            var all = new Dictionary<string, string[]>(BaseRows);
            foreach (var r in rows)
                all[r.Key] = all.ContainsKey(r.Key) ? all[r.Key].Concat(r.Value).ToArray() : r.Value;
            return all;
        }

        /// <summary>
        /// The steps run in order: clear the data, set up the game and its rows, then start Game.
        /// Enter returns once 300 frames have passed or the menu stage has loaded, followed by 43
        /// more frames and the new profile. Reaching the frame limit without the stage loading
        /// raises no error.
        /// </summary>
        public static global::Game Enter(Dictionary<string, string[]> rows)
        {
            // The racer assets and records of one ship with its parts (RacingWorld), its maker the test's first one.
            ForgetData();
            global::Game game = RacingWorld.NewGame();
            GameTables.Write(Rows(rows));
            // Runs after the rows are written and before the ship lookup on the next line. The
            // directory is passed with a trailing "/".
            DataMapping.Instance.AppendFromDirectory(Path.Combine(Application.dataPath, "Datamaps") + "/");
            IDataMap ship = DataMapping.Instance.GetAssetDataMappingForID(RacingWorld.Ship);
            // Each pair sets the private field "m_" plus the key on the ship's record. If a field
            // is missing, GetField returns null and SetValue throws.
            foreach (var v in new Dictionary<string, int> { { "Manufacturer", Maker }, { "DefaultArmor", RacingWorld.ArmorId },
                { "DefaultBooster", RacingWorld.BoosterId }, { "DefaultCooler", RacingWorld.CoolerId }, { "DefaultEngine", RacingWorld.EngineId },
                { "DefaultShields", RacingWorld.ShieldId }, { "DefaultWeapon", RacingWorld.Gun }, { "GuiImageID", -1 } })
                typeof(Ships_DataMap).GetField("m_" + v.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ship, v.Value);
            // Every file of the built module under the repository's out/Data/Modules is copied
            // into the data path.
            CopyModule("QRCCoreMod");
            // CreateDirectory changes nothing when the folder exists, so the write below works
            // whether or not the copied module had a SceneBundles folder.
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Modules/QRCCoreMod/SceneBundles"));
            File.WriteAllText(Path.Combine(Application.dataPath, "Modules/QRCCoreMod/SceneBundles/GUI_Main_Menu_Stage.scenebundle"), "");

            // One object serves both CellPrefab IDs. It is filled like a scene object and kept
            // across scene loads.
            GameObject cell = new GameObject("Cell");
            Fill(cell.AddComponent<TextSpriteCellAccess>());
            cell.AddComponent<BoxCollider>();
            UnityEngine.Object.DontDestroyOnLoad(cell);
            AssetManager.Instance.IdToGameObject[1000000] = cell;
            AssetManager.Instance.IdToGameObject[1000003] = cell;
            // Covers the assets NewGame registered as well as the cell, so the level load does not
            // destroy them.
            foreach (UnityEngine.Object asset in AssetManager.Instance.IdToGameObject.Values)
                UnityEngine.Object.DontDestroyOnLoad(asset);

            // Acts only on the menu stage's name, so other levels loaded during Enter build
            // nothing.
            Action<string> build = name =>
            {
                if (name == "GUI_Main_Menu_Stage")
                    BuildMenuStage();
            };
            // Subscribed before Game is enabled, so the hook is in place when the first level load
            // starts. The finally block removes it, so later loads in the same run do not rebuild
            // the stage.
            Engine.LevelLoading += build;
            try
            {
                // What the start scene holds besides Game (StartScene).
                GameObject client = new GameObject("LorvoliaGame");
                client.AddComponent<QRLevelLoader>().preloadBundles = new string[0];
                client.AddComponent<GUIManager>();
                client.AddComponent<FeedbackSystem>();
                client.AddComponent<QRCustomInputs>();
                // The client components above are added before Game is enabled.
                game.enabled = true;
                // Stops early once the loaded level is the menu stage.
                for (int i = 0; i < 300 && Application.loadedLevelName != "GUI_Main_Menu_Stage"; i++)
                    Engine.Frame();
                Engine.Run(3);
                // The profile is created only after the menu stage has loaded and run three
                // frames.
                game.ProfileManager.CreateProfile("Player1");
                Settle();
                return game;
            }
            finally { Engine.LevelLoading -= build; }
        }

        // A program run has one data mapping and one set of tracks: none is left from an earlier test.
        public static void ForgetData()
        {
            // Clears the private static mInstance so the next use of DataMapping.Instance does not
            // find the earlier test's mapping.
            typeof(DataMapping).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Track.DataMaps.Clear(); Track.TrackNames.Clear(); Track.TrackObjectNames.Clear();
        }

        public static void Settle()
        {
            // Forty frames after each step, so the state machine and windows can react before a
            // test checks them.
            Engine.Run(40);
        }

        /// <summary>
        /// CallerFilePath gives the source path of the calling file, which is this file when
        /// CopyModule calls with the default. Three levels up from tests/Game/Garage is the
        /// repository root; a caller at another depth would get a different folder.
        /// </summary>
        public static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", ".."));
        }

        static void CopyModule(string module)
        {
            string from = Path.Combine(RepoRoot(), "out", "Data", "Modules", module);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to the module folder. File.Copy overwrites files
                // from an earlier test.
                string to = Path.Combine(Application.dataPath, "Modules", module, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
        }

        // What the menu scene holds: the NGUI base, the cell manager and the garage/options windows.
        static void BuildMenuStage()
        {
            // Drops the windows of an earlier stage build, so Get returns the objects of this one.
            Windows.Clear();
            NGUI_Base ngui = new GameObject("NGUI_Base").AddComponent<NGUI_Base>();
            Fill(ngui);
            // Fill has already created the CameraGUI object, so the camera goes onto it.
            ngui.CameraGUI.gameObject.AddComponent<Camera>();
            new GameObject("CellManager").AddComponent<CellManager>();

            Window<GUINavigationMenu>("GUI_NavigationMenu");
            Window<GUICellMenu>("GUI_CellMenu");
            BreadCrumb();
            Window<GUIUnlockPopup>("GUI_UnlockPopup");
            EntryWindow<GUI_Statistics>("GUI_Statistics");
            EntryWindow<GUI_Achievements>("GUI_Achievements");
            ModifierWindow();
            Window<GUIOptionsMain>("GUI_OptionsMain");
            Window<GUIOptionsGraphics>("GUI_OptionsGraphics");
            new GameObject("GameSettings").AddComponent<QRCGameSettings>();
            ControlsWindow<GUIOptionsKeyboard>("GUI_OptionsKeyboard");
            ControlsWindow<GUIOptionsController>("GUI_OptionsController");
        }

        // A key binding page: reset, back, scroll bar and an entry grid of three rows, each with its description
        // and a control group of a main and an alternative button showing the binding.
        static void ControlsWindow<T>(string name) where T : ControlsConfigWindow
        {
            GameObject go = new GameObject(name);
            // Built inactive, so Unity defers T's Awake and OnEnable until SetActive(true), when
            // all the children below exist.
            go.SetActive(false);
            T window = go.AddComponent<T>();
            Child(go, "Reset_Button").AddComponent<UIButton>();
            Child(go, "Back_Button").AddComponent<UIButton>();
            Child(go, "Scroll Bar").AddComponent<UIScrollBar>();
            GameObject grid = Child(go, "Entry_Grid");
            for (int i = 1; i <= 3; i++)
            {
                Child(grid, "LV_Control_Description_" + i).AddComponent<UILabel>();
                // Groups are named "1_Control_Group" to "3_Control_Group". A binding button is
                // then found as "Entry_Grid/1_Control_Group/Key_B_Btn", with its label under
                // "VAR_Key".
                GameObject group = Child(grid, i + "_Control_Group");
                foreach (string b in new[] { "Key_A_Btn", "Key_B_Btn" })
                {
                    GameObject button = Child(group, b);
                    button.AddComponent<UIButton>();
                    Child(button, "VAR_Key").AddComponent<UILabel>();
                }
            }
            go.SetActive(true);
            Windows[typeof(T)] = window;
        }

        // The arcade parameter window: its grid, start button, scroll bar and the three row templates under one parent.
        static void ModifierWindow()
        {
            GUI_ArcadeModifierWindow w = new GameObject("GUI_ArcadeModifierWindow").AddComponent<GUI_ArcadeModifierWindow>();
            Windows[typeof(GUI_ArcadeModifierWindow)] = w;
            GameObject templates = Child(w.gameObject, "Templates");
            // The three templates are set before Fill(w), and Fill skips fields that already hold
            // an object, so they are not replaced.
            w.TogglePrefab = Row<GUI_ArcadeModifierToggle>(templates, "Toggle");
            w.RangePrefab = Row<GUI_ArcadeModifierRange>(templates, "Range");
            w.ListPrefab = Row<GUI_ArcadeModifierList>(templates, "List");
            Fill(w);
            // Grid, StartButton and ScrollBar exist only after Fill, so these components are added
            // afterwards.
            w.Grid.gameObject.AddComponent<UIButtonKeysContainer>();
            w.StartButton.gameObject.AddComponent<UIButtonKeys6>();
            w.ScrollBar.gameObject.AddComponent<UIScrollBarKeys>();
        }

        // A list window whose entry template lies under a template parent of its own.
        static void EntryWindow<T>(string name) where T : AbstractGUIWindow
        {
            T w = new GameObject(name).AddComponent<T>();
            // EntryPrefab is read by name through reflection, so T must have a public field of
            // that name or GetField returns null and this line throws. Both window types get a
            // GUI_StatisticsEntry template.
            typeof(T).GetField("EntryPrefab").SetValue(w, Row<GUI_StatisticsEntry>(Child(w.gameObject, "Templates"), "Entry"));
            Fill(w);
            Windows[typeof(T)] = w;
        }

        static T Row<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = Child(parent, name);
            // The child is made inactive before the component is added and stays inactive
            // afterwards.
            go.SetActive(false);
            T row = go.AddComponent<T>();
            Fill(row);
            return row;
        }

        // The windows built for the menu scene, by type.
        public static readonly Dictionary<Type, Component> Windows = new Dictionary<Type, Component>();

        public static T Get<T>() where T : Component
        {
            // Throws KeyNotFoundException if no window of type T was built for the current stage.
            return (T)Windows[typeof(T)];
        }

        public static T Window<T>(string name) where T : Component
        {
            // The object is active, so T's Awake runs here, before Fill sets its fields.
            T window = new GameObject(name).AddComponent<T>();
            Fill(window);
            Windows[typeof(T)] = window;
            return window;
        }

        static void BreadCrumb()
        {
            GUIBreadCrumb crumb = new GameObject("GUI_BreadCrumb").AddComponent<GUIBreadCrumb>();
            Windows[typeof(GUIBreadCrumb)] = crumb;
            // Both arrays are set by hand to four entries, matching the four Crumb_ children made
            // below.
            crumb.Buttons = new UIButton[4];
            crumb.Labels = new UILabel[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject button = Child(crumb.gameObject, "Crumb_" + i);
                crumb.Buttons[i] = button.AddComponent<UIButton>();
                button.AddComponent<BoxCollider>();
                crumb.Labels[i] = Child(button, "Label").AddComponent<UILabel>();
                Child(button, "Btn_Background").AddComponent<UISprite>();
                // Each decoration is a sibling of the crumb buttons, directly under the crumb
                // object.
                Child(crumb.gameObject, "End_Deco_" + i);
            }
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        // Gives every unset public field of a scene type (a component or game object) an object of its own,
        // as the scene's editor links would; the game's own components are filled in turn.
        public static void Fill(Component c, int depth = 0)
        {
            // Only public instance fields are filled; private and static ones are left alone.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Unity's overloaded != treats a destroyed object as null, so such a field is
                // filled again. Fields declared on AbstractGUIWindow, and fields of UIButtonKeys6
                // types, are never filled.
                if (f.DeclaringType == typeof(AbstractGUIWindow) || f.GetValue(c) as UnityEngine.Object != null
                    || typeof(UIButtonKeys6).IsAssignableFrom(f.FieldType))
                    continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, Child(c.gameObject, f.Name));
                else if (f.FieldType == typeof(Transform))
                    f.SetValue(c, Child(c.gameObject, f.Name).transform);
                else if (f.FieldType.IsArray && typeof(Component).IsAssignableFrom(f.FieldType.GetElementType()) && f.GetValue(c) == null)
                {
                    // a list of widgets: six of them
                    Array parts = Array.CreateInstance(f.FieldType.GetElementType(), 6);
                    // A field named Buttons gets children Buttons0 to Buttons5. Each child is
                    // active, so each part's Awake runs when it is added, before its own fields
                    // are filled.
                    for (int i = 0; i < parts.Length; i++)
                    {
                        Component part = Child(c.gameObject, f.Name + i).AddComponent(f.FieldType.GetElementType());
                        // Parts are filled in turn only while depth is below 3. A top-level call
                        // at depth 0 therefore fills four levels of objects in all.
                        if (depth < 3 && part.GetType().Assembly == typeof(global::Game).Assembly)
                            Fill(part, depth + 1);
                        parts.SetValue(part, i);
                    }
                    f.SetValue(c, parts);
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    GameObject go = Child(c.gameObject, f.Name);
                    // Inactive until the end of this branch, so the part's Awake runs only after
                    // its fields and the extra components below are set.
                    go.SetActive(false);
                    Component part = go.AddComponent(f.FieldType);
                    f.SetValue(c, part);
                    // The camera, and for ObjectTextureLivestreamer the three further components,
                    // are added before the object is activated.
                    if (part is ObjectTextureLivestreamer || part is RacerTextureBaking)
                        go.AddComponent<Camera>();
                    if (part is ObjectTextureLivestreamer)
                    {
                        go.AddComponent<Crease>();
                        go.AddComponent<Tonemapping>();
                        go.AddComponent<ContrastEnhance>();
                    }
                    if (depth < 3 && f.FieldType.Assembly == typeof(global::Game).Assembly)
                        Fill(part, depth + 1);
                    go.SetActive(true);
                }
            }
        }

        // Moves the grid's hover to the cell holding the item, as the pointer or the pad would.
        public static void Hover(Func<object, bool> item)
        {
            // Cells without EventData are skipped, so the predicate never sees null. If no cell
            // matches, FindIndex gives -1 and that value goes to SetHoverCell as it is.
            CellManager.Instance.SetHoverCell(CellManager.Instance.CellList.FindIndex(c => c.EventData != null && item(c.EventData)));
            Settle();
        }

        // Picks the grid cell holding the item as a click would (CellManager's keyboard selection).
        public static void Pick(Func<object, bool> item)
        {
            List<CellInfo> cells = CellManager.Instance.CellList;
            int index = cells.FindIndex(c => c.EventData != null && item(c.EventData));
            if (index < 0)
                throw new InvalidOperationException("no cell holds the item; cells: " + string.Join(", ", cells.Select(c => "" + c.EventData)));
            CellManager.Instance.SelectCell(index);
            Settle();
        }
    }
}
