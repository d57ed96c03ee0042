/*
 * Grid-based GUI state registered under the name "GUIProfileAchievementstate", adding nothing
 * else.
 */
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIAchievementState : GUIGridState
{
    public GUIAchievementState() : base("GUIProfileAchievementstate")
    {
    }
}
