/*
 * Keeps an object at its parent-space rest point, pulled layerhieght units toward the main camera.
 * It re-places the object each frame once the camera is farther than that distance.
 */
using UnityEngine;

public class ParticleLayer : MonoBehaviour
{
    public float layerhieght;
    Vector3 position;
    Camera cam;

    // Use this for initialization
    void Start()
    {
        position = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (cam == null)
        {
            cam = Camera.main;

        }
        if (cam != null)
        {
            Vector3 dist = cam.transform.position - transform.position;
            if (transform.parent)
            {
                // A negative layerhieght always applies, which pushes the object away from the
                // camera.
                if (dist.magnitude > layerhieght || layerhieght < 0)
                {
                    transform.position = transform.parent.TransformPoint(position) + dist.normalized * layerhieght;
                }
            }

        }
    }
}
