/*
 * Shows hits and targets left for a HitTheTarget match and plays a sound when the hit count rises.
 * Start finds the three child objects by name, OnActivation caches the match, and each OnUpdate
 * compares the hit count with the last one seen.
 */
using UnityEngine;

public class HttGuiController : AbstractRacerGuiController
{
    public GameObject targetsHit;
    public GameObject targetsLeft;
    public GameObject audioTargetHit;

    private HitTheTarget myMatch;
    private int oldHits;

    protected override void OnActivation()
    {
        myMatch = Match as HitTheTarget;
        // The large start value keeps the first update from triggering the sound, even if hits
        // already exist.
        oldHits = 999999;
    }

    protected override void OnDeactivation()
    {
        myMatch = null;
    }

    protected override void OnUpdate()
    {
        if (myMatch != null)
        {
            int hits = myMatch.TargetsHit;
            if (hits > oldHits)
            {
                // we got a new one, trigger the audio
                SendObjectMessage(audioTargetHit, "Trigger");
            }
            oldHits = hits;
            SetText(targetsHit, hits.ToString());
            // Left is spawned minus hit; for example, 10 and 4 shows 6.
            SetText(targetsLeft, (myMatch.TargetsOnTrack - myMatch.TargetsHit).ToString());
        }
    }

    private void Start()
    {
        targetsHit = FindChildRecursively("VAR_Hit_The_Target_Hits");
        targetsLeft = FindChildRecursively("VAR_Hit_The_Target_Left");
        audioTargetHit = FindChildRecursively("TargetAudio");
    }

}
