/*
 * Steers a projectile along a track with a small state machine. ProjectileNavigation holds the
 * shared state: race racers, travel direction, owner, waypoint position, fuzzy steering and
 * excluded racers. In each FixedUpdate it asks the current INavigationStrategy to Move and
 * switches when Move returns another strategy. The strategies fly straight, follow the track
 * spline between waypoints, head for the next waypoint, or chase a target racer, and the three
 * that search look for a target on every tick. Callers run SetupRace and Init before TurnOn,
 * because Init builds the strategies and the waypoint position that TurnOn and the target search
 * rely on.
 */
using UnityEngine;
using System;
using QRCModuleInterface.Racer;
using QRCModuleInterface;
using System.Collections.Generic;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Ai.Paths;
using QRCModuleInterface.Ai.Behaviours;

public class ProjectileNavigation : MonoBehaviour, IProjectileNavigation
{
    /// <summary>
    /// Each mask shifts 1 by the named layer's index, giving a single-bit mask for Physics
    /// raycasts.
    /// </summary>
    protected static readonly int TRACKWALL_LAYER_MASK = 1 << LayerMask.NameToLayer("TrackWall");
    protected static readonly int TRACKSHELL_LAYER_MASK = 1 << LayerMask.NameToLayer("TrackShell");
    protected static readonly int TRACK_LAYER_MASK = 1 << LayerMask.NameToLayer("Track");

    /// <summary>
    /// Walls and shell are the layers that block line of sight when TryFindTarget checks whether a
    /// racer is visible.
    /// </summary>
    protected int trackMask = TRACKWALL_LAYER_MASK | TRACKSHELL_LAYER_MASK;

    public DumbfireAndSearchForTarget Dumbfire { get; private set; }
    public GoToNextWaypoint GotoNextWaypoint { get; private set; }
    public FollowSpline FollowSpline { get; private set; }
    public FollowTarget FollowTarget { get; private set; }

    /// <summary>
    /// All racers in the race, set by SetupRace; TryFindTarget scans it and skips null entries.
    /// </summary>
    private IRacerBase[] racers;
    /// <summary>
    /// Racers that must not be targeted; Init seeds it with the owner and RemoveTarget appends to
    /// it.
    /// </summary>
    private List<IRacerBase> passedRacers;
    //Record of where the owner of this Projectile is
    private ICheckpointRecorder checkpointSystem;
    /// <summary>
    /// Travel direction used for every successor, predecessor and path segment lookup.
    /// </summary>
    private TrackDirection direction;
    public IRacerBase TargetRacer
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public AbstractProjectile OwnerProjectile { get; private set; }
    public IRacerBase OwnerRacer { get; private set; }

    /// <summary>
    /// Strategy run by FixedUpdate; cleared in OnDisable and chosen again in TurnOn.
    /// </summary>
    private INavigationStrategy currentStrategy;
    public FuzzySteer FuzzySteer { get; private set; }
    IRacerBase target;

    public PathfindingBehaviour PathfindingBehaviour { get; private set; }

    public bool UseWaypoints { get; private set; }
    public bool Working { get; private set; }

    /// <summary>
    /// Only acts on a machine that is not a network client, or in training or standalone games.
    /// Enabling the component lets Unity call FixedUpdate. The first strategy is picked by
    /// priority: waypoints first, then an already set target, else straight flight. It is
    /// initialised here because each strategy caches its references in Init.
    /// </summary>
    public void TurnOn()
    {
        if (!Network.isClient || Game.Instance.IsTraining || Game.Instance.IsStandalone)
        {
            Working = true;
            enabled = Working;

            if (UseWaypoints)
            {
                currentStrategy = FollowSpline;
            }
            else if (target != null)
            {
                currentStrategy = FollowTarget;
            }
            else
            {
                currentStrategy = Dumbfire;
            }

            currentStrategy.Init();
        }
    }

    /// <summary>
    /// Disabling the component also triggers OnDisable, which drops the current strategy, so a
    /// later TurnOn picks a fresh one.
    /// </summary>
    public void TurnOff()
    {
        Working = false;
        enabled = Working;
    }

    /// <summary>
    /// Run before Init, because the stored direction is used when Init places the projectile on the
    /// waypoints, and before any target search reads the racers.
    /// </summary>
    public void SetupRace(IRacerBase[] racers, TrackDirection direction)
    {
        this.racers = racers;
        this.direction = direction;
    }

