/*
 * Shows the campaigns of the manufacturer chosen on an earlier screen as a grid, with the hovered
 * campaign filling the info panel and background. Setup keeps only the campaign data maps whose
 * manufacturer ID matches the cached manufacturer's template ID, and restores focus to the
 * campaign picked last time. Selecting a campaign records it in cachedDetails and asks to leave
 * with "next", so the following screen can read it from there.
 */
using System.Collections;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using System.Collections.Generic;
 
public class GUICareerCampaignState : GUIGridState
{
    private ShipManufacturer_DataMap manu;
    private List<Campaign_DataMap> campaigns;
 
    public GUICareerCampaignState()
        : base("GUICareerCampaignState")
    { }
 
    public override string BreadCrumbLV
    { get { return "LV_CAMPAIGN"; } }
 
    protected override void Setup(Hashtable Details)
    {
        // Expects an earlier screen to have stored a manufacturer under "Manufacturer"; the filter
        // below dereferences it.
        manu = cachedDetails["Manufacturer"] as ShipManufacturer_DataMap;

        campaigns = DataMapping.Instance.GetAllDataMapsForType<Campaign_DataMap>().Where(x => x.GetManufacturerID() == manu.GetTemplateID()).ToList();
        int index = 0;
        if (cachedDetails != null && cachedDetails["Campaign"] != null)
        {
            // For example, a saved campaign that no longer belongs to this manufacturer gives -1
            // here, and the grid falls back to the first cell.
            index = campaigns.IndexOf(cachedDetails["Campaign"] as Campaign_DataMap); // index will be -1 if not found for some reason
            if (index < 0)
                index = 0;
        }

        this.BuildGrid<Campaign_DataMap>(1002000, 1000000, campaigns, index);

        // Hide the running man, we don't need him here
        if (GridGUI != null)
            GridGUI.CustomButton.gameObject.SetActiveRecursively(false);
    }
 
    protected override void OnItemHover(object item)
    {
        if (GridGUI == null)
            return;

        Campaign_DataMap campaign = item as Campaign_DataMap;
        if (campaign != null)
        {
            GridGUI.StandardInfo.SetData(campaign.GetLV(), campaign.GetLV_Description());
            GridGUI.SetBackgroundToId(campaign.GetGuiBGImageID());
        }
        else
        {
            // Placeholder text for a cell whose item is not a campaign.
            GridGUI.StandardInfo.SetData("Holy Crap!", "Whatever is in that cell is no campaign!");
        }
    }
 
    protected override void OnItemSelected(object item)
    {
       //Should Set Up and populate for manufacturer ship selection screen
        Campaign_DataMap campaign = item as Campaign_DataMap;
        if (campaign != null)
        {
            cachedDetails["Campaign"] = campaign;
            RequestLeave("next", cachedDetails);
        }
    }
 
    protected override int GetItemImage(object item)
    {
        Campaign_DataMap campaign = item as Campaign_DataMap;
        if (campaign != null)
        {
            return campaign.GetGuiImageID();
        }
        else
        {
            // Items that are not campaigns get -1 as their image ID.
            return -1;
        }
    }
}
