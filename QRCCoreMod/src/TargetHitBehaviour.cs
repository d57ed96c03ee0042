/*
 * Links a racer to its match: Count raises the match-wide hit tally, and GetProcessedTime adds
 * miss penalties to the end time, for example 60 + (10 − 7) × 5 = 75.
 */
using UnityEngine;
using QRCModuleInterface;

public class TargetHitBehaviour : MonoBehaviour
{
    private HitTheTarget match;
    private RacerTimer timer;

    /// <summary>
    /// Must run before Count or GetProcessedTime, which use both fields.
    /// </summary>
    public void Init(RacerTimer timer, HitTheTarget match)
    {
        this.match = match;
        this.timer = timer;
    }

    public void Count()
    {
        match.TargetsHit++;
    }

    public float GetProcessedTime()
    {
        int missed = match.TargetsOnTrack - match.TargetsHit;

        return timer.EndTime + (missed * match.TargetMissPenalty);
    }
}
