/*
 * Window-loading GUI state registered as "GUIAchievementsTrackState"; its window-found and
 * window-loaded callbacks are empty, so it adds no behaviour of its own.
 */
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIAchievementsTrackState : AbstractWindowLoadingGUIState
{
    public GUIAchievementsTrackState() : base("GUIAchievementsTrackState")
    {
    }
    
    public override void WindowFound(int assetKey, AbstractGUIWindow window)
    {
    }
    
    public override void WindowLoaded(int assetKey, AbstractGUIWindow window)
    {
    }
}
