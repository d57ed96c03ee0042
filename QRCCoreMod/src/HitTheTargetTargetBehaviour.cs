/*
 * Placed on each spawned target. When a collider carrying a TargetHitBehaviour, on itself or a
 * child, enters the trigger, the target switches itself off and adds one hit to the match.
 */
using System;
using UnityEngine;
using QRCModuleInterface;

public class HitTheTargetTargetBehaviour : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        TargetHitBehaviour hitBehaviour = other.gameObject.GetComponentInChildren<TargetHitBehaviour>();
        if (hitBehaviour == null)
        {
            Debug.Log("No target hit behaviour on target trigger. skipping.");
            return;
        }

        Debug.Log("Targert was hit. Counting");

        // Deactivating stops further trigger events from this target until StartMatch reactivates
        // it.
        gameObject.SetActiveRecursively(false);
        hitBehaviour.Count();
        
    }
}
