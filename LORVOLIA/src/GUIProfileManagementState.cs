    /*
     * Shows every profile slot, free or used, so the player can pick one for a new game. Picking a
     * free slot requests the newProfile transition right away, passing the slot index. Picking a
     * used slot raises an overwrite confirmation and listens for the next popup to close. A yes
     * answer requests the same transition with the stored index. A no answer resets the grid cells
     * and moves the hover back to that slot.
     */
    using System;
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIProfileManagementState : GUIGridState {

	readonly int GUI_IMAGE_USED_SLOT = 232001;
	readonly int GUI_IMAGE_FREE_SLOT = 232000;

	int lastSelectedSlot;
	List<Hashtable> profileInfos = new List<Hashtable>();

	public GUIProfileManagementState() : base("GUIProfileManagementState") { }

	protected override void Setup(Hashtable details) {
		if(GridGUI != null) {
			GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
		}

		profileInfos = new List<Hashtable>();
		Hashtable profileInfoData = new Hashtable();
		profileInfoData["profileDatas"] = profileInfos;
		EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(profileInfoData));
		// Nothing is filtered out here, so lastSelectedSlot indexes the full slot list, including
		// free slots.
		BuildGrid(1002009, 1000000, profileInfos, lastSelectedSlot);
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
			// IndexOf compares references, so it finds the slot only if the grid hands back the
			// same hashtable it was built from. Otherwise it returns -1.
			lastSelectedSlot = profileInfos.IndexOf(ht);
			// Go to new game state with profile index

			Hashtable data = new Hashtable();
			data["SelectedSlot"] = lastSelectedSlot;

			if (ht.ContainsKey("profileName")) {
				string profileName = (string)ht["profileName"];
				if (string.IsNullOrEmpty(profileName)) {
					RequestLeave("newProfile", data);
				} else {
					// Confirm
					data.Add("Title", "LV_CONFIRM_OVERWRITE_TITLE");
					data.Add("Message", "LV_CONFIRM_OVERWRITE_MESSAGE");
					data.Add("YesText", "LV_CONFIRM_OVERWRITE_YES");
					data.Add("ShowCancel", true);
					EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SHOW_CONFIRM_POPUP, new ActionEventArgs(data));
					// The listener is added only after the popup is requested, and
					// HandlePopupClosed removes it again, so it reacts to this one confirmation
					// only.
					EventSystem.Popups.SubscribeBroadcast(GUIPopupEventDispatcher.EventType.POPUP_CLOSED, HandlePopupClosed);
				}
			}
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

	void HandlePopupClosed(object sender, ActionEventArgs args) {
		// Unsubscribing first makes the listener fire once. A later, unrelated popup therefore
		// cannot start a new profile.
		EventSystem.Popups.UnsubscribeBroadcast(GUIPopupEventDispatcher.EventType.POPUP_CLOSED, HandlePopupClosed);
		Hashtable data = args.Data;

		if ((bool)args.Data["yes"]) {
			Hashtable dataToPass = new Hashtable();
			dataToPass["SelectedSlot"] = lastSelectedSlot;
			RequestLeave("newProfile", dataToPass);
		} else {
			// After a no, the selection is cleared and the hover goes back to the chosen slot. For
			// example, if slot 2 was chosen, slot 2 stays highlighted.
			CellManager.Instance.ResetCellStates();
			CellManager.Instance.SetHoverCell(lastSelectedSlot);
		}
	}
}
