/*
 * Base for menu states that show their choices in the shared cell grid. Activation wires the back
 * and custom buttons and calls the subclass's Setup, which builds cell data through a BuildGrid
 * overload and hands it to CellManager. Once CELLGUI_ON_CREATED arrives, PrepareGridDisplay shows
 * the focused item, re-enables back and subscribes to hover and action events, which reach the
 * OnItemHover and OnItemSelected overrides. Subclasses shape each cell through the GetItem* and
 * GetCellConfigDatamap hooks. Selections live in cachedDetails, which OnEnter keeps across entries
 * unless new non-empty details arrive.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Serialisation;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DataMapping;

public class GUIGridState : AbstractFiniteStateMachineState {
    private const int DEFAULT_CELL_CONFIG_ID = 1000100;
    /// <summary>
    /// Details passed along the state chain. Subclasses read and extend this table, and
    /// GetCachedDetails hands out a deep copy.
    /// </summary>
    protected Hashtable cachedDetails;

    public GUIGridState(string stateId) : base(stateId) {
    }
	
	public Hashtable GetCachedDetails()
	{
		// A deep clone, so reported or saved data does not change as this live table keeps being
		// edited.
		return Serialiser.DeepClone(cachedDetails);
	}
	
	public virtual GUICellMenu GridGUI { get; set; }

    protected void BuildGrid(int gridConfigId, int cellprefabId, Dictionary<string, KeyValuePair<string, string>> items, int focusedItem) {
        // Back stays disabled and the spinner shows until CELLGUI_ON_CREATED arrives and
        // PrepareGridDisplay runs.
        GridGUI.BackButton.isEnabled = false;
        GridGUI.GuiLoadingSpinner.SetActiveRecursively(true);


        IDictionary<int, CellData> cellData = new Dictionary<int, CellData>();
        CellConfig_DataMap cellConfigDm = DataMapping.Instance.GetAssetDataMappingForID(DEFAULT_CELL_CONFIG_ID) as CellConfig_DataMap;
        int j = 0;
        // j also advances for skipped empty keys, so each cell index stays equal to the item's
        // position in the dictionary's enumeration.
        foreach(string key in items.Keys) {
            if (key != string.Empty) {
                string text = Lv.Get(key).ToString();
                cellData.Add(j, new CellData(cellConfigDm, items[key], cellprefabId, text));
            }
            ++j;
        }

        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, PrepareGridDisplay);
        CellManager.Instance.InitGrid(cellData, focusedItem, gridConfigId);
    }

    protected void BuildGrid<T>(int gridConfigId, int cellprefabId, List<T> items, int focusedItem = 0) {
        GridGUI.BackButton.isEnabled = false;
        GridGUI.GuiLoadingSpinner.SetActiveRecursively(true);

        IDictionary<int, CellData> cellData = new Dictionary<int, CellData>();
        int j = 0;
        // Null items are skipped but still use up an index. For example, items [a, null, c]
        // produce cells 0 and 2 only, so focusedItem still refers to list positions.
        foreach (T item in items) {
            if (item != null) {
                AddItem(j, cellprefabId, item, ref cellData);
            }
            ++j;
        }

        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, PrepareGridDisplay);
        CellManager.Instance.InitGrid(cellData, focusedItem, gridConfigId);
    }

    protected void BuildGrid<T>(int gridConfigId, int cellprefabId, Dictionary<int, T> items, int focusedItem) {
        GridGUI.BackButton.isEnabled = false;
        GridGUI.GuiLoadingSpinner.SetActiveRecursively(true);
        IDictionary<int, CellData> cellData = new Dictionary<int, CellData>();
        // Keys are used directly as cell indices, so any gaps in the keys carry over to the grid.
        foreach(KeyValuePair<int, T> item in items) {
            AddItem(item.Key, cellprefabId, item.Value, ref cellData);
        }


        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, PrepareGridDisplay);
        CellManager.Instance.InitGrid(cellData, focusedItem, gridConfigId);
    }

    private void AddItem(int index, int cellPrefabId, object item, ref IDictionary<int, CellData> cellData) {
        CellConfig_DataMap cellConfigDm = GetCellConfigDatamap(item);

        int imageId = GetItemImage(item);
        string text = GetItemText(item);
        Color color = GetItemColor(item);
        bool disableClick = GetItemClickDisabled(item);

        // An image ID of 0 or more makes an image cell. Otherwise a colour whose red is not -1
        // makes a colour cell, and anything else makes a text cell. With the default hooks (image
        // -1, colour -1,-1,-1), every cell is a text cell with null text.
        if (imageId >= 0) {
            cellData.Add(index, new CellData(cellConfigDm, item, cellPrefabId, text, imageId, disableClick));
        } else if (color.r != -1) {
            cellData.Add(index, new CellData(cellConfigDm, item, cellPrefabId, color, disableClick));
        } else {
            cellData.Add(index, new CellData(cellConfigDm, item, cellPrefabId, text, disableClick));
        }
    }

    protected override void OnActivate() {
        if (GridGUI != null)
        {
            GridGUI.SetWindowVisible(true);
            GridGUI.ResetContentsView(false);
            UIEventListener.Get(GridGUI.BackButton.gameObject).onClick += OnBackClicked;
            UIEventListener.Get(GridGUI.CustomButton.gameObject).onClick += OnCustomClicked;
            Setup(cachedDetails);
        } else {
            DebugLog.Error("GridGUI is null. Did you forget to pass it to the state?");
        }
    }

    protected override void OnDeactivate() {
        // Stops any grid build still running and detaches every listener, so events after leaving
        // no longer reach this state.
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, PrepareGridDisplay);
        SetupCellEventListeners(false);

        CellManager.Instance.StopGridBuild();

        if (GridGUI != null) {
            UIEventListener.Get(GridGUI.BackButton.gameObject).onClick -= OnBackClicked;
            UIEventListener.Get(GridGUI.CustomButton.gameObject).onClick -= OnCustomClicked;
            GridGUI.bgObjCam.StopShooting(false);
        }
    }

    protected override void OnEnter(Hashtable details) {
        // Keeps the previous details when re-entered with null or an empty table, so earlier
        // selections survive. Any non-empty table replaces them entirely.
        if (cachedDetails == null || (details != null && details.Count > 0)) {
            cachedDetails = details;
        }
    }

    private void SetupCellEventListeners(bool state) {
        if (state) {
            EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ACTION, HandleCellAction);
            EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_HOVER_OVER, HandleCellHover);
        } else {
            EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ACTION, HandleCellAction);
            EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_HOVER_OVER, HandleCellHover);
        }
    }

    private void PrepareGridDisplay(object sender, ActionEventArgs args) {
        // Runs before hover events are subscribed, so the focused cell's info is shown as soon as
        // the grid exists.
        HandleCellMenuCreated(sender, args); // Set the initial hovered item info

        GridGUI.BackButton.isEnabled = true;
        GridGUI.GuiLoadingSpinner.SetActiveRecursively(false);
        GridGUI.PlaneCaster.gameObject.SetActiveRecursively(true);

        // Unsubscribing first prevents duplicate hover and action handlers when the grid is built
        // again.
        SetupCellEventListeners(false);
        SetupCellEventListeners(true);
    }

    protected virtual void HandleCellMenuCreated(object sender, ActionEventArgs args) {
        CellManager manager = sender as CellManager;
        // Hover info is set only when the manager has a hovered cell with event data; otherwise
        // only a warning is logged.
        if (manager != null && manager.HoverCell != null && manager.HoverCell.EventData != null) {
            object eventData = manager.HoverCell.EventData;
            OnItemHover(eventData);
        } else {
            Debug.LogWarning("Can't set startin hovered cell.");
        }
    }

    protected void HandleCellAction(object sender, ActionEventArgs args) {
        OnItemSelected(args.Data["EventData"]);
    }

    protected void HandleCellHover(object sender, ActionEventArgs args) {
        OnItemHover(args.Data["EventData"]);
    }

    protected virtual void OnBackClicked(GameObject go) {
        // Back stays disabled from BuildGrid until the grid is ready, so clicks in that window are
        // ignored. Disabling it here also blocks repeated leave requests.
        if (!GridGUI.BackButton.isEnabled) {
            return;
        }

        GridGUI.BackButton.isEnabled = false;
        // Leaves with a null transition reason, passing the current details.
        RequestLeave(null, cachedDetails);
    }

    protected virtual void OnCustomClicked(GameObject go) {
    }

    protected virtual void Setup(Hashtable details) {
    }

    protected virtual void OnItemHover(object item) {
    }

    protected virtual void OnItemSelected(object item) {
    }

    protected virtual string GetItemText(object item) {
        return null;
    }

    protected virtual int GetItemImage(object item) {
        return -1;
    }

    protected virtual Color GetItemColor(object item) {
        // A colour with red of -1 is the "no colour" value that AddItem checks for.
        return new Color(-1, -1, -1);
    }

    protected virtual bool GetItemClickDisabled(object item) {
        return false;
    }

    protected virtual CellConfig_DataMap GetCellConfigDatamap(object item) {
        return DataMapping.Instance.GetAssetDataMappingForID<CellConfig_DataMap>(DEFAULT_CELL_CONFIG_ID);
    }
}
