using UnityEngine;

/// <summary>
/// The network-synchronised clock. Without a running network session every peer is its own
/// time source, so it reads the game clock.
/// </summary>
public static class UnityNetworkTimer
{
    public static double time
    {
        get { return Time.time; }
    }

    public static double MyTime
    {
        get { return Time.time; }
    }
}
