/*
 * Moves its own transform along the path segments of a PathfindingBehaviour, ahead of a racer. It
 * advances faster the closer the racer gets and stops once the racer is keepDistance or farther
 * away. Init must be called first, because Update does nothing while no racer is set. Update also
 * detects a stall, when speed falls below 5% of nominal after the racer had been moving. A stall
 * steps the path back one waypoint, then steps back again every 2 seconds while the racer stays
 * stalled. Once more than 5 seconds have passed since the stall, the racer is respawned at its
 * checkpoint.
 */
using QRCModuleInterface.Ai;
using QRCModuleInterface.Ai.Behaviours;
using QRCModuleInterface.Racer;
using UnityEngine;

namespace QRCModuleInterface.Ai
{
    using AI = Behaviours;
    public class Tractor : MonoBehaviour
    {
        public float maxSpeed = 1000;
        public float keepDistance = 200;
        public bool doStuckRepsawn = true;

        /// <summary>
        /// float.MaxValue makes stuckTime + 2 stay at MaxValue, so no stall handling can happen
        /// before the first stall.
        /// </summary>
        float stuckTime = float.MaxValue;
        float totalStuckTime = 0;

        public Transform CachedTransform { get; private set; }

        IRacerBase racer;
        float currentSegmentTime;
        AI.PathfindingBehaviour pathfindingBehaviour;
        AFuzzyPilot pilot;
        bool started;
        TrackDirection trackDirection;

        public void Init(AFuzzyPilot pilot, IRacerBase racer, TrackDirection direction)
        {
            trackDirection = direction;
            this.racer = racer;
            this.pilot = pilot;
            CachedTransform = transform;
            // Init starts from the first successor of the current checkpoint's waypoint, while
            // Reset starts from the waypoint itself.
            InitPathfindingBehaviour(racer.CheckpointRecorder.CurrentCheckpoint.GetWaypoint(trackDirection).GetSuccessors(trackDirection)[0]);
            currentSegmentTime = 0;
            MoveTractor(0);
        }

        public void Reset()
        {
            InitPathfindingBehaviour(racer.CheckpointRecorder.CurrentCheckpoint.GetWaypoint(trackDirection));
            currentSegmentTime = 0;
            MoveTractor(0);
        }

        private void InitPathfindingBehaviour(IWaypoint waypoint)
        {
            if (pathfindingBehaviour != null)
            {
                // The previous behaviour is deactivated before it is replaced.
                pathfindingBehaviour.Deactivate();
            }
            pathfindingBehaviour = new AI.PathfindingBehaviour(pilot, trackDirection, waypoint);
        }

        private ICheckpoint GetClosestSuccessor()
        {
            float shortestDistance = float.MaxValue;
            ICheckpoint closestSuccessor = null;
            foreach (ICheckpoint candidate in racer.CheckpointRecorder.CurrentCheckpoint.GetSuccessors(trackDirection))
            {
                float distance = Vector3.Distance(racer.UnityObject.transform.position, candidate.RespawnPoint);
                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    closestSuccessor = candidate;
                }
            }
            return closestSuccessor;
        }

        void SwitchToNextSegment()
        {
            pathfindingBehaviour.NextWaypoint();
        }

        void Update()
        {
            if (racer != null)
            {
                if (!started)
                {
                    if (racer.ExternalEngine.CurrentSpeed > racer.ExternalEngine.MaxNominalSpeed * 0.05f)
                    {
                        started = true;
                    } else if (!racer.IsDead && doStuckRepsawn && stuckTime + 2 < Time.time)
                    {
                        if (totalStuckTime + 5 < Time.time)
                        {
                            RespawnRacer();
                            // After a respawn, this blocks further respawns until the racer moves
                            // again and stalls anew; until then it keeps stepping back every 2
                            // seconds.
                            totalStuckTime = float.MaxValue;
                        } else
                        {
                            pathfindingBehaviour.PreviousWaypoint();
                            stuckTime = Time.time;
                            currentSegmentTime = 0;
                            MoveTractor(0);
                        }
                    }
                }

                if (started && racer.ExternalEngine.CurrentSpeed < racer.ExternalEngine.MaxNominalSpeed * 0.05f)
                {
                    started = false;
                    totalStuckTime = stuckTime = Time.time;
                    pathfindingBehaviour.PreviousWaypoint();
                    currentSegmentTime = 0;

                } else
                {
                    if (racer.UnityObject != null)
                    {
                        float distance = Vector3.Distance(racer.UnityObject.transform.position, CachedTransform.position);
                        // Example: keepDistance 200, maxSpeed 1000 and a racer 50 away give 750.
                        // At 200 or more the result is not positive, so the tractor holds still.
                        float speed = (keepDistance - distance) / keepDistance * maxSpeed;
                        if (speed > 0f)
                        {
                            MoveTractor(speed);
                        }
                    } else
                    {
                        Debug.LogError("Object for racer is null. Probably destroyed. that should not happen. Should I destroy myself?");
                    }
                }
            }
        }

        void RespawnRacer()
        {
            ICheckpoint checkpoint = racer.CheckpointRecorder.CurrentCheckpoint;
            if (checkpoint != null)
            {
                Vector3 position = racer.CheckpointRecorder.CurrentCheckpoint.RespawnPoint;
                // The racer faces the checkpoint's forward direction for this track direction,
                // with the respawn normal as up.
                Quaternion rotation = Quaternion.LookRotation(checkpoint.GetForward(trackDirection), checkpoint.RespawnNormal);
                racer.Respawn(position, rotation, true, 1.0f);

                Reset();
            } else
            {
                Debug.Log("Can't respawn racer because its current checkpoint is null.");
            }
        }

        void MoveTractor(float speed)
        {
            // currentSegmentTime is the distance travelled along the segment, in the same units as
            // Length.
            currentSegmentTime += Time.deltaTime * speed;
            while (currentSegmentTime > pathfindingBehaviour.CurrentSegment.Length)
            {
                // Any distance beyond the segment end is dropped rather than carried into the next
                // segment.
                currentSegmentTime = 0;
                SwitchToNextSegment();
            }
            // Dividing by Length turns the distance into a 0 to 1 position along the spline.
            CachedTransform.position = pathfindingBehaviour.CurrentSegment.Spline.Interpolate(currentSegmentTime / pathfindingBehaviour.CurrentSegment.Length);
        }
    }
}
