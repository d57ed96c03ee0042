/*
 * Shows one save profile summary read from a Hashtable: name, creation and last save dates, medal
 * counts and an optional achievements text. Each label first gets a fallback (localised empty-slot
 * text, a zero date or 0) and is overwritten when the table holds a usable value. The window is
 * then shown.
 */
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.Lang;


public class GUIInfoBoxSaveSlot : AbstractGUIWindow
{
    public UILabel SaveNameLabel;
    public UILabel DateCreatedLabel;
    public UILabel LastSavedLabel;
	public UILabel achievementsLabel;
    public UILabel bronzeLabel;
    public UILabel silverLabel;
    public UILabel goldLabel;
    
    private Hashtable profileData;

    /// <summary>
    /// achievementsLabel is not required here, since SetData writes it only when it is assigned.
    /// </summary>
    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();
        initialised = true;
        initialised &= SaveNameLabel != null;
        initialised &= DateCreatedLabel != null;
        initialised &= LastSavedLabel != null;
        initialised &= bronzeLabel != null;
        initialised &= silverLabel != null;
        initialised &= goldLabel != null;
    }
	
	protected override void DisConnectEventHandlers()
	{
	}
	
	protected override void ConnectEventHandlers()
	{
		DisConnectEventHandlers();
	}    

    public void SetData(Hashtable profilePeekData)
    {
        profileData = profilePeekData;

        SaveNameLabel.text = Lv.Get("LV_SAVESLOT_EMPTY").Format;
        // A missing key reads as null from the Hashtable and keeps the fallback, but a non-string
        // value makes the cast throw. The same holds for both dates.
        if (string.IsNullOrEmpty((string) profileData["profileName"]) == false)
        {
            SaveNameLabel.text = (string) profileData["profileName"];
        }

        string blankDate = "00/00/0000 - 00:00:00";
        DateCreatedLabel.text = blankDate;
        LastSavedLabel.text = blankDate;
        if (string.IsNullOrEmpty((string) profileData["created"]) == false)
        {
            DateCreatedLabel.text = (string) profileData["created"];
        }
        if (string.IsNullOrEmpty((string) profileData["lastSave"]) == false)
        {
            LastSavedLabel.text = (string) profileData["lastSave"];
        }

        bronzeLabel.text = "0";
        silverLabel.text = "0";
        goldLabel.text = "0";
        
        // Medals must be a Dictionary<string, int>. Any other value or a missing key leaves all
        // three counts at 0, while a dictionary lacking bronze, silver or gold throws
        // KeyNotFoundException.
        Dictionary<string, int> medals = profileData["medals"] as Dictionary<string, int>;
        if (medals != null)
        {
            bronzeLabel.text = medals["bronze"].ToString();
            silverLabel.text = medals["silver"].ToString();
            goldLabel.text = medals["gold"].ToString();
        }

        if (achievementsLabel != null && profileData.ContainsKey("achievements"))
        {
            achievementsLabel.text = profileData["achievements"].ToString();
        }

        SetWindowVisible(true);
    }
}
