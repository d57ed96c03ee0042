/*
 * Forwards every trigger contact on the user's racer to PrecisionSlam.HitTarget, which does the
 * filtering.
 */
using UnityEngine;

public class SlamBehaviour : MonoBehaviour
{
    private PrecisionSlam match;

    public void Init(PrecisionSlam match)
    {
        this.match = match;
    }

    void OnTriggerEnter(Collider other)
    {
        match.HitTarget(other.gameObject);
    }
}
