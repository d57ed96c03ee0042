/*
 * Turns the mouse position over a world-space plane, seen through ViewingCamera, into a ray from
 * RenderingCamera and reports the cell it hits. CalculatePlaneBoundsOnScreen finds the plane's
 * screen rectangle. Its origin and size are used to offset the mouse and scale it into
 * RenderingCamera pixels. Update casts on hover at most once per RecastTime seconds, while OnClick
 * casts immediately with the left-click flag set. Results go to the static OnPlaneObjectHit and
 * OnPlaneObjectMiss handlers, which must be assigned before any cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using Object = UnityEngine.Object;

/*
 * Problematic if menu is moved from center of screen.
 */
[RequireComponent(typeof(BoxCollider))]
public class PlaneCaster : MonoBehaviour
{
    public Camera RenderingCamera;

    public float RecastTime = 0.35f;
    public RenderTexture targetTexture;
    private Camera viewingCamera;
    private Vector2 planeSize;
    private Vector2 planeOrigin;
    private Vector2 lastScreenRes;
    private bool leftClicked;
    /// <summary>
    /// The time of the last hover cast, compared with RecastTime to throttle casting.
    /// </summary>
    private float lastRayShot;

    public static PlaneObjectHitHandler OnPlaneObjectHit;
    public static PlaneObjectMissHandler OnPlaneObjectMiss;
    private Vector3 lastMouseOnScreen;


    public Camera ViewingCamera
    {
        get
        {
            return this.viewingCamera;
        }
        set
        {
            this.viewingCamera = value;
            // The plane's screen rectangle depends on this camera, so it is recomputed on every
            // assignment.
            CalculatePlaneBoundsOnScreen();
        }
    }

    public void Awake()
    {
        lastScreenRes = Vector2.zero;
    }

    public void Update()
    {
        if (ViewingCamera != null)
        {
            CheckForResolutionChanges();

            Vector3 mouse = GetMouse();
            // A zero vector means the mouse ray missed the plane collider, so nothing is cast.
            if (mouse == Vector3.zero)
            {
                return;
            }

            // With RecastTime 0.35 and a cast at 10.0 s, nothing is cast again before 10.35 s. The
            // timer restarts even if the mouse then turns out to lie outside the plane rectangle.
            if (lastRayShot + RecastTime > Time.time)
            {
                return;
            }
            lastRayShot = Time.time;

            // The mouse is relative to planeOrigin here, so valid values run from 0 to planeSize
            // on each axis.
            if (mouse.x < 0 || mouse.y < 0 || mouse.x > planeSize.x || mouse.y > planeSize.y)
            {
                return;
            }

            TransformMouse(ref mouse);
            PlaneCast(mouse);
            ResetInputState();
        }
    }