    public void Init(IRacerBase ownerRacer, AbstractProjectile ownerProjectile, bool useWaypoints)
    {
        // Creates the strategies on the first call; later calls reuse them.
        InitStates();
        OwnerRacer = ownerRacer;
        OwnerProjectile = ownerProjectile;
        UseWaypoints = useWaypoints;
        checkpointSystem = ownerRacer.CheckpointRecorder;
        passedRacers.Clear();
        // Seeding the excluded list with the owner keeps the projectile from targeting its own
        // racer.
        passedRacers.Add(ownerRacer);

        // Re-initialises the steering created in Awake with the projectile's real speed.
        FuzzySteer.Init(OwnerProjectile.Properties.projectileSpeed, 90f, QRCModuleInterface.Ai.SteeringAbility.GOOD);

        // Pathfinding starts from the checkpoint the owner last reached.
        InitPathfinding(checkpointSystem.CurrentCheckpoint);
    }

    /// <summary>
    /// Places the projectile on the waypoint graph. It starts from the stage start of the given
    /// checkpoint, walks forward greedily to the waypoint nearest the projectile, then picks the
    /// neighbour whose segment lies closest. The successor flag sets the argument order so the pair
    /// reaches PathfindingBehaviour in travel order, earlier waypoint first. Each call creates a
    /// new PathfindingBehaviour, which FollowSpline and GoToNextWaypoint read again in their Init.
    /// </summary>
    public void InitPathfinding(ICheckpoint currentCheckpoint)
    {
        //Get starting point from checkpoint
        var waypoint = GetCurrentStageStartCheckpoint(currentCheckpoint).GetWaypoint(direction);

        //Get closest succeeding waypoint to racer position
        waypoint = GetClosestSucceedingWaypoint(transform.position, waypoint, (transform.position - waypoint.Position).sqrMagnitude);

        //Try to find closer connection in both directions
        bool successor = false;
        var closestAdjacentWaypoint = GetClosestAdjacent(transform.position, waypoint, out successor);

        if (successor)
            PathfindingBehaviour = new PathfindingBehaviour(direction, waypoint, closestAdjacentWaypoint);
        else
            PathfindingBehaviour = new PathfindingBehaviour(direction, closestAdjacentWaypoint, waypoint);
    }

    /// <summary>
    /// Finds the checkpoint that symbolizes the start of a stage, given a checkpoint in the stage
    /// </summary> 
    private ICheckpoint GetCurrentStageStartCheckpoint(ICheckpoint checkpoint)
    {
        // Walks back through the first predecessor of each checkpoint until one is marked as a
        // stage start.
        if (checkpoint.IsStageStart)
            return checkpoint;

        return GetCurrentStageStartCheckpoint(checkpoint.GetPredecessors(direction)[0]);
    }

    /// <summary>
    /// Finds the closest succeeding waypoint to the owner recursively
    /// </summary>
    private IWaypoint GetClosestSucceedingWaypoint(Vector3 position, IWaypoint current, float currentDistance)
    {
        // Greedy descent on squared distance: it moves to the nearest successor only while that
        // one is strictly closer than the best so far, and returns the first waypoint that no
        // successor improves on. Starting at 100, a successor at 64 is taken; if that one's
        // successors lie at 81 and 90, it is returned.
        float distance = float.MaxValue;
        float overallDistance = currentDistance;
        IWaypoint bestWaypoint = null;

        //Find the closest succeeding Waypoint
        foreach (var waypoint in current.GetSuccessors(direction))
        {
            distance = (waypoint.Position - position).sqrMagnitude;
            if (distance < overallDistance)
            {
                overallDistance = distance;
                bestWaypoint = waypoint;
            }
        }

        //Look out for new succeedings Waypoints of next best Waypoint
        if (bestWaypoint != null)
            return GetClosestSucceedingWaypoint(position, bestWaypoint, overallDistance);

        //Return current waypoint
        return current;
    }

