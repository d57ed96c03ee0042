/*
 * Builds the cell menu window by hand, filling each field it uses, and hands it to the main menu
 * through GRIDGUI_HOOKED_UP, as the garage's navigation menu does. It then registers a one-cell
 * GridConfig and clicks New Game. Back stays disabled until the cell's prefab is delivered through
 * changeAsset, and clicking the cell then moves the main menu's inner machine to GUINewGameState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine.Hosting;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Gui
{
    public class CellGridTests : IDisposable
    {
        public void Dispose()
        {
            // Takes the GridConfig map added below out of DataMapping again, so it does not leak
            // into other tests.
            GuiWorld.Stop();
        }

        // New game -> slot grid; once the grid is ready, clicking a free slot's cell selects it and
        // the grid state moves on to the new profile page.
        [Fact]
        public void ClickOnAFreeSlotCellReachesTheGridState()
        {
            GuiWorld.Start();
            GUIMainMenu window = GuiWorld.MainMenuWindow();
            CellManager cells = new GameObject("CellManager").AddComponent<CellManager>();
            GUICellMenu grid = new GameObject("CellMenu").AddComponent<GUICellMenu>();
            grid.BackButton = GuiWorld.Child<UIButton>(grid, "Back");
            grid.CustomButton = GuiWorld.Child<UIButton>(grid, "Custom");
            grid.GuiLoadingSpinner = new GameObject("Spinner");
            grid.PlaneCaster = GuiWorld.Child<PlaneCaster>(grid, "Plane");
            GameObject backgroundCam = new GameObject("BackgroundCam");
            // The camera object is inactive while the livestreamer is added and given its
            // photoRoot, so by Unity's rules the component's Awake and OnEnable run only at
            // SetActive(true), with photoRoot already set.
            backgroundCam.SetActive(false);
            backgroundCam.AddComponent<Camera>();
            grid.bgObjCam = backgroundCam.AddComponent<ObjectTextureLivestreamer>();
            grid.bgObjCam.photoRoot = new GameObject("PhotoRoot").transform;
            backgroundCam.SetActive(true);
            GUIInfoBoxSaveSlot slotInfo = GuiWorld.Child<GUIInfoBoxSaveSlot>(grid, "SaveSlotInfo");
            slotInfo.SaveNameLabel = GuiWorld.Child<UILabel>(slotInfo, "Name");
            slotInfo.DateCreatedLabel = GuiWorld.Child<UILabel>(slotInfo, "Created");
            slotInfo.LastSavedLabel = GuiWorld.Child<UILabel>(slotInfo, "Saved");
            slotInfo.achievementsLabel = GuiWorld.Child<UILabel>(slotInfo, "Achievements");
            slotInfo.bronzeLabel = GuiWorld.Child<UILabel>(slotInfo, "Bronze");
            slotInfo.silverLabel = GuiWorld.Child<UILabel>(slotInfo, "Silver");
            slotInfo.goldLabel = GuiWorld.Child<UILabel>(slotInfo, "Gold");
            grid.SaveGameInfo = slotInfo;
            GameMainMenuState menu = GuiWorld.MainMenu();
            // The garage's navigation menu hands the grid window over when it finds it.
            Hashtable details = new Hashtable();
            details["GridGUI"] = grid;
            EventSystem.GUI.TriggerEvent(this, GUIEventDispatcher.EventType.GRIDGUI_HOOKED_UP, new ActionEventArgs(details));

            // The slot grid's layout: one cell.
            SortedList<string, BinaryDataMap.Value> layout = new SortedList<string, BinaryDataMap.Value>();
            layout["BaseConfigID"] = new BinaryDataMap.Value(1000100);
            layout["Description"] = new BinaryDataMap.Value("");
            // One position, "[0,0]", gives the grid a single cell, which is why CellList[0] is the
            // only cell used below.
            layout["Positions"] = new BinaryDataMap.Value(new string[] { "[0,0]" });
            layout["TemplateID"] = new BinaryDataMap.Value(1002009);
            GuiWorld.AddMap(new GridConfig_DataMap(new BinaryDataMap(layout)));

            GuiWorld.Click(window.NewGameButton);
            Assert.False(grid.BackButton.isEnabled);
            // While the cell has no asset, Back stays disabled; the frames let the grid build its
            // cell before the prefab arrives.
            for (int i = 0; i < 5; i++) Engine.Frame();

            // The asset manager delivers the cell prefab to the cell.
            GameObject prefab = new GameObject("CellPrefab");
            prefab.AddComponent<BoxCollider>();
            TextSpriteCellAccess access = prefab.AddComponent<TextSpriteCellAccess>();
            access.BaseSprite = GuiWorld.Child<UISprite>(access, "Base");
            access.HoverSprite = GuiWorld.Child<UISprite>(access, "Hover");
            access.SelectedSprite = GuiWorld.Child<UISprite>(access, "Selected");
            access.CellText = GuiWorld.Child<UILabel>(access, "Text");
            // Delivering the prefab is the step that enables Back, as the next assert checks.
            cells.CellList[0].changeAsset(1000000, prefab);
            Assert.True(grid.BackButton.isEnabled);

            GuiWorld.Click(access);
            // SubState reads the main menu's private internalStateMachine to see which page state
            // is current.
            Assert.IsType<GUINewGameState>(GuiWorld.SubState(menu));
        }
    }
}
