using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface;

/// <summary>
/// Contains all the GUI data for an item in a list.
/// The anatomy of a list item:
/// # Icon
/// # Item name
/// # Item state
/// 
/// The main part of the item, the Item State. 
/// Most lists have a state which is shown to the player:
/// Vehicle List: Active / Back / Buyable <CASH> / Unlockable <LEVEL>
/// Colour List: Active / Buyable <CASH> / Unlockable <LEVEL>
/// Perk List: Active / Buyable <CASH> / Activate
/// </summary>
public class GUISelectionListItem : MonoBehaviour
{
	/// <summary>
	/// One entry in a selection list. Init must succeed before UpdateData does anything.
	/// </summary>
	public UISlicedSprite colorpreview;
	public GameObject image;
	public UISlicedSprite selectionBG;
	public UISlicedSprite stateBG;
	public UISprite CreditsIcon;

	public Texture2D defaultImage;

	/// <summary>
	/// The colour the action text should be tinted with to contrast
	/// against the green of the overall background.
	/// </summary>
	public Color actionTextColor = Color.black;

	private bool initialized = false;
	private Color originalStateColor;
	private GUIItemSelectionList.ListData itemData;
	private UIButton slotButton;
	private UILabel slotName = null;
	private UILabel slotState = null;

	public GUIItemSelectionList.ListData ItemData
	{
		get { return itemData; }
	}

	public UIButton SlotButton
	{
		get { return slotButton; }
	}

	public UILabel SlotName
	{
		get { return slotName; }
	}

	public UILabel SlotState
	{
		get { return slotState; }
	}

	public void Init()
	{
		slotButton = gameObject.GetComponent<UIButton>();
		UILabel[] children = gameObject.GetComponentsInChildren<UILabel>();
		if (children != null)
		{
			foreach (UILabel child in children)
			{
				// Labels are matched by name: a child whose name contains "_name" becomes the
				// title, and one containing "_state" becomes the state text. A later match
				// overwrites an earlier one.
				if (child.name.ToLower().Contains("_name"))
					slotName = child;
				else if (child.name.ToLower().Contains("_state"))
					slotState = child;
			}
		}

		UISprite[] children2 = gameObject.GetComponentsInChildren<UISprite>();
		// The credits icon is found by its name containing "credit_icon". If no such sprite
		// exists, the serialized CreditsIcon is kept.
		if (children != null)
		{
			foreach (UISprite child in children2)
			{
				if (child.name.ToLower().Contains("credit_icon"))
					CreditsIcon = child;
			}
		}

		// Any missing required part leaves the slot uninitialised, which makes UpdateData a no-op.
		initialized = true;
		if (slotButton == null) initialized = false;
		if (image == null) initialized = false;
		if (slotName == null) initialized = false;
		if (slotState == null) initialized = false;
		if (!initialized)
		{
			DebugLog.Warn("Could not initialize slot.");
			return;
		}

		// Saved so the state text can go back to its normal colour after showing the action text.
		originalStateColor = slotState.color;
	}

	public void UpdateData(GUIItemSelectionList.ListData data, bool currentSelection)
	{
		if (!initialized) return;
		itemData = data;
		
		slotButton.gameObject.SetActiveRecursively(true);
		if (data.asset != null)
			slotName.text = Lv.Get(data.asset.GetLV(), null).Format;

		SetVisual(data);

		// Action text is shown only for the current selection, over its background and in the
		// contrast colour. Otherwise the plain state text is shown.
		if (currentSelection && !string.IsNullOrEmpty(data.actionText))
		{
			slotState.text = data.actionText;
			stateBG.gameObject.SetActiveRecursively(true);
			slotState.color = actionTextColor;
		}
		else
		{
			slotState.text = data.stateText;
			stateBG.gameObject.SetActiveRecursively(false);
			slotState.color = originalStateColor;
		}

		// Turn the currency thingie on or off
		CreditsIcon.gameObject.SetActiveRecursively(data.showCredits);

		// Select the correct one
		if(data.showCredits == true)
		{
			// States not listed here keep whatever sprite name was set last.
			switch(data.state)
			{
				case GUIItemSelectionList.ItemState.BUYABLE_CREDITS:
				{
					CreditsIcon.spriteName = "gui_icon_credits";
					break;
				}
				case GUIItemSelectionList.ItemState.BUYABLE_PREMIUM:
				{
					CreditsIcon.spriteName = "gui_icon_qoins";
					break;
				}
				case GUIItemSelectionList.ItemState.RESEARCHABLE:
				{
					CreditsIcon.spriteName = "gui_icon_research";
					break;
				}
			}
		}
	}

	public void Disable()
	{
		if (itemData != null)
			itemData = null;
		slotButton.gameObject.SetActiveRecursively(false);
	}

	private void SetVisual(GUIItemSelectionList.ListData data)
	{
		//If a colour preview exists, use it to show the colour
		if (colorpreview != null)
		{
			image.active = false;
			colorpreview.gameObject.active = true;
			colorpreview.color = data.color;
		}
		//If a texture and texture wrapped object exist, use them
		else if (image.renderer != null)
		{
			image.active = true;
			if (colorpreview != null)
			{
				colorpreview.gameObject.active = false;
			}
			if (data.image != null)
			{
				image.renderer.material.mainTexture = data.image;
			}
			else
			{
				image.renderer.material.mainTexture = defaultImage;
			}
		}
		else
		{
			DebugLog.Warn("Attempting to display some GUIListItem data but there are no objects to use in displaying!");
			return;
		}
	}
}
