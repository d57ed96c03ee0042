/*
 * Displays a window onto a longer list of items through a fixed set of slot widgets found among
 * this object's children, and reports hover and click on those slots through events. Providers
 * fill the public items list. UpdateShownItems then clamps an offset into that list so that slot i
 * shows items[offset + i], redraws every slot and shows or hides the up and down arrows. The
 * arrows move the offset by one less than the slot count. Hovering a slot makes it the active
 * slot, which each slot is told when it redraws, and leaving the slot clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class GUIItemSelectionList : AbstractGUIWindow
{

    /// <summary>
    /// State values carried by each ListData; this class only stores them and passes them on to the
    /// slots.
    /// </summary>
    public enum ItemState
    {
        INSTALLED,
        OWNED,
        BUYABLE_CREDITS,
        BUYABLE_PREMIUM,
        CURRENT_RESEARCH,
        RESEARCHABLE,
        LOCKED
    }

    /// <summary>
    /// This is the list data that will be filled by the respective providers
    /// </summary>
    public List<ListData> items = new List<ListData>();

    /// <summary>
    /// This is the button that will move the indexOffset down
    /// </summary>
    public UIButton slotsDownBtn;

    /// <summary>
    /// This is the button that will move the indexOffset up
    /// </summary>
    public UIButton slotsUpBtn;


    /// <summary>
    /// The item currently selected
    /// </summary>
    public ListData ActiveItem { get { return shownItems[activeSlot].ItemData; } }
    
    /// <summary>
    /// The offset moving the shown items through the full list
    /// </summary>
    public int ItemIndexOffset { get { return indexOffset; } }

    /// <summary>
    /// The number of slots currently available
    /// </summary>
    public int SlotCount { get { return shownItems.Count; } }

    /// <summary>
    /// Slot widgets in the order GetComponentsInChildren returned them; a slot's position in this
    /// list is its slot index for item lookup, the active slot and event arguments.
    /// </summary>
    private List<GUISelectionListItem> shownItems = new List<GUISelectionListItem>();
    /// <summary>
    /// Index in items shown by slot 0; UpdateShownItems keeps it between 0 and items.Count minus
    /// the slot count.
    /// </summary>
    private int indexOffset = 0;

    /// <summary>
    /// Position in shownItems of the hovered slot, or -1 when no slot is hovered.
    /// </summary>
    private int activeSlot = -1;
    /// <summary>
    /// Step by which the arrow buttons move indexOffset; it is derived from the slot count in
    /// InitaliseGUIObjects.
    /// </summary>
    private int indexSampleRate = 1;

    /// <summary>
    /// Position of the last requested index within the clamped window, so that SetWindowVisible can
    /// ask for the same index again.
    /// </summary>
    private int highlightedSlot = 0;

    public delegate void ItemSlotDelegate(int slotIndex, GUISelectionListItem item);

    /// <summary>
    /// This event will be triggered whenever the user clicks on any list slot
    /// </summary>
    public event GUIItemSelectionList.ItemSlotDelegate SlotClicked;

    /// <summary>
    /// This event will be triggered whenever the selected item changes
    /// </summary>
    public event GUIItemSelectionList.ItemSlotDelegate SlotActiveChanged;

    /// <summary>
    /// Each handler is removed before it is added, so repeated connects leave one subscription per
    /// button instead of stacking duplicates.
    /// </summary>
    protected override void ConnectEventHandlers()
    {
        if (slotsDownBtn != null)
        {
            UIEventListener.Get(slotsDownBtn.gameObject).onClick -= HandleDownButtonClick;
            UIEventListener.Get(slotsDownBtn.gameObject).onClick += HandleDownButtonClick;
        }

        if (slotsUpBtn != null)
        {
            UIEventListener.Get(slotsUpBtn.gameObject).onClick -= HandleUpButtonClick;
            UIEventListener.Get(slotsUpBtn.gameObject).onClick += HandleUpButtonClick;
        }

        // Slot buttons get both hover and click handlers, and those handlers look for the
        // GUISelectionListItem on the button's own game object.
        foreach (GUISelectionListItem slot in shownItems)
        {
            if (slot.SlotButton != null)
            {
                UIEventListener.Get(slot.SlotButton.gameObject).onHover -= HandleSlotButtonHover;
                UIEventListener.Get(slot.SlotButton.gameObject).onClick -= HandleSlotButtonClick;

                UIEventListener.Get(slot.SlotButton.gameObject).onHover += HandleSlotButtonHover;
                UIEventListener.Get(slot.SlotButton.gameObject).onClick += HandleSlotButtonClick;
            }
        }
    }

    protected override void DisConnectEventHandlers()
    {
        if (slotsDownBtn != null)
        {
            UIEventListener.Get(slotsDownBtn.gameObject).onClick -= HandleDownButtonClick;
        }
        if (slotsUpBtn != null)
        {
            UIEventListener.Get(slotsUpBtn.gameObject).onClick -= HandleUpButtonClick;
        }

        foreach (GUISelectionListItem slot in shownItems)
        {
            // As on the connect path, slots without a button are skipped.
            if (slot.SlotButton != null)
            {
                UIEventListener.Get(slot.SlotButton.gameObject).onHover -= HandleSlotButtonHover;
                UIEventListener.Get(slot.SlotButton.gameObject).onClick -= HandleSlotButtonClick;
            }
        }
    }

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();

        // Clearing first stops a repeated initialise from listing the same slots twice.
        shownItems.Clear();
        shownItems.AddRange(gameObject.GetComponentsInChildren<GUISelectionListItem>());

        foreach (GUISelectionListItem slot in shownItems)
        {
            slot.Init();
        }

        // With 4 slots the step is 3, so a page move keeps the last visible item on screen as the
        // new first one; 1 slot gives a step of 1, and 0 slots give 0.
        indexSampleRate = shownItems.Count > 1 ? shownItems.Count - 1 : shownItems.Count;
    }

    /// <summary>
    /// Marks the window uninitialised when either arrow button is unassigned, which makes
    /// UpdateSlots return without drawing.
    /// </summary>
    protected override void calledInInitialise()
    {
        if ( slotsDownBtn == null | slotsUpBtn == null )
        {
            initialised = false;
        }

        if (!initialised)
            DebugLog.Warn("Unable to initialise the Item Select Menu!");
    }

    /// <summary>
    /// The fade arguments are ignored, so the window switches at once. The slots are rebuilt around
    /// indexOffset plus highlightedSlot, the index that was last requested.
    /// </summary>
    public override void SetWindowVisible(bool enable, bool fade, float fadeTime)
    {
        SetWindowVisible(enable);
        UpdateShownItems(indexOffset + highlightedSlot);
    }

    /// <summary>
    /// When a controller is in use and the arrow about to be hidden holds the selection, the
    /// selection moves to the neighbour named by that arrow's UIButtonKeys. Up shows only when
    /// indexOffset is above 0, and down shows only while items lie below the window.
    /// </summary>
    private void UpdateArrows()
    {
        if (indexOffset == 0)
        {
            if (UICamera.eventHandler.useController && UICamera.selectedObject == slotsUpBtn.gameObject)
            {
                UICamera.selectedObject = slotsUpBtn.GetComponent<UIButtonKeys>().selectOnDown.gameObject;
            }
        }
        else if (indexOffset == items.Count - shownItems.Count)
        {
            if (UICamera.eventHandler.useController && UICamera.selectedObject == slotsDownBtn.gameObject)
            {
                UICamera.selectedObject = slotsDownBtn.GetComponent<UIButtonKeys>().selectOnUp.gameObject;
            }
        }

        slotsUpBtn.gameObject.SetActiveRecursively(indexOffset > 0);
        slotsDownBtn.gameObject.SetActiveRecursively(indexOffset < items.Count - shownItems.Count);
    }

    private void UpdateSlots()
    {
        if (!initialised) { return; }

        foreach (GUISelectionListItem slot in shownItems)
        {
            UpdateSingleSlot(slot);
        }
    }

    /// <summary>
    /// Searches only the visible slots, so an item that is scrolled out of view returns null.
    /// </summary>
    public GameObject GetItemForID(int id)
    {
        for (int i = 0; i < shownItems.Count; i++)
        {
            if (shownItems[i].ItemData.asset != null && shownItems[i].ItemData.asset.GetTemplateID() == id)
                return shownItems[i].gameObject;
        }

        return null;
    }

    /// <summary>
    /// The slot position plus indexOffset gives the item index. For example, 3 items in 4 slots
    /// clamp the offset to 0, so slot 3 maps to index 3, which does not exist, and that slot is
    /// disabled.
    /// </summary>
    private void UpdateSingleSlot(GUISelectionListItem slot)
    {
        int myIndex = shownItems.IndexOf(slot);
        int itemIndex = indexOffset + myIndex;

        bool active = myIndex == activeSlot;

        if (items.Count > itemIndex)
        {
            slot.UpdateData(items[itemIndex], active);
        }
        else
        {
            slot.Disable();
        }
    }

    public int UpdateShownItems()
    {
        return UpdateShownItems(indexOffset);
    }

    /// <summary>
    /// The upper bound is applied first, so a list shorter than the slots ends at offset 0.
    /// Example: with 10 items and 4 slots, a request for 8 gives indexOffset 6 and highlightedSlot
    /// 2. The redraw happens only while the object is active, but the clamped offset is returned
    /// either way.
    /// </summary>
    public int UpdateShownItems(int offset)
    {
        indexOffset = offset; 
        if (indexOffset > (items.Count - shownItems.Count)) { indexOffset = items.Count - shownItems.Count; }
        if (indexOffset < 0) { indexOffset = 0; }

        highlightedSlot = Mathf.Clamp(offset - indexOffset, 0, shownItems.Count - 1);

        if (gameObject.active)
        {

            UpdateSlots();
            UpdateArrows();
        }

        return indexOffset;
    }

    /// <summary>
    /// Results that fall out of range are clamped by UpdateShownItems.
    /// </summary>
    private void HandleDownButtonClick(GameObject go)
    {
        UpdateShownItems(indexOffset + indexSampleRate);
    }

    private void HandleUpButtonClick(GameObject go)
    {
        UpdateShownItems(indexOffset - indexSampleRate);
    }

    /// <summary>
    /// If the hovered object has no GUISelectionListItem, entering the slot acts the same as
    /// leaving it.
    /// </summary>
    private void HandleSlotButtonHover(GameObject go, bool state)
    {
        GUISelectionListItem entry = go.GetComponent<GUISelectionListItem>();
        if (state)
            SetActiveSlot(entry);
        else
            SetActiveSlot(null);
    }


    /// <summary>
    /// The index passed is the slot position, not the index in items; add ItemIndexOffset to get
    /// that.
    /// </summary>
    private void HandleSlotButtonClick(GameObject go)
    {
        if (SlotClicked != null)
        {
            GUISelectionListItem entry = go.GetComponent<GUISelectionListItem>();
            SlotClicked(shownItems.IndexOf(entry), entry);
        }
    }

    /// <summary>
    /// The new index is stored before its slot redraws, so that slot renders as active; the old
    /// slot then redraws as inactive. When the list is cleared, SlotActiveChanged receives -1 and
    /// null.
    /// </summary>
    private void SetActiveSlot(GUISelectionListItem slot)
    {
        int oldSlot = activeSlot;

        if (slot != null)
        {
            activeSlot = shownItems.IndexOf(slot);
            UpdateSingleSlot(slot);
        }
        else
        {
            activeSlot = -1;
        }

        if (oldSlot > -1)
        {
            UpdateSingleSlot(shownItems[oldSlot]);
        }

        if (SlotActiveChanged != null)
            SlotActiveChanged(activeSlot, slot);
    }

    /// <summary>
    /// One entry of the full list, filled by a provider and handed to a slot for display.
    /// </summary>
    public class ListData
    {
        public IDataMap asset;
        public Color color;
        public Texture2D image;
        public ItemState state;
        public string actionText;
        public string stateText;
        public bool showCredits;

        public ListData()
        {

        }
        
        public void SetImage(Texture2D img)
        {
            image = img;
        }

        /// <summary>
        /// Destroys the held texture instead of only dropping the reference, so an image passed to
        /// SetImage belongs to this entry. Color, state and showCredits are kept.
        /// </summary>
        public void Reset()
        {
            asset = null;
            if (image != null)
            { MonoBehaviour.Destroy(image); }
            image = null;
            actionText = string.Empty;
            stateText = string.Empty;
        }
    }
}
