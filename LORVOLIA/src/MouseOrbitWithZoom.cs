/*
 * Orbits a camera around a target. Dragging with the left mouse button turns the camera, and
 * holding the right button lets the scroll wheel change the distance. In each frame where either
 * button is held, the camera is placed distance units behind the target along its own rotation.
 */
using UnityEngine;


[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitWithZoom : MonoBehaviour {
    public Transform target;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceMin = .5f;
    public float distanceMax = 15f;



    /// <summary>
    /// Current yaw (x) and pitch (y) in degrees, seeded from the transform in Start so the first
    /// drag continues from the existing view.
    /// </summary>
    float x = 0.0f;
    float y = 0.0f;

    // Use this for initialization
    void Start () 
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }

    void LateUpdate () 
    {
        if (target)
        {
            if (Input.GetMouseButton(0))
            {
                // The yaw step grows with distance: at distance 5 and xSpeed 120, one unit of
                // Mouse X turns 120 * 5 * 0.02 = 12 degrees, while pitch turns 120 * 0.02 = 2.4
                // degrees.
                x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

                y = ClampAngle(y, yMinLimit, yMaxLimit);

                Quaternion rotation = Quaternion.Euler(y, x, 0);
 
                transform.rotation = rotation;
            }

            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                if (Input.GetMouseButton(1))
                    distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
                // set the distance between max and min
 
                RaycastHit hit;
                if (Physics.Linecast(target.position, transform.position, out hit))
                {
                    distance -= hit.distance;
                }
                Vector3 localCoords = new Vector3(0.0f, 0.0f, -distance);
                Vector3 position = transform.rotation * localCoords + target.position;
                transform.position = position;

            }
        }
    }

    /// <summary>
    /// Wraps the angle by a single 360 turn before clamping, e.g. 370 becomes 10 and then stays
    /// inside -20..80.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
