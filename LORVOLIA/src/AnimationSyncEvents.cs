/// <summary>
/// Two signals, START and STOP, for synchronising an animation.
/// </summary>
public enum AnimationSyncEvents
{
    START,
    STOP
}
