/*
 * Passes a trigger collider's enter and exit events on to the root object of whatever touched it.
 * When the collider's tag is in WhiteTags, the root's DisableTargetBehaviour is disabled on entry
 * and enabled again on exit. Roots without that behaviour are ignored.
 */
using UnityEngine;

public class DisablerTrigger : MonoBehaviour {
    /// <summary>
    /// This default list is replaced by DisablerBehaviour with its carrier's tag.
    /// </summary>
    public string[] WhiteTags = { "RacerBody" };

    void OnTriggerEnter(Collider other) {
        if (IsInWhiteTagList(other.tag)) {
            // Uses the transform root, so a hit on any tagged child collider still reaches the
            // behaviour on the racer's root object.
            AffectTarget(other.transform.root.gameObject, true);
        }
    }

    void OnTriggerExit(Collider other) {
        if (IsInWhiteTagList(other.tag)) {
            AffectTarget(other.transform.root.gameObject, false);
        }
    }

    private void AffectTarget(GameObject targetObj, bool state) {
        DisableTargetBehaviour dtb = targetObj.GetComponent<DisableTargetBehaviour>();
        if (dtb != null) {
            if (state) {
                dtb.DisableTarget();
            } else {
                dtb.EnableTarget();
            }
        }
    }

    private bool IsInWhiteTagList(string tag) {
        // A null or empty list matches nothing.
        if (WhiteTags != null && WhiteTags.Length > 0) {
            string l;
            foreach (var item in WhiteTags) {
                l = item;

                if (tag == l) {
                    return true;
                }
            }
        }
        return false;
    }
}
