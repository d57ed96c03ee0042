using System;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps the grid in view and pans toward the hovered cell, but only while the window is enabled.
/// </summary>
public class ActionCamera : MonoBehaviour
{
    public float Distance = 36f;
    public float Height = 55f;
    public float MoveDuration = 3.0f;
    public float paddingTop = 3.0f; // Top row
    public float paddingBottom = 3.0f; // Bottom row
    public float paddingSides = 3.0f; // Sides

    private bool doThings;

    private void SetInActive(object sender, ActionEventArgs args)
    {
        doThings = false;
    }

    private void SetActive(object sender, ActionEventArgs args)
    {
        doThings = true;

        // Camera always looks downward at a fixed angle. The actual level area is always fitted to the camera frustum.
        Vector3 lookVector = new Vector3(0, -Height, Distance);
        // Fixed downward tilt. With Height 55 and Distance 36 the camera looks down at about 57
        // degrees.
        Quaternion s = Quaternion.LookRotation(lookVector.normalized);
        transform.rotation = s;

        Vector3 center = CellManager.Instance.GridBounds.center;
        transform.position = center - lookVector;

        // Snaps, without easing, onto the grid centre each time the window opens.
        SetCamPos(new Bounds(center, Vector3.zero), false);
    }

    public void Awake()
    {
        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_DESTROY, SetInActive);
        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, SetActive);
    }

    public void OnDestroy()
    {
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_DESTROY, SetInActive);
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, SetActive);
    }

    // Only LateUpdate reflects the most updated state for target position.
    public void LateUpdate()
    {
        if (!doThings || CellManager.Instance == null)
        {
            return;
        }

        CellInfo target = GetTargetCell();
        if (target == null)
        {
            return;
        }

        SetCamPos(target.CellBounds, true);
    }

    private void SetCamPos(Bounds targetBounds, bool smooth)
    {
        Vector3 newCamPos = CalcCamPos(targetBounds.center);

        if (smooth)
        {
            // Frame-rate-scaled lerp factor. At 60 fps with MoveDuration 3, t is about 0.011 per
            // frame. A zero MoveDuration jumps straight to the target.
            float t = MoveDuration > 0 ? Time.deltaTime / MoveDuration * 2 : 1.0f;
            transform.position = Vector3.Lerp(transform.position, newCamPos, t);
        }
        else
        {
            transform.position = newCamPos;
        }
    }

    private Vector3 GetPlaneCamRayHit(Plane plane, Vector3 fallback, Ray ray)
    {
        float rayDist;
        if (plane.Raycast(ray, out rayDist))
        {
            return ray.GetPoint(rayDist);
        }

        return fallback;
    }

    /// <summary>
    /// Calculates camera frustum bounds, which define the size of visible screen space cutted horizontally (parallel to plane) on top left, right and bottom points.
    /// </summary>
    private Bounds GetCameraFrustumBounds(Vector3 centerPoint, out Vector3 centerOffset)
    {
        Plane plane = new Plane(Vector3.up, centerPoint);

        // Viewport y 0 is the bottom of the screen, so with this tilt "top" here maps to the near
        // edge on the plane.
        Vector3 screenRight = GetPlaneCamRayHit(plane, centerPoint, camera.ViewportPointToRay(new Vector3(1, 0)));
        Vector3 screenTopCenter = GetPlaneCamRayHit(plane, centerPoint, camera.ViewportPointToRay(new Vector3(0.5f, 0)));
        Vector3 screenBottomCenter = GetPlaneCamRayHit(plane, centerPoint, camera.ViewportPointToRay(new Vector3(0.5f, 1)));
        Vector3 screenCenter = screenTopCenter + (screenBottomCenter - screenTopCenter) / 2;
        // Assumes the camera sits centred in x over the plane, so the width is twice the right
        // edge's offset.
        float screenWidth = (screenRight.x - transform.position.x) * 2;
        float screenHeight = screenBottomCenter.z - screenTopCenter.z;

        // Find offset of plane
        Ray centerRay = new Ray(transform.position, transform.forward);
        float enter;
        if (plane.Raycast(centerRay, out enter))
        {
            Vector3 cp = centerRay.GetPoint(enter);
            // Offset between the middle of the visible trapezoid and where the view axis hits the
            // plane. It is subtracted later to centre the trapezoid, not the axis.
            centerOffset = screenCenter - cp;
        }
        else
        {
            centerOffset = Vector3.zero;
        }

        return new Bounds(screenCenter, new Vector3(screenWidth, 1, screenHeight));
    }

    private Vector3 CalcCamPos(Vector3 targetPos)
    {
        Bounds b = CellManager.Instance.GridBounds;
        Vector3 center = b.center;
        Vector3 centerOffset;

        float cameraOffsetX, cameraOffsetZ;

        // A grid without extent in x or z skips panning and stays centred.
        if (b.extents.x > 0.1f && b.extents.z > 0.1f)
        {
            Bounds frustumBounds = GetCameraFrustumBounds(center, out centerOffset);

            float frustumCamSizeX = frustumBounds.extents.x;
            float frustumCamSizeZ = frustumBounds.extents.z;

            // Padding shrinks the usable view half-extent, so border cells stay that far inside
            // the screen edge.
            cameraOffsetX = CalcCamPosAxisOffset(targetPos.x, center.x, b.extents.x, frustumCamSizeX - paddingSides, frustumCamSizeX - paddingSides);
            cameraOffsetZ = CalcCamPosAxisOffset(targetPos.z, center.z, b.extents.z, frustumCamSizeZ - paddingBottom, frustumCamSizeZ - paddingTop);
        }
        else
        {
            centerOffset = Vector3.zero;
            cameraOffsetX = 0;
            cameraOffsetZ = 0;
        }

        Vector3 centerPos = center + new Vector3(cameraOffsetX, 0, cameraOffsetZ) - centerOffset;
        return centerPos + new Vector3(0, Height, -Distance);
    }

    /// <summary>
    /// Calculates the camera position along an axis, where the amount of cells along the axis overruns the visibilty space of the frustum bounds.
    /// </summary>
    /// <param name="targetValue">Current position that should be focused by the camera.</param>
    /// <param name="centerValue">Center value of the axis to calculate the offset from.</param>
    /// <param name="cellsExtend">Extension from the center to the most outer cell of the axis.</param>
    /// <param name="minCamExtend">Inner camera extension.</param>
    /// <param name="maxCamExtend">Outer camera extension.</param>
    private float CalcCamPosAxisOffset(float targetValue, float centerValue, float cellsExtend, float minCamExtend, float maxCamExtend)
    {
        // Calculate camera center and range
        float camCenter = (minCamExtend + maxCamExtend) * 0.5f;
        float camOffset = (minCamExtend - maxCamExtend) * 0.5f;

        // Symmetric cell range based on border cell extension.
        float cellRange = Mathf.Max(cellsExtend - camCenter, 0.0f);
        // Runs from -1 to 1 across the grid. Example: extent 20 and camCenter 12 give range 8, so
        // a target at +10 pans 4.
        float normalizedPos = (targetValue - centerValue) / cellsExtend;

        // Final camera position is based on the initial camera range (offset of center), the symmetric cell range and the offset defined by the cameras x-axis structure.
        return normalizedPos * cellRange + camOffset;
    }

    private CellInfo GetTargetCell()
    {
        if (CellManager.Instance.HoverCell == null)
        {
            try
            {
                // With no hover the first cell is used. An empty list is caught here and means no
                // movement.
                return CellManager.Instance.CellList[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        return CellManager.Instance.HoverCell;
    }
}
