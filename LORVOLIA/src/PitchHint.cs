/*
 * Each physics step it raycasts from its transform along its own down axis against the
 * track-direction mask, recording hit distance, normal and grounded state for
 * GravitationMechanics. Until SetupDirection sets the mask it is zero, so no ray hits anything.
 * After a miss, distance and normal keep their last hit values.
 */
using UnityEngine;

public class PitchHint : MonoBehaviour
{
    private int layerMask;
    private Vector3 repulsorHitNormal;

    public Vector3 gravityDirection = Vector3.up;
    public float HoverHeight = 4.0f;
    public float distanceToGround = 4.0f;
    public bool LimitedRange = false;

    public Vector3 RepulsorHitNormal
    {
        get { return repulsorHitNormal; }
    }

    public bool isGrounded;

    public bool IsGrounded
    {
        get { return isGrounded; }
    }

    // Use this for initialization
    private void Start()
    {
        gravityDirection = transform.TransformDirection(Vector3.up);
    }

    private void FixedUpdate()
    {
        gravityDirection = transform.TransformDirection(Vector3.up);
        RaycastHit hit;

        // Range is twice HoverHeight when LimitedRange is set (8 with the default 4.0), otherwise
        // 10000.
        float maxDist = LimitedRange ? HoverHeight * 2.0f : 10000;
        if (Physics.Raycast(transform.position, - gravityDirection, out hit, maxDist , layerMask))
        {
            distanceToGround = hit.distance;
            repulsorHitNormal = hit.normal;
            isGrounded = true;

            Debug.DrawLine(transform.position, hit.point, Color.green);
            Debug.DrawLine(hit.point, hit.point + hit.normal * 5, Color.magenta);
            //do nothing, just stay in hover position
        }
        else
        {
            Debug.DrawLine(transform.position, transform.position + gravityDirection * 1, Color.red);
            isGrounded = false;

        }

    }


    public void SetupDirection(TrackDirection direction)
    {
        layerMask = Track.GetLayerMaskForDirection(direction);

        // The component is enabled here, so raycasting starts once a mask exists.
        enabled = true;
    }
}
