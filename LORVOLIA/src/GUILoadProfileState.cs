/*
 * Shows a grid of saved profiles that the player can load. Setup asks the profile event system to
 * fill a list of profile hashtables, keeps only the entries that have a profile name, and builds
 * the grid with the last loaded slot as its starting slot. Hovering over a cell shows that cell's
 * data in the save-info panel. Selecting a cell stores its index and fires a LOAD event with that
 * hashtable. The back button disables itself on the first press, so a second click cannot ask to
 * leave twice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUILoadProfileState : GUIGridState {
    readonly int GUI_IMAGE_USED_SLOT = 232001;
    readonly int GUI_IMAGE_FREE_SLOT = 232000;

    int lastLoadedSlot;
    List<Hashtable> profileInfos = new List<Hashtable>();

    public GUILoadProfileState() : base("GUILoadProfileState") { }

    protected override void Setup(Hashtable details) {
        if (GridGUI != null) {
            GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
        }

        profileInfos = new List<Hashtable>();
        Hashtable profileInfoData = new Hashtable();
        // The list is stored in the hashtable by reference, so any entries that PROFILES_PEEK
        // handlers add to it end up in profileInfos.
        profileInfoData["profileDatas"] = profileInfos;
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(profileInfoData));
        // Free slots are dropped here. Because of this, the grid and lastLoadedSlot index only the
        // named profiles, not the full slot list.
        profileInfos = profileInfos.Where(t => !string.IsNullOrEmpty((string)t["profileName"])).ToList();
        BuildGrid(1002009, 1000000, profileInfos, lastLoadedSlot);
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        if (GridGUI != null && GridGUI.initialised) {
            GridGUI.SetWindowVisible(false);
        }
    }

    protected override void OnBackClicked(UnityEngine.GameObject go) {
        if (GridGUI.BackButton.isEnabled == false) {
            return;
        }

        GridGUI.BackButton.isEnabled = false;
        RequestLeave("back", cachedDetails);
    }

    protected override void OnItemHover(object item) {
        if (GridGUI != null && item is Hashtable) {
            Hashtable ht = (Hashtable)item;
            GridGUI.SaveGameInfo.SetData(ht);
        }
    }

    protected override void OnItemSelected(object item) {
        if (item is Hashtable) {
            Hashtable ht = (Hashtable)item;
            lastLoadedSlot = profileInfos.IndexOf(ht);
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.LOAD, new ActionEventArgs(ht));
        }
    }

    protected override int GetItemImage(object item) {
        if (item is Hashtable) {
            Hashtable ht = (Hashtable)item;
            if (!string.IsNullOrEmpty(ht["profileName"] as string)) {
                return GUI_IMAGE_USED_SLOT;
            }
        }

        return GUI_IMAGE_FREE_SLOT;
    }
}
