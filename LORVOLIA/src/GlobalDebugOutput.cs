/// <summary>
/// Usage:
///  On an object in the Scene View set the check mark on any of the given fields 
///   to enable them.
///  To access these fields:
///    GlobalDebugOutput.RacerNetworking (for quick feature testing)
///  
///  To add more:
///    + add a public bool to this class
///    + add a public static property to this class
/// </summary>

using UnityEngine;

/// <summary>
/// Scene-placed switches for debug logging. Each static property returns false when no instance
/// exists, so callers need no null check. Match logic output defaults to on.
/// </summary>
public class GlobalDebugOutput : MonoBehaviour
{
    public static GlobalDebugOutput Instance = null;
    public bool racerNetworking;
    public bool matchNetworking;
    public bool triggerPads;
    public bool matchLogic = true;

    // Returns true if the global debug output is enabled and racer networking is enabled
    public static bool RacerNetworking
    {
        get { return (Instance != null && Instance.racerNetworking); }
    }

    public static bool MatchNetworking
    {
        get { return (Instance != null && Instance.matchNetworking); }
    }

    public static bool TriggerPads
    {
        get { return (Instance != null && Instance.triggerPads); }
    }

    public static bool MatchLogic
    {
        get { return (Instance != null && Instance.matchLogic); }
    }

    // Unity defined methods
    void Awake()
    {
        // A second instance removes only this component, not its GameObject. The first instance
        // stays the one read by the properties.
        if (Instance != null)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }
}