    /// <summary>
    /// Finds the adjacent waypoint whose path segment to the given waypoint lies closest to the position
    /// </summary>
    /// <returns>The closest adjacent waypoint; successor tells whether it follows the given waypoint</returns>
    private IWaypoint GetClosestAdjacent(Vector3 position, IWaypoint waypoint, out bool successor)
    {
        // Successors are checked first, and a predecessor replaces the result only when strictly
        // closer. On a tie the successor wins and the flag stays true. With no neighbours at all
        // the result is null.
        float dist;
        float shortestDist = float.MaxValue;
        IWaypoint result = null;
        successor = true;

        foreach (var succ in waypoint.GetSuccessors(direction))
        {
            var currSpline = GetSplineBetween(waypoint, succ);

            dist = GetDistance(position, currSpline);

            if (dist < shortestDist)
            {
                shortestDist = dist;
                result = succ;
            }
        }

        foreach (var pred in waypoint.GetPredecessors(direction))
        {
            var currSpline = GetSplineBetween(pred, waypoint);

            dist = GetDistance(position, currSpline);

            if (dist < shortestDist)
            {
                shortestDist = dist;
                result = pred;
                successor = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the segment leaving start that ends at end, or null when none does.
    /// </summary>
    private IPathSegment GetSplineBetween(IWaypoint start, IWaypoint end)
    {
        foreach (var spline in start.GetPathSegments(direction))
        {
            if (spline.NextWaypoint.Equals(end))
            {
                return spline;
            }
        }
        return null;
    }

    /// <summary>
    /// Samples the spline at t = 0, 0.1, ... and stops at the first sample farther than the
    /// previous one. It returns the shortest plain, not squared, distance seen, which is the first
    /// local minimum along the segment.
    /// </summary>
    private float GetDistance(Vector3 position, IPathSegment segment)
    {
        float dist;
        float localShortestDist = float.MaxValue;
        var step = 0.1f;

        for (float t = 0; t <= 1; t += step)
        {
            var splinePosition = segment.Spline.Interpolate(t);
            dist = Vector3.Distance(splinePosition, position);

            if (dist > localShortestDist)
                break;

            localShortestDist = dist;
        }

        return localShortestDist;
    }


    /// <summary>
    /// Excluding the target keeps TryFindTarget from picking it again; clearing it makes
    /// FollowTarget return to the spline on its next Move.
    /// </summary>
    public void RemoveCurrentTarget()
    {
        RemoveTarget(TargetRacer);
        TargetRacer = null;
    }

    public void AdjustHeight()
    {
        RaycastHit hit;

        // Casts down from 4 units above the projectile for up to 12 units against the track layer,
        // covering 4 units above to 8 below. On a hit it puts both transform and rigidbody 4 units
        // above the hit point.
        if (Physics.Raycast(transform.position + transform.up * 4, -transform.up, out hit, 12, TRACK_LAYER_MASK))
        {
            transform.position = rigidbody.position = hit.point + 4 * transform.up;
        }
    }

    public float CalculateVerticalAngle(Vector3 origin, Vector3 targetDirection, bool signed = true)
    {
        // The two cross products remove the transform.right component from targetDirection,
        // leaving its projection on the projectile's vertical plane; the result is the angle in
        // degrees between origin and that projection.
        Vector3 b = Vector3.Cross(targetDirection, transform.right);
        Vector3 targetPerpendicularToVelocity = Vector3.Cross(b, -transform.right);
        float result = Vector3.Angle(origin, targetPerpendicularToVelocity);

        if (signed)
        {
            // The sign is positive when targetDirection lies on the side that right × origin
            // points to, so callers can rotate about transform.right by the result.
            result *= (Vector3.Dot(targetDirection, Vector3.Cross(transform.right, origin)) > 0 ? 1 : -1);
        }

        return result;
    }

    public void RemoveTarget(IRacerBase racer)
    {
        // Duplicates are not checked; a racer added twice is still excluded.
        passedRacers.Add(racer);
    }

    /// <summary>
    /// Starts from the distance to the next waypoint, so only racers closer than that waypoint can
    /// be picked. It needs SetupRace and InitPathfinding to have run first.
    /// </summary>
    public IRacerBase TryFindTarget()
    {
        //Create initial target from distance entity and next node
        float dist = Vector3.Distance(transform.position, PathfindingBehaviour.TargetWaypoint.Position);
        IRacerBase target = null;

        for (int i = 0; i < racers.Length; i++)
        {
            IRacerBase racer = racers[i];

            if (racer != null)
            {
                if (racer != OwnerRacer && !passedRacers.Contains(racer))
                {
                    var entity = racer.UnityObject.transform;
                    float currDist = Vector3.Distance(transform.position, entity.position);

                    // A candidate must be closer than the best so far and ahead of the projectile;
                    // among those, the nearest with a clear line is kept.
                    if (currDist < dist && IsObjectInFront(entity.position))
                    {
                        // The ray toward the racer, cut at the racer's distance, must not hit a
                        // wall or shell, otherwise the racer counts as hidden.
                        if (!Physics.Raycast(transform.position, (entity.position - transform.position).normalized, currDist, trackMask))
                        {
                            target = racer;
                            dist = currDist;
                        }
                    }
                }
            }
        }
        return target;
    }


    /// <summary>
    /// A null passedRacers marks the first call: the list and the four strategies are created once
    /// and reused. OnDestroy uses the same check to know whether there is anything to dispose.
    /// </summary>
    private void InitStates()
    {
        if (passedRacers == null)
        {
            passedRacers = new List<IRacerBase>(16);
            Dumbfire = new DumbfireAndSearchForTarget(this);
            GotoNextWaypoint = new GoToNextWaypoint(this);
            FollowSpline = new FollowSpline(this);
            FollowTarget = new FollowTarget(this);
        }
        else
        {
            passedRacers.Clear();
        }
    }

    #region Unity Callbacks

    void Awake()
    {
        // Speed 0 is replaced by the projectile's speed when Init runs.
        FuzzySteer = new FuzzySteer(0, 90f, SteeringAbility.GOOD);
    }

    void OnDisable()
    {
        currentStrategy = null;
    }

    void OnDestroy()
    {
        if (passedRacers != null)
        {
            Dumbfire.Dispose();
            GotoNextWaypoint.Dispose();
            FollowSpline.Dispose();
            FollowTarget.Dispose();
        }

        Dumbfire = null;
        GotoNextWaypoint = null;
        FollowSpline = null;
        FollowTarget = null;

    }

    void FixedUpdate()
    {
        if (Working)
        {
            // A strategy returns itself to keep running, or another strategy to hand over. The new
            // one is initialised before it becomes current so its cached references are fresh, for
            // example FollowSpline reading a PathfindingBehaviour that FollowTarget has just
            // rebuilt.
            INavigationStrategy nextStep = currentStrategy.Move();

            if (nextStep != currentStrategy)
            {
                nextStep.Init();
                currentStrategy = nextStep;
            }
        }
    }

    #endregion

    private bool IsObjectInFront(Vector3 position)
    {
        // A point counts as in front only when its local z is positive; a point exactly level with
        // the projectile does not.
        var relativePoint = transform.InverseTransformPoint(position);

        if (relativePoint.z > 0)
            return true;

        return false;
    }
}

/// <summary>
///   The Dumbfire (and search for target) strategy.
/// </summary>
public class DumbfireAndSearchForTarget : INavigationStrategy
{
  private ProjectileNavigation parent;
  private Transform            transform;
  private Rigidbody            rigidbody;

  public DumbfireAndSearchForTarget( ProjectileNavigation parent )
  {
    this.parent = parent;
  }

  /// <summary>
  ///   Initiates the Dumbfire strategy.
  /// </summary>
  public void Init()
  {
    // References are cached here rather than in the constructor, so Init must run before Move.
    transform = parent.transform;
    rigidbody = parent.rigidbody;
  }

  public void Dispose()
  {
    parent    = null;
    transform = null;
    rigidbody = null;
  }

  /// <summary>
  ///   Flies the projectile straight ahead until a target is found, then switches to
  ///   following that target.
  /// </summary>
  public INavigationStrategy Move()
  {
    // if we found a target, follow it
    IRacerBase target = parent.TryFindTarget();
    if ( target == null )
    {
      // else fly forward
      parent.AdjustHeight();
      // MoveTowards never passes its target one unit ahead, so each tick advances by the smaller
      // of speed × fixedDeltaTime and one unit. Velocity is also set to the full projectile speed
      // along forward.
      rigidbody.position = Vector3.MoveTowards( transform.position, transform.forward + transform.position,
        Time.fixedDeltaTime * parent.OwnerProjectile.Properties.projectileSpeed );
      rigidbody.velocity = transform.forward * parent.OwnerProjectile.Properties.projectileSpeed;

      return this;
    }

    // TargetRacer is set before FollowTarget is returned because FollowTarget's Init reads the
    // target's checkpoint recorder.
    parent.TargetRacer = target;
    return parent.FollowTarget;
  }
}



/// <summary>
///   The follow spline strategy.
/// </summary>
public class FollowSpline : INavigationStrategy
{
  private ProjectileNavigation       parent;
  private Transform                  transform;
  private PathfindingBehaviour pathfindingBehaviour;

  /// <summary>
  /// Distance travelled along the current segment, in the same units as the segment's Length.
  /// </summary>
  private float currentSegmentTime;
  private float speed;



  public FollowSpline( ProjectileNavigation parent )
  {
    this.parent = parent;
  }



  public void Init()
  {
    transform            = parent.transform;
    // Read here because InitPathfinding replaces the object on every call.
    pathfindingBehaviour = parent.PathfindingBehaviour;

    speed = parent.OwnerProjectile.Properties.projectileSpeed;
    float minDist = float.MaxValue;
    float currentDist;

    Vector3 curPos = transform.position;

    // find closest point on the spline
    Vector3 currentPointOnSpline = Vector3.zero;

    // Samples t in steps of 0.05 until the distance starts growing; after a break, t is one step
    // past the closest sample.
    float t = 0.0f;
    for ( ; t <= 1.0f; t += 0.05f )
    {
      Vector3 point = pathfindingBehaviour.CurrentSegment.Spline.Interpolate( t );
      currentDist = Vector3.Distance( point, curPos );
      if ( currentDist > minDist )
      {
        break;
      }
      else
      {
        currentPointOnSpline = point;
        minDist              = currentDist;
      }
    }

    // Converts the parameter into distance along the segment: t of 0.3 on a 50-unit segment gives
    // 15.
    currentSegmentTime = t * pathfindingBehaviour.CurrentSegment.Length;
  }

  public void Dispose()
  {
    parent               = null;
    transform            = null;
    pathfindingBehaviour = null;
  }


  public INavigationStrategy Move()
  {
    IRacerBase target = parent.TryFindTarget();
    // follow the pre-calculated trajectory
    if ( target == null )
    {
      // When the counter passes the segment's end, it restarts at zero on the next segment.
      currentSegmentTime += speed * Time.fixedDeltaTime;

      if ( currentSegmentTime > pathfindingBehaviour.CurrentSegment.Length )
      {
        currentSegmentTime = 0.0f;
        pathfindingBehaviour.NextWaypoint();
      }

      // calculate position and rotation along the spline
      Vector3 pos = pathfindingBehaviour.CurrentSegment.Spline.Interpolate( currentSegmentTime / pathfindingBehaviour.CurrentSegment.Length );

      // The interpolation parameter is distance over length, so 10 along a 40-unit segment gives
      // 0.25. The transform moves toward that point by at most speed × fixedDeltaTime and turns to
      // face the target waypoint.
      transform.position = Vector3.MoveTowards( transform.position, pos, Time.fixedDeltaTime * speed );
      transform.rotation = Quaternion.LookRotation( pathfindingBehaviour.TargetWaypoint.Position - transform.position );

      return this;
    }
    else
    {
      parent.TargetRacer = target;
      return parent.FollowTarget;
    }
  }
}



/// <summary>
///   The follow target (or enemy) strategy.
/// </summary>
public class FollowTarget : INavigationStrategy
{
  private ProjectileNavigation parent;
  private Transform            transform;
  private Rigidbody            rigidbody;

  private FuzzySteer                      steering;
  /// <summary>
  /// The target's recorder is captured in Init so pathfinding can restart from the target's last
  /// checkpoint after TargetRacer is cleared.
  /// </summary>
  private ICheckpointRecorder checkpointRecorder;


  public FollowTarget( ProjectileNavigation parent )
  {
    this.parent = parent;
  }



  public void Init()
  {
    transform   = parent.transform;
    rigidbody   = parent.rigidbody;
    steering    = parent.FuzzySteer;
    // TargetRacer must be set before the switch to this strategy.
    checkpointRecorder = parent.TargetRacer.CheckpointRecorder;
  }

  public void Dispose()
  {
    parent   = null;
    steering = null;
    rigidbody = null;
    transform = null;
    checkpointRecorder = null;
  }


  /// <summary>
  ///   Follows the target (or enemy).
  /// </summary>
  public INavigationStrategy Move()
  {
    // A null target, for example after RemoveCurrentTarget, ends the chase.
    if ( parent.TargetRacer != null )
    {
      parent.AdjustHeight();

      Vector3 direction = GetDirection().normalized;
      // Rotation is set first so the MoveTowards step along transform.forward follows the new
      // direction.
      transform.rotation = Quaternion.LookRotation( direction );

      rigidbody.position = Vector3.MoveTowards( transform.position, transform.forward + transform.position,
        Time.fixedDeltaTime * parent.OwnerProjectile.Properties.projectileSpeed );
      rigidbody.velocity = direction * parent.OwnerProjectile.Properties.projectileSpeed;

      return this;
    }

    // get back to following the trajectory
    parent.InitPathfinding( checkpointRecorder.CurrentCheckpoint );
    return parent.FollowSpline;
  }


  private Vector3 GetDirection()
  {
    Vector3 targetPos = parent.TargetRacer.UnityObject.transform.position;
    Vector3 directionToTarget = (targetPos - transform.position).normalized;

    float angleStep;
    steering.Inference( transform, targetPos, out angleStep );
    // The fuzzy steering's yaw step is scaled by 5 here. The result is then pitched about
    // transform.right by the vertical angle toward the target.
    Vector3 directionX = Quaternion.AngleAxis( angleStep * 5.0f, transform.up ) * transform.forward;

    return Quaternion.AngleAxis( parent.CalculateVerticalAngle( directionX, directionToTarget, true ), transform.right ) * directionX;
  }




}



/// <summary>
///   The go to next waypoint strategy.
/// </summary>
public class GoToNextWaypoint : INavigationStrategy
{
  private ProjectileNavigation parent;
  private Transform            transform;
  private Rigidbody            rigidbody;

  private PathfindingBehaviour pathfindingBehaviour;

  private FuzzySteer steering;

  /// <summary>
  /// Arrival radius of half the projectile speed: at speed 60, a waypoint counts as reached within
  /// 30 units.
  /// </summary>
  private float reachedDistance;



  public GoToNextWaypoint( ProjectileNavigation parent )
  {
    this.parent = parent;
  }



  public void Init()
  {
    transform   = parent.transform;
    rigidbody = parent.rigidbody;

    pathfindingBehaviour = parent.PathfindingBehaviour;

    steering = parent.FuzzySteer;

    Vector3 direction = (pathfindingBehaviour.TargetWaypoint.Position - transform.position).normalized;
    // Faces the target waypoint at once so the first step heads toward it.
    transform.rotation = Quaternion.LookRotation( direction );

    reachedDistance = parent.OwnerProjectile.Properties.projectileSpeed / 2.0f;
  }

  public void Dispose()
  {
    parent               = null;
    transform            = null;
    rigidbody            = null;
    pathfindingBehaviour = null;
    steering             = null;
  }


  public INavigationStrategy Move()
  {
    IRacerBase target = parent.TryFindTarget();
    if ( target == null )
    {
      // On arrival, pathfinding moves on one waypoint and control passes to FollowSpline.
      if ( HasReachedWaypoint() )
      {
        pathfindingBehaviour.NextWaypoint();
        return parent.FollowSpline;
      }

      GoToWaypoint();
      return this;
    }
    else
    {
      parent.TargetRacer = target;
      return parent.FollowTarget;
    }
  }


  /// <summary>
  ///   Tries to face the waypoint.
  /// </summary>
  private void GoToWaypoint()
  {
    Debug.DrawLine( transform.position, pathfindingBehaviour.TargetWaypoint.Position );

    parent.AdjustHeight();

    Vector3 direction = GetDirection().normalized;
    transform.rotation = Quaternion.LookRotation( direction );

    rigidbody.position = Vector3.MoveTowards( transform.position, transform.forward + transform.position,
      Time.fixedDeltaTime * parent.OwnerProjectile.Properties.projectileSpeed );
    rigidbody.velocity = direction * parent.OwnerProjectile.Properties.projectileSpeed;
  }


  private Vector3 GetDirection()
  {
    Vector3 waypointPos       = pathfindingBehaviour.TargetWaypoint.Position;
    Vector3 directionToTarget = (waypointPos - transform.position).normalized;

    float angleStep;
    steering.Inference( transform, waypointPos, out angleStep );
    // Unlike FollowTarget, the yaw step is used unscaled.
    Vector3 directionX = Quaternion.AngleAxis( angleStep, transform.up ) * transform.forward;

    return Quaternion.AngleAxis( parent.CalculateVerticalAngle( directionX, directionToTarget, true ), transform.right ) * directionX;
  }



  /// <summary>
  ///   Checks if the target waypoint has been reached.
  /// </summary>
  private bool HasReachedWaypoint()
  {
    // Strictly less than, so a projectile exactly reachedDistance away has not yet arrived.
    return Vector3.Distance( transform.position, pathfindingBehaviour.TargetWaypoint.Position ) < reachedDistance;
  }
}
