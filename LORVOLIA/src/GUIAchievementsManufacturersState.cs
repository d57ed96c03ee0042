/*
 * Window-loading GUI state registered as "GUIAchievementsManufacturersState"; both window
 * callbacks are empty, so it adds no behaviour of its own.
 */
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIAchievementsManufacturersState : AbstractWindowLoadingGUIState
{
    public GUIAchievementsManufacturersState() : base("GUIAchievementsManufacturersState")
    {
    }
    
    public override void WindowFound(int assetKey, AbstractGUIWindow window)
    {
    }
    
    public override void WindowLoaded(int assetKey, AbstractGUIWindow window)
    {
    }
}
