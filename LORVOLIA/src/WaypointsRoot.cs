/*
 * Acts as the root waypoint of its tree: it points root at itself, collects the Waypoints under
 * it, itself included, on enable sorted by ID in showDirection, and then sets its own IDs to 0.
 * Toggles made through it raise OnChangedWaypoints with the affected waypoints. Editor helpers
 * rename waypoints by ID and remove non-waypoint children and components.
 */
using UnityEngine;
using System.Collections.Generic;
using QRCModuleInterface;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface.Ai.Paths;

[ExecuteInEditMode]
public class WaypointsRoot : Waypoint, QRCModuleInterface.IWaypointsRoot
{
    #region fields & properties

    public bool showNumbers = true;
    public bool showConnections = true;

    public Waypoint[] Waypoints { get; private set; }

    TrackDirection _showDirection;
    public TrackDirection showDirection;

    GUIStyle numberStyle;

    public event QRCModuleInterface.ChangedWaypoints OnChangedWaypoints;
    #endregion

    #region methods

    public Waypoint this[int i]
    {
        get { return Waypoints[i]; }
    }

    /// <summary>
    /// Re-runs OnEnable to collect and sort Waypoints again, and this node is relinked on the way.
    /// </summary>
    public void Reset()
    {
        this.OnEnable();
    }

    public void Rename()
    {
        // Waypoints includes the root itself, since GetComponentsInChildren also searches this
        // object, so the root is renamed back afterwards.
        foreach (var wp in Waypoints)
            wp.name = "WP " + wp.GetID(showDirection);

        this.name = "WaypointsRoot";
    }

    public void Cleanup()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            var child = this.transform.GetChild(i);
            // Children without a Waypoint are gathered and destroyed after the loop, because
            // destroying them inside it would shift the child indices.
            if (child.GetComponent<Waypoint>() == null)
            {
                children.Add(child);
                continue;
            }
            foreach (var comp in child.GetComponents<Component>().Where(obj => !(obj is Waypoint)))
            {
                UnityEngine.Object.DestroyImmediate(comp);
            }
        }
        foreach (var gob in children)
        {
            UnityEngine.Object.DestroyImmediate(gob.gameObject);
        }
    }

    public void ToggleWaypoints(IEnumerable<int> ids)
    {
        System.Collections.Generic.List<QRCModuleInterface.IWaypoint> toggled = new System.Collections.Generic.List<QRCModuleInterface.IWaypoint>(ids.Count());
        foreach (var wp in this.Waypoints)
        {
            foreach (var id in ids)
            {
                // Matches forwardID only, whatever showDirection is. The break keeps one waypoint
                // from toggling twice when ids repeats a value.
                if (wp.forwardID == id)
                {
                    wp.Toggle();
                    toggled.Add(wp);
                    break;
                }
            }
        }
        this.WaypointsChanged(toggled.ToArray());
    }

    public void ToggleWaypoint(Waypoint wp)
    {
        wp.Toggle();
        this.WaypointsChanged(new QRCModuleInterface.IWaypoint[] { wp });
    }

    void WaypointsChanged(QRCModuleInterface.IWaypoint[] waypoints)
    {
        if (this.OnChangedWaypoints != null)
            OnChangedWaypoints(waypoints);
    }

    protected override void Awake()
    {

        // Ensure root is set in editor.
        base.Awake();
        // Awake runs before OnEnable, so root is already set and the base OnEnable skips its
        // parent search.
        this.root = this;
        this.showDirection = TrackDirection.FORWARD;

        this.numberStyle = new GUIStyle();
        this.numberStyle.contentOffset.Set(2, 2);
        this.numberStyle.fontStyle = FontStyle.BoldAndItalic;
        this.numberStyle.fontSize = 20;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.Waypoints = this.GetComponentsInChildren<Waypoint>().OrderBy(wp => wp.GetID(showDirection)).ToArray();
        this.forwardID = this.backwardID = 0;
    }
    #endregion
}
