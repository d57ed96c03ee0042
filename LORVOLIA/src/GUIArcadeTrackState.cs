/*
 * Lets the player pick a track for a custom game mode: it shows the track list held in the cached
 * details as a grid, previews each hovered track's background, and on selection writes the chosen
 * track's template ID into the shared parameter dictionary before leaving.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using System.Collections.Generic;

public class GUIArcadeTrackState : GUIGridState
{
    public GUIArcadeTrackState()
        : base("GUIArcadeTrackState")
    { }

    public override string BreadCrumbLV
    { get { return "LV_CHALLENGE_CUSTOMISATION_TRACK"; } }

    /// <summary>
    /// Reads the track list from cachedDetails, not from the details argument, and the grid always
    /// opens focused on the first track.
    /// </summary>
    protected override void Setup(Hashtable details)
    {
        // Hide the 'Us' icon
        if (GridGUI != null)
            GridGUI.CustomButton.gameObject.SetActiveRecursively(false);

        // Build the grid as normal
        List<ITracks_DataMap> tracks = cachedDetails["Tracks"] as List<ITracks_DataMap>;

        this.BuildGrid<ITracks_DataMap>(1002006, 1000000, tracks, 0);
    }

    protected override void OnItemHover(object item)
    {
        ITracks_DataMap track = item as ITracks_DataMap;
        if (track == null)
            return;

        GridGUI.SetBackgroundToId(track.GetGuiBGImageID());
    }

    protected override void OnItemSelected(object item)
    {
        ITracks_DataMap track = item as ITracks_DataMap;
        if (track == null)
            return;
        
        // Update selected value of enum custom config
        Dictionary<string, object> parameters = cachedDetails["ParameterValues"] as Dictionary<string, object>;

        // Overwrites an existing TrackID entry or adds a new one, so picking again replaces the
        // earlier choice.
        if(parameters.ContainsKey("TrackID") == true)
        {
            parameters["TrackID"] = track.GetTemplateID();
        }
        else
        {
            parameters.Add("TrackID", track.GetTemplateID());
        }

        // Null next state to make it go back
        RequestLeave(null, cachedDetails);
    }


    /// <summary>
    /// Every item is taken to be a track here.
    /// </summary>
    protected override int GetItemImage(object item)
    {
        ITracks_DataMap track = item as ITracks_DataMap;
        return track.GetGuiImageID();
    }

}