    private Vector3 GetMouse()
    {
        if (ViewingCamera != null)
        {
            //use XY movement

            Vector3 viewPos = Input.mousePosition;
            lastMouseOnScreen = viewPos;

            var ray = ViewingCamera.ScreenPointToRay(viewPos);
            Debug.DrawRay(ray.origin, ray.direction);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, ViewingCamera.farClipPlane) && hitInfo.collider == collider)
            {
                // Returns the screen point of the hit, relative to the plane's lower-left screen
                // corner.
                return ViewingCamera.WorldToScreenPoint(hitInfo.point) - new Vector3(planeOrigin.x, planeOrigin.y, 0);
            }
        }

        return Vector3.zero;
    }

    private void TransformMouse(ref Vector3 mouse)
    {
        // Scales plane-relative pixels to RenderingCamera pixels. A 400 by 300 plane and an 800 by
        // 600 camera turn (100, 150) into (200, 300).
        mouse.x *= RenderingCamera.pixelWidth / planeSize.x;
        mouse.y *= RenderingCamera.pixelHeight / planeSize.y;
    }

    private void ResetInputState()
    {
        leftClicked = false;
    }

    private void OnClick()
    {
        // NGUI reports the left mouse button as touch ID -1. The flag is true only for this one
        // cast and is reset right after it.
        leftClicked = UICamera.currentTouchID == -1;
        PlaneCast();
        leftClicked = false;
    }

    private bool Raycast(Vector3 mouse, out RaycastHit hitInfo)
    {
        // NameToLayer returns a layer index, not a mask; the mask covers every layer except that one.
        return Raycast(mouse, out hitInfo, ~(1 << LayerMask.NameToLayer("GUI_Standard")));
    }

    private bool Raycast(Vector3 mouse, out RaycastHit hitInfo, int layerMask)
    {
        Ray ray = RenderingCamera.ScreenPointToRay(mouse);
        Debug.DrawRay(ray.origin, ray.direction, Color.green, 2, false);

        // Hits are limited to RenderingCamera's far clip distance.
        return Physics.Raycast(ray, out hitInfo, RenderingCamera.farClipPlane, layerMask);
    }

    private void PlaneCast()
    {
        Vector3 mouse = GetMouse();
        TransformMouse(ref mouse);
        PlaneCast(mouse);
    }

    private void PlaneCast(Vector3 mouse)
    {
        RaycastHit hitInfo;
        if (Raycast(mouse, out hitInfo))
        {
            CellAccess grid = hitInfo.collider.gameObject.GetComponent<CellAccess>();
            if (grid != null)
            {
                // Hit data carries the cell under the ray as cellinfo and the click flag as
                // leftclicked. A hit on a collider without CellAccess raises neither event.
                Hashtable parameters = new Hashtable();
                parameters.Add("cellinfo", grid.Info);
                parameters.Add("leftclicked", leftClicked);
                OnPlaneObjectHit(parameters);
            }
        }
        else
        {
            OnPlaneObjectMiss();
        }
    }

    private void CheckForResolutionChanges()
    {
        lastScreenRes = new Vector2(Screen.width, Screen.height);
        // This runs every frame from Update, so the plane rectangle follows the current screen
        // size.
        CalculatePlaneBoundsOnScreen();
    }

    private void CalculatePlaneBoundsOnScreen()
    {
        // The min and max trackers use only the x component of each Vector2 and leave y at 0. The
        // Distance calls below therefore reduce to max minus min.
        Vector2 minX = new Vector2(Screen.width, 0);
        Vector2 maxX = Vector2.zero;
        Vector2 minY = new Vector2(Screen.height, 0);
        Vector2 maxY = Vector2.zero;

        foreach (Vector3 v in FindBoundCord())
        {
            Vector2 posScreen = ViewingCamera.WorldToScreenPoint(v);
            if (posScreen.x > maxX.x)
            {
                maxX.x = posScreen.x;
            }
            if (posScreen.x < minX.x)
            {
                minX.x = posScreen.x;
            }

            if (posScreen.y > maxY.x)
            {
                maxY.x = posScreen.y;
            }
            if (posScreen.y < minY.x)
            {
                minY.x = posScreen.y;
            }
        }

        // Height and width are clamped to the screen size. planeOrigin is the lower-left screen
        // corner of the projected box.
        float relHeight = Vector2.Distance(maxY, minY);
        if (relHeight > Screen.height)
        {
            relHeight = Screen.height;
        }
        else if (relHeight < 0)
        {
            relHeight = 0;
        }

        float relWidth = Vector2.Distance(maxX, minX);
        if (relWidth > Screen.width)
        {
            relWidth = Screen.width;
        }
        else if (relWidth < 0)
        {
            relWidth = 0;
        }

        // Transform lower left corner to (0,0)
        planeSize = new Vector2(relWidth, relHeight);
        planeOrigin = new Vector2(minX.x, minY.x);
    }

    private List<Vector3> FindBoundCord()
    {
        // These are the eight corners of the collider's world-space bounding box, projected above
        // to find the plane's screen rectangle.
        Bounds b = collider.bounds;
        Vector3 center = b.center;
        Vector3 extents = b.extents;

        return new List<Vector3>()
        {
            center + new Vector3(extents.x, extents.y, extents.z),
            center + new Vector3(extents.x, extents.y, extents.z*-1),
            center + new Vector3(extents.x, extents.y*-1, extents.z),
            center + new Vector3(extents.x, extents.y*-1, extents.z*-1),
            center + new Vector3(extents.x*-1, extents.y, extents.z),
            center + new Vector3(extents.x*-1, extents.y, extents.z*-1),
            center + new Vector3(extents.x*-1, extents.y*-1, extents.z),
            center + new Vector3(extents.x*-1, extents.y*-1, extents.z*-1)
        };
    }


    public delegate void PlaneObjectHitHandler(Hashtable data);
    public delegate void PlaneObjectMissHandler();
}
