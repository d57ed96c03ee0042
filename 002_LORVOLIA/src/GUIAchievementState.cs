using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using GameAssetsDataMapping;

/// <summary>
/// Grid state with no overrides of its own.
/// </summary>
public class GUIAchievementState : GUIGridState
{
    public GUIAchievementState() : base("GUIProfileAchievementstate")
    {
    }
}
