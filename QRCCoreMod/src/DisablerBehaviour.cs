/*
 * Attaches a trigger sphere to a racer. Init parents the given object, or a new empty one, to the
 * racer with zero offset and rotation, and puts it on the Ignore Raycast layer. It then sizes a
 * sphere collider from range and adds a DisablerTrigger that reacts only to colliders carrying the
 * racer's own tag. Destroying the behaviour destroys that object as well.
 */
using QRCModuleInterface;
using UnityEngine;

public class DisablerBehaviour : MonoBehaviour {
    GameObject visualObj;

    public void Init(float range, GameObject visualRepresentation, bool scaleVisualObject) {
        if (visualRepresentation != null) {
            visualObj = visualRepresentation;
        } else {
            visualObj = new GameObject();
        }
        visualObj.transform.parent = this.gameObject.transform;
        visualObj.transform.localPosition = Vector3.zero;
        visualObj.transform.localRotation = Quaternion.identity;
        visualObj.layer = LayerMask.NameToLayer("Ignore Raycast"); 

        // Range is applied in one of two ways. Scaling multiplies the local scale and leaves the
        // radius as it is; otherwise the radius is set directly, so range 30 gives radius 30.
        if (scaleVisualObject) {
            visualObj.transform.localScale *= range;
        }

        SphereCollider s = visualObj.GetComponent<SphereCollider>();
        if (s == null) {
            s = visualObj.AddComponent<SphereCollider>();
        }
        
        if (!scaleVisualObject) {
            s.radius = range;
        }

        s.isTrigger = true;

        DisablerTrigger t = visualObj.AddComponent<DisablerTrigger>();
        // Replaces the trigger's default tag list with the carrier's own tag.
        t.WhiteTags = new string[] { this.gameObject.tag };
    }

    void OnDestroy() {
        if (visualObj != null) {
            GameObject.Destroy(visualObj);
        }
    }
}
