/*
 * Stands in for a spline segment by sampling it once at evenly spaced parameter values. Each
 * sample stores a position and a facing rotation built from the segment's derivative and an up
 * vector. Interpolate then blends linearly between the two samples around t and Slerps the
 * rotation, while Length still comes from the wrapped segment.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface.Ai.Paths;

[Serializable]
public class LinearProxySegment : ISplineSegment
{
    private ISplineSegment segment;

    List<float> times = new List<float>();
    List<Vector3> waypoints = new List<Vector3>();
    List<Quaternion> waypointRots = new List<Quaternion>();
    int count;

    /// <summary>
    /// Takes t_steps + 1 samples at t = 0, 1/t_steps, ..., 1; segment must be a CatmullRomeSegment,
    /// or the cast below throws.
    /// </summary>
    public LinearProxySegment(int t_steps, ISplineSegment segment, Vector3 up)
    {
        this.segment = segment;

        float step = 1.0f / t_steps;

        // When float rounding leaves step * t_steps short of 1, one more sample is added and
        // Math.Min caps its t at 1, so the last sample sits at t = 1 and the final two times may
        // both be 1.
        if (step * t_steps < 1.0f)
        {
            t_steps++;
        }

        for (int i = 0; i <= t_steps; i++)
        {
            float j = Math.Min(1.0f, step * i);
            Vector3 splineResult = segment.Interpolate(j);
            times.Add(j);
            waypoints.Add(splineResult);

            Vector3 result = ((CatmullRomeSegment)segment).Derivate(j);
            if (up.Equals(Vector3.zero))
            {
                DebugLog.Debug("up vector is zero");
            }
            Quaternion rotation = Quaternion.identity;
            // A zero tangent has no direction, so that sample keeps the identity rotation.
            if (result != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(result, up);
            }
            waypointRots.Add(rotation);
        }

        count = times.Count;
    }

    public Vector3 StartPoint
    {
        get { return waypoints[0]; }
    }

    public Vector3 EndPoint
    {
        get { return waypoints[count - 1]; }
    }

    public float Length
    {
        get { return segment.Length; }
    }

    /// <summary>
    /// Finds the first sample whose time exceeds t, so times[i] &lt;= t &lt; times[i + 1] keeps the
    /// divisor positive even with a repeated final time. Example: times 0, 0.25, 0.5 and t = 0.3
    /// give i = 1 and a fraction of 0.2.
    /// </summary>
    public Vector3 Interpolate(float t)
    {
        if (t <= 0)
        {
            return waypoints[0];
        }

        if (t >= 1)
        {
            return waypoints[count - 1];
        }

        t = Mathf.Clamp(t, 0.0f, 1.0f);
        for (int i = 0; i < count - 1; i++)
        {
            if (times[i + 1] > t)
            {
                return waypoints[i] + (((t - times[i]) / (times[i + 1] - times[i])) * (waypoints[i + 1] - waypoints[i]));
            }
        }

        //Should not happen
        return waypoints[count - 1];
    }

    public Vector3 Interpolate(float t, out Quaternion rot)
    {
        if (t <= 0)
        {
            rot = waypointRots[0];
            return waypoints[0];
        }

        if (t >= 1)
        {
            rot = waypointRots[count - 1];
            return waypoints[count - 1];
        }

        t = Mathf.Clamp(t, 0.0f, 1.0f);
        for (int i = 0; i < count - 1; i++)
        {
            if (times[i + 1] > t)
            {
                // The rotation uses the same fraction as the position.
                rot = Quaternion.Slerp(
                    waypointRots[i],
                    waypointRots[i + 1],
                    (t - times[i]) / (times[i + 1] - times[i])
                );

                return waypoints[i] + (((t - times[i]) / (times[i + 1] - times[i])) * (waypoints[i + 1] - waypoints[i]));
            }
        }

        rot = waypointRots[count - 1];
        //Should not happen
        return waypoints[count - 1];
    }
}
