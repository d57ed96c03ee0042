using System.Linq;
using QRCModuleInterface;
using UnityEngine;

/// <summary>
/// Generic trigger class. This class defines how a given trigger behaves. Every level "SomeLevelTriggerPads" object does have n objects
/// that are inherited from "TriggerAbstract".
/// </summary>
public abstract class TriggerAbstract : MonoBehaviour, ITrigger
{
    /// <summary>
    /// Enables or disables the debug output.
    /// </summary>
    public bool DebugOutput = false;

    /// <summary>
    /// Direction for which forward, backward in the level this or objects of this class should trigger.
    /// </summary>
    public TriggerDirectionMode directionMode = TriggerDirectionMode.BOTH;

    /// <summary>
    /// The ID of the pad.
    /// </summary>
    public int padId = -1;

    /// <summary>
    /// Tags this class can react on (instead of e.g. with every collider).
    /// </summary>
    public string[] WhiteTags = {"RacerBody"};

    public GameObject UnityObject { get { return gameObject; } }

    public Vector3 Position { get { return transform.position; } }

    public TriggerDirectionMode DirectionMode { get { return directionMode; } }

    public int PadId { get { return padId; } }

    /// <summary>
    /// Constructor. Creates an empty TriggerAbstract instance.
    /// </summary>
	protected TriggerAbstract()
	{
	}

    /// <summary>
    /// Sets all children object to inactive. Is called every time "Start()" of Unity is called.
    /// </summary>
    private void Start()
    {
        // Children stay hidden from the start until a subclass switches them on.
        RPCSetChildrenActive(false);
    }

    /// <summary>
    /// Sets up the direction this trigger pad should be triggered for. Objects of this class can be placed in the level, e.g. in front of a wall or in the middle of a track.
    /// If the pad is deactivated then the forward pad should be active and vice-versa. This function sets the correct activity state for this pad.
    /// </summary>
    /// <param name="dir">forward/backward triggering</param>
    public void SetupDirection(TrackDirection dir)
    {
		// Pads for both directions stay as they are when the race runs both ways or direction does
		// not matter.
		if (directionMode == TriggerDirectionMode.BOTH) {
			if (dir == TrackDirection.BOTH ||
				dir == TrackDirection.NONE) {
				return;
			}
		}

        if (directionMode != TriggerDirectionMode.BOTH)
        {
            switch (dir)
            {
                // A one-way pad is turned off, along with all its children, when the race runs the
                // other way or both ways; nothing here turns it back on.
                case TrackDirection.FORWARD:
                    {
                        if (directionMode != TriggerDirectionMode.FORWARD)
                        {
                            gameObject.SetActiveRecursively(false);
                        }
                        break;
                    }
                case TrackDirection.BACKWARD:
                    {
                        if (directionMode != TriggerDirectionMode.BACKWARD)
                        {
                            gameObject.SetActiveRecursively(false);
                        }
                        break;
                    }
                case TrackDirection.BOTH:
                    {
                        if (directionMode != TriggerDirectionMode.BOTH)
                        {
                            gameObject.SetActiveRecursively(false);
                        }
                        break;
                    }
            }
        }
    }
    
    protected void RPCSetChildrenActive(bool active)
    {
		for( int i = 0; i < transform.childCount; ++i ) {
			transform.GetChild ( i ).gameObject.SetActiveRecursively ( active );
		}
    }

    private void OnTriggerEnter(Collider other)
    {
        if (IsInWhiteTagList(other.tag))
        {
            // Gets the root object so subclasses receive the whole racer rather than the tagged
            // child collider.
            TriggerBehaviorOnEnter(other.transform.root.gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {		
        if (IsInWhiteTagList(other.tag))
        {
            TriggerBehaviorOnStay(other.transform.root.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (IsInWhiteTagList(other.tag))
        {
            TriggerBehaviorOnExit(other.transform.root.gameObject);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Reacts if either the hit object or its collider carries a listed tag.
        if (IsInWhiteTagList(other.transform.tag) || IsInWhiteTagList(other.collider.tag))
        {
            CollideBehaviorOnEnter(other);
        }
    }

    private void OnCollisionStay(Collision other)
    {
        if (IsInWhiteTagList(other.transform.tag) || IsInWhiteTagList(other.collider.tag))
        {
            CollideBehaviorOnStay(other);
        }
    }

    private void OnCollisionExit(Collision other)
    {
        if (IsInWhiteTagList(other.transform.tag) || IsInWhiteTagList(other.collider.tag))
        {
            CollideBehaviorOnExit(other);
        }
    }

    virtual public void TriggerBehaviorOnEnter(GameObject obj)
    {

    }

    virtual public void TriggerBehaviorOnStay(GameObject obj)
    {

    }

    virtual public void TriggerBehaviorOnExit(GameObject obj)
    {

    }

    virtual public void CollideBehaviorOnEnter(Collision other)
    {

    }

    virtual public void CollideBehaviorOnStay(Collision other)
    {

    }

    virtual public void CollideBehaviorOnExit(Collision other)
    {

    }

    /// <summary>
    /// A null or empty tag list matches nothing, so the pad then ignores every collider.
    /// </summary>
    private bool IsInWhiteTagList(string tag)
    {
        if (WhiteTags != null && WhiteTags.Length > 0)
        {
            foreach (string t in WhiteTags)
            {
                if (tag == t)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
