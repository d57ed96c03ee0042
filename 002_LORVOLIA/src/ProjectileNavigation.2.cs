using QRC.Ai;
using QRCModuleInterface.Ai.Behaviours;
using QRCModuleInterface.Racer;
using UnityEngine;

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
      // transform.forward is unit length, so the goal lies 1 unit ahead. With speed 60 and
      // fixedDeltaTime 0.02, the step of 1.2 is capped at 1.
      rigidbody.position = Vector3.MoveTowards( transform.position, transform.forward + transform.position,
        Time.fixedDeltaTime * parent.OwnerProjectile.Properties.projectileSpeed );
      rigidbody.velocity = transform.forward * parent.OwnerProjectile.Properties.projectileSpeed;

      return this;
    }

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

  private float currentSegmentTime;
  private float speed;



  public FollowSpline( ProjectileNavigation parent )
  {
    this.parent = parent;
  }



  public void Init()
  {
    transform            = parent.transform;
    pathfindingBehaviour = parent.PathfindingBehaviour;

    speed = parent.OwnerProjectile.Properties.projectileSpeed;
    float minDist = float.MaxValue;
    float currentDist;

    Vector3 curPos = transform.position;

    // find closest point on the spline
    Vector3 currentPointOnSpline = Vector3.zero;

    float t = 0.0f;
    // Coarse 0.05 steps stop as soon as the distance rises, so only the first local minimum from
    // the segment start is found.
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

    // t is the first sample whose distance grew, or the value that ended the loop, and it is
    // scaled into distance along the segment. With Length 40 and a break at t = 0.35, the start is
    // 14 units in.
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
      // The time is kept in distance units. With speed 20 and fixedDeltaTime 0.02, it advances 0.4
      // units per step, and dividing by Length below gives the 0..1 spline parameter.
      currentSegmentTime += speed * Time.fixedDeltaTime;

      if ( currentSegmentTime > pathfindingBehaviour.CurrentSegment.Length )
      {
        // Any distance past the segment end is discarded, so each new segment starts at its
        // beginning.
        currentSegmentTime = 0.0f;
        pathfindingBehaviour.NextWaypoint();
      }

      // calculate position and rotation along the spline
      Vector3 pos = pathfindingBehaviour.CurrentSegment.Spline.Interpolate( currentSegmentTime / pathfindingBehaviour.CurrentSegment.Length );

      // MoveTowards caps each step at speed * fixedDeltaTime, so the projectile eases onto the
      // spline instead of jumping to it.
      transform.position = Vector3.MoveTowards( transform.position, pos, Time.fixedDeltaTime * speed );
      // The projectile faces the target waypoint, not the spline tangent.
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
    // Requires TargetRacer to be set before Init. The recorder is kept so that once the target is
    // gone, its last checkpoint can still seed pathfinding.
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
    if ( parent.TargetRacer != null )
    {
      parent.AdjustHeight();

      Vector3 direction = GetDirection().normalized;
      // The rotation is set before moving, so the transform.forward used below is the new heading.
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
    // The fuzzy output is multiplied by 5 here, while GoToNextWaypoint uses it unscaled, so turns
    // towards a racer are sharper. Yaw is applied about transform.up first, then pitch about
    // transform.right.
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
    // Facing the waypoint first gives the fuzzy steering an aligned heading to start from.
    transform.rotation = Quaternion.LookRotation( direction );

    // The arrival radius grows with speed, so fast projectiles do not overshoot and circle. At
    // speed 40 the radius is 20 units.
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
      if ( HasReachedWaypoint() )
      {
        pathfindingBehaviour.NextWaypoint();
        // The waypoint is advanced before the spline takes over, so FollowSpline.Init searches the
        // new current segment.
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
    Vector3 directionX = Quaternion.AngleAxis( angleStep, transform.up ) * transform.forward;

    return Quaternion.AngleAxis( parent.CalculateVerticalAngle( directionX, directionToTarget, true ), transform.right ) * directionX;
  }



  /// <summary>
  ///   Checks if the target waypoint has been reached.
  /// </summary>
  private bool HasReachedWaypoint()
  {
    return Vector3.Distance( transform.position, pathfindingBehaviour.TargetWaypoint.Position ) < reachedDistance;
  }
}
