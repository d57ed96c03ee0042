using UnityEngine;
using QRCModuleInterface.Ai.Paths;

/// <summary>
/// Catmull-Rom curve between two waypoints (start, end), shaped by the waypoints before and after
/// them. The arc length is integrated numerically over the derivative.
/// </summary>
public class CatmullRomeSegment : ISplineSegment
{
    private Vector3 p0, p1, p2, p3;
    private float length = -1;

    public CatmullRomeSegment(Vector3 prev, Vector3 start, Vector3 end, Vector3 next)
    {
        p0 = prev;
        p1 = start;
        p2 = end;
        p3 = next;
    }

    public Vector3 StartPoint
    {
        get { return p1; }
    }

    public Vector3 EndPoint
    {
        get { return p2; }
    }

    public float Length
    {
        get
        {
            if (length < 0)
            {
                length = new RombergIntegration().Integrate(0, 1, t => Derivate((float)t).magnitude);
            }
            return length;
        }
    }

    public Vector3 Interpolate(float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return 0.5f * ((2 * p1) + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
    }

    public Vector3 Interpolate(float t, out Quaternion rot)
    {
        Vector3 direction = Derivate(t);
        rot = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction);
        return Interpolate(t);
    }

    /// <summary>
    /// The tangent (first derivative) of the curve at t.
    /// </summary>
    public Vector3 Derivate(float t)
    {
        return 0.5f * ((p2 - p0) + 2 * (2 * p0 - 5 * p1 + 4 * p2 - p3) * t + 3 * (3 * p1 - p0 - 3 * p2 + p3) * t * t);
    }
}
